using UnityEngine;

/// <summary>
/// Quits the game: a black screen that covers everything, takes every touch, and quits the
/// application once it is fully black. Made from the quit buttons of the retry and Wi-Fi windows
/// (their _game_quit) and by UIManagerGame.CreateWin_GameQuit (back key, repeated penalty).
/// The engine then sends OnApplicationQuit, which closes the connection (netPeer).
/// </summary>
public class game_quit : fadeWin
{
	public float	_quitFadeSpeed	= 2f;		// fade to black per second

	void Start()
	{
		// A scene change must not stop the quit.
		SceneBase.DontDestroyOnLoad(gameObject);
		FadeOut(gu._colorBlack, _quitFadeSpeed, UILayer.LayerTop, Quit);
		Init_WinBaseGUI(true, true);
		BtnBase.UnlockButton();
	}

	void Quit()
	{
		Application.Quit();
	}
}
