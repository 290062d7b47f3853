// Stand-in for the UniWebView plug-in: UniWebView, UniWebViewEdgeInsets and UniWebViewOrientation.
// No page is shown: Load, Show and Hide log the URL. The scripts subscribe to no load-finished event (only
// OnWebViewShouldClose and InsetsForScreenOreitation), so none is raised; Show asks InsetsForScreenOreitation for the
// view's insets, as the plug-in does when it lays the view out.
using UnityEngine;

public enum UniWebViewOrientation
{
	Portrait,
	LandScape
}

public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}

	public override string ToString()
	{
		return "(" + top + ", " + left + ", " + bottom + ", " + right + ")";
	}
}

public class UniWebView : MonoBehaviour
{
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	// Asked when the user closes the view with the back button: there is no user here, so it is never raised.
#pragma warning disable 0067
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
#pragma warning restore 0067
	public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

	public string url;
	public bool backButtonEnable = true;

	bool m_showSpinnerWhenLoading = true;
	UniWebViewEdgeInsets m_insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	public void Load()
	{
		Debug.Log("UniWebView: Load " + url);
	}

	public void Show()
	{
		if (InsetsForScreenOreitation != null)
		{
			UniWebViewOrientation orientation = Screen.width > Screen.height ? UniWebViewOrientation.LandScape : UniWebViewOrientation.Portrait;
			m_insets = InsetsForScreenOreitation(this, orientation);
		}
		Debug.Log("UniWebView: Show " + url + " insets " + m_insets);
	}

	public void Hide()
	{
		Debug.Log("UniWebView: Hide " + url);
	}

	public void SetShowSpinnerWhenLoading(bool show)
	{
		m_showSpinnerWhenLoading = show;
	}
}
