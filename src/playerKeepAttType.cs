/// <summary>
/// Attack-type masks for attActionManager.IsTypePlaying (an int of AttackType bits). First is
/// the attack action itself: while one plays, the player's head look is off (charBase).
/// </summary>
public static class playerKeepAttType
{
	public const int	First	= (int)AttackType.Attack;
}
