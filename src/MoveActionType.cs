/// <summary>
/// Movement commands of the CharMove event (key 6), sent by moveRigidEle and read back by
/// netCharInfo.RecvCharMove / moveRigidEle.ProcessRecvMoveActionPacket, whose handling of each
/// number gives the values:
/// 1 and 5 follow the sent velocity and time out after 1 s; 2 and 3 walk to the reference
/// point and stop there on the sent angle (2 to the point interpolated from the velocity, 3 to
/// the sent position); 6 and 7 stop on the sent angle at once (6 from the interpolated point,
/// 7 from the sent one); 11 is turned into 1 with a 2 s time-out; 20 (ActionCMD's heavy
/// air-down) always applies, stops path finding and replays the sent velocity as a correction.
/// On the ground the body follows its interpolated point; on a movable structure, which moves
/// under it, it goes by the sent position.
/// </summary>
public enum MoveActionType : byte
{
	Vector						= 1,
	zeroVector					= 2,
	movableStruZeroVector		= 3,
	movableStruVector			= 5,
	zeroVectorFinal				= 6,
	movableStruZeroVectorFinal	= 7,
	correctVector				= 11,	// an NPC's action move, sent every 0.1 s
	dmgAnimVel					= 20,	// the knock-back of a damage animation
};
