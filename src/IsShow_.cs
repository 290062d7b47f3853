/// <summary>
/// Values of HorizontalFrame.IsShow(): 1 while the frame is coming in or in, 0 when it is out
/// (-1 while it is going out).
/// </summary>
public static class IsShow_
{
	public const int	Out	= 0;
	public const int	In	= 1;
}
