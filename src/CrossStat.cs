/// <summary>
/// Fade states of a window as its _FadeCross holds them: START is the window started, faded in
/// and shown (no fade running).
/// </summary>
public static class CrossStat
{
	public const FadeType	START	= FadeType.None;
}
