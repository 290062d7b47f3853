using UnityEngine;

/// <summary>
/// Game control of the plant (SNG) mode, the sibling of game_control: it holds the mode's screen
/// buttons under its object, and ScenePlant shows or hides them with the scene when a full-screen
/// window (inventory, skills, ranking) opens over the map or closes.
/// </summary>
public class game_controlSNG : MonoBehaviour
{
	bool _show = true;

	public void SetShow(bool show)
	{
		if (_show == show)
			return;
		_show = show;

		// Only the top buttons and windows are set; the buttons under them follow their parent.
		BtnBase[] btns = GetComponentsInChildren<BtnBase>(true);
		foreach (BtnBase btn in btns)
		{
			if (btn.GetParent() == null)
			{
				btn._Show = show;
			}
		}
	}
}
