/// <summary>
/// Screen-size classes of UIElement._UIsize: L is a large screen, from the 1600 band up, where
/// the UI is drawn at twice its 800-wide design size or more.
/// </summary>
public static class UIsize
{
	public const UIScrSize	L	= UIScrSize._1600;
}
