/// <summary>
/// First argument of MoveInertia for a model turned about an axis (its decay level): Y turns a
/// character about its vertical axis, with the level (0) that the other character turntables
/// (scene_lobby, gameInven_win) use.
/// </summary>
public static class MI_Axis
{
	public const int	Y	= 0;
}
