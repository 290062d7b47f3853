/// <summary>
/// struBase._type of a trap; charBase.GameTriggerOn hands type 1 to trapStru.
/// </summary>
public enum STRU_TYPE
{
	TRAP	= 1,
};
