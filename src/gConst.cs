/// <summary>
/// Game-wide constants of the network layer.
/// </summary>
public class gConst
{
	/// <summary>
	/// Operation codes the netPeer wrappers send on their own. GetLastRegisterResend goes out in
	/// place of the queued join or leave when netPeer.OpJoin / OpLeave replay a registered send
	/// (regSend false). The code is taken from none of OpCode's values, so a server that does not
	/// know it can ignore it.
	/// </summary>
	public enum _opCode : byte
	{
		GetLastRegisterResend	= 76,
	};
}
