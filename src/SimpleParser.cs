/// <summary>
/// Separators for splitting text assets.
/// </summary>
public static class SimpleParser
{
	public static char[]	_lf = new char[1] { '\n' };
}
