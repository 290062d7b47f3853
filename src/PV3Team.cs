/// <summary>
/// Team numbers of stat_1._team (an int): 0 is neutral, neither side's enemy (mobAI attacks only
/// a target whose team is not 0); 1 is the player's side and higher numbers are enemies.
/// </summary>
public static class PV3Team
{
	public const int	Neutral	= 0;
}
