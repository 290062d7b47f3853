/// <summary>
/// Server operation codes of the in-stage character messages sent in solo play (netCharInfo):
/// each is the OpCode of the same operation.
/// </summary>
public enum opType : byte
{
	CharRebirth	= (byte)OpCode._CharInfoRebirth,	// 56
};
