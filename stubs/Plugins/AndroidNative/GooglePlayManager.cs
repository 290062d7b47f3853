// Stand-in for the Android native plug-in (Play Games and Google+): GooglePlayManager, GooglePlayerTemplate and GooglePlusAPI.
// No one is signed in (see GooglePlayConnection.cs): there is no current account and no player, and the achievements
// calls do nothing.
using UnityEngine;

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	// The signed-in account's e-mail: null, no one is signed in.
	public string currentAccount
	{
		get { return null; }
	}

	// The signed-in player: null, no one is signed in.
	public GooglePlayerTemplate player
	{
		get { return null; }
	}

	public void ShowAchievementsUI()
	{
	}

	public void UnlockAchievement(string achievementId)
	{
	}

	public void RevealAchievement(string achievementId)
	{
	}

	public void IncrementAchievementById(string achievementId, int numsteps)
	{
	}

	public void ResetAllAchievements()
	{
	}

	public void ResetAchievement(string achievementId)
	{
	}
}

public class GooglePlayerTemplate
{
	public string name;
	public Texture2D icon;
}

public class GooglePlusAPI : SA_Singleton<GooglePlusAPI>
{
	// There is no default account to clear.
	public void ClearDefaultAccount()
	{
	}
}
