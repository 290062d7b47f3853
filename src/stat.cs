/// <summary>
/// The player's resources on the farm map (ScenePlant): loaded by SaveDataSNG, refunded when a
/// bought object is undone, and checked before an object is bought.
/// </summary>
public static class stat
{
	public static int	_gold;
	public static int	_star;
	public static int	_exp;
	public static int	_level;

	public static bool IsCanBuy(int gold, int star)
	{
		return _gold >= gold && _star >= star;
	}
}
