/// <summary>
/// Room event codes of the in-stage character messages (netCharInfo): each is the
/// OpKey._evCode_* of the same message, which netPeer.OnEvent dispatches on.
/// </summary>
public enum netPropertyCode : byte
{
	CharAppear		= (byte)OpKey._evCode_CharInfo,				// 30
	CharRebirth		= (byte)OpKey._evCode_CharInfoRebirth,		// 31
	CharPosDir		= (byte)OpKey._evCode_CharPosDir,			// 32
	CharHP			= (byte)OpKey._evCode_CharHP,				// 33
	NpcTarget		= (byte)OpKey._evCode_NpcTarget,			// 35
	NpcAttAction	= (byte)OpKey._evCode_NpcAttAction,			// 36
	CharDeath		= (byte)OpKey._evCode_CharDeath,			// 37
	CharMove		= (byte)OpKey._evCode_CharMove,				// 38
	NPCMove			= (byte)OpKey._evCode_NpcMove,				// 39
	NPCPathMove		= (byte)OpKey._evCode_NpcPathMove,			// 40
	CharAttack		= (byte)OpKey._evCode_CharAttack,			// 41
	NpcAttack		= (byte)OpKey._evCode_NpcAttack,			// 42
	SatelAttack		= (byte)OpKey._evCode_SatelliteAttack,		// 43
	ObjAction		= (byte)OpKey._evCode_ObjAction,			// 44
	ObjEventAction	= (byte)OpKey._evCode_ObjEventAction,		// 45
};
