// Stand-in for Unity's engine: UnityEngine.Application (levels, device state, paths), with the enums
// NetworkReachability and ThreadPriority. Levels are built from Assets/Scenes/<name>.json by SceneFile.
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Application
	{
		static string s_loadedLevelName = "";
		static bool s_runInBackground;
		static ThreadPriority s_backgroundLoadingPriority = ThreadPriority.BelowNormal;

		static Application()
		{
			IOModule.Init();
		}

		// Levels ---------------------------------------------------------------------------
		// The level loads at the end of the frame; the objects of the current one (but those kept with
		// DontDestroyOnLoad) are destroyed then.
		public static void LoadLevel(string name)
		{
			if (!LevelExists(name))
				return;
			EngineLoop.RequestLevel(name, false, null);
		}

		// Null (after the error) when there is no such level.
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			if (!LevelExists(levelName))
				return null;
			AsyncOperation op = new AsyncOperation();
			EngineLoop.RequestLevel(levelName, true, op);
			return op;
		}

		// The name of the level that was last loaded.
		public static string loadedLevelName
		{
			get { return s_loadedLevelName; }
		}

		internal static void LevelLoaded(string name)
		{
			s_loadedLevelName = name;
		}

		static bool LevelExists(string name)
		{
			if (name != null && File.Exists(SceneFile.ScenePath(name)))
				return true;
			Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineLoop.quitRequested = true;
		}

		// No browser here: the URL is only logged.
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		// The player is always playing: there is no editor here.
		public static bool isPlaying
		{
			get { return true; }
		}

		// Device ---------------------------------------------------------------------------
		public static SystemLanguage systemLanguage
		{
			get { return StandInSettings.SystemLanguage; }
		}

		public static NetworkReachability internetReachability
		{
			get { return StandInSettings.InternetReachability; }
		}

		public static bool runInBackground
		{
			get { return s_runInBackground; }
			set { s_runInBackground = value; }
		}

		public static ThreadPriority backgroundLoadingPriority
		{
			get { return s_backgroundLoadingPriority; }
			set { s_backgroundLoadingPriority = value; }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(StandInSettings.AssetsPath, "StreamingAssets"); }
		}
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	// Hands the scene builder to the frame loop as soon as this assembly loads.
	internal static class IOModule
	{
#pragma warning disable CA2255
		[ModuleInitializer]
		internal static void Init()
		{
			EngineLoop.loadScene = SceneFile.LoadScene;
		}
#pragma warning restore CA2255
	}
}
