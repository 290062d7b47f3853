/// <summary>
/// protoItem._class values besides the character classes: all (0) is an item any class can use.
/// </summary>
public static class itemClass
{
	public const int	all	= 0;
}
