using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine stand-in's state is global: each test starts from an empty stage on the repo's Assets/.
static class Stage
{
	public static readonly string Repo = FindRepo();
	static string s_data;

	static string FindRepo()
	{
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
				return d.FullName;
		throw new InvalidOperationException("Game.sln not found above " + AppContext.BaseDirectory);
	}

	public static void Reset()
	{
		EngineLoop.Reset();
		// The game's time scale, which a test may leave paused (a message popup), starts at 1 in a new process.
		gu.ResetTimeScale();
		StandInSettings.AssetsPath = Path.Combine(Repo, "Assets");
		// A new device storage for each test (PlayerPrefs keeps what it read of a folder); the last one goes.
		if (s_data != null && Directory.Exists(s_data))
			Directory.Delete(s_data, true);
		s_data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(s_data);
		StandInSettings.PersistentDataPath = s_data;
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; ++i)
			EngineLoop.Step();
	}

	// The UI stage that every scene of the game has: the uim (touch and time each frame) and a scene (SceneBase) that updates the buttons.
	public static SceneBase UIScene()
	{
		new GameObject("uim").AddComponent<uim>();
		SceneBase scene = new GameObject("scene").AddComponent<SceneBase>();
		scene.Awake_SceneBase(false, false);
		return scene;
	}

	// The web folder that the player's build fills, as the download host's url.
	public static string Web()
	{
		string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
		return "file://" + Path.Combine(Repo, "player", "bin", config, "net10.0", "web") + "/";
	}

	// An asset bundle loaded as the title downloads it (wwwManager.wwwLoad), from the web folder.
	public static void Bundle(MonoBehaviour mono, string name)
	{
		StandInSettings.Hosts["down.example"] = Web();
		wwwManager.LoadBundleInfo();
		assetBundleName bundle = new assetBundleName();
		bundle._name = name;
		mono.StartCoroutine(wwwManager.wwwLoad(bundle, true));
		// The file is read on the WWW's own time.
		for (int i = 0; i < 400 && wwwManager.GetBundleInfo(name)._curLoad != 2; ++i)
		{
			EngineLoop.Step();
			System.Threading.Thread.Sleep(5);
		}
		Assert.Equal(2, wwwManager.GetBundleInfo(name)._curLoad);
	}

	// A tap: a finger put down at p (screen pixels, y up) and lifted on the next frame, with the mouse click that
	// Unity makes of it.
	public static void Tap(Vector2 p)
	{
		Touch t = new Touch();
		t.position = p;
		t.tapCount = 1;
		t.phase = TouchPhase.Began;
		Input.SetMousePosition(p);
		Input.SetTouches(t);
		Input.SetMouseButton(0, true);
		EngineLoop.Step();
		t.phase = TouchPhase.Ended;
		Input.SetTouches(t);
		Input.SetMouseButton(0, false);
		EngineLoop.Step();
		Input.SetTouches();
	}

	// A tap on the centre of a button's rect as its hit test reads it (a row of a list with a viewport lies in the
	// viewport), once it is set up and still.
	public static void Tap(BtnBase button)
	{
		ServerTests.Until(delegate { return button._init; });
		Frames(5);
		Vector2 c = button._CurPS.center;
		if (button._UsingViewport && !button._RParentOMe)
			c += new Vector2(button._CurVP.x, button._CurVP.y);
		Tap(new Vector2(c.x, Screen.height - c.y));
		Frames(3);
	}

	// A key held for one frame and released on the next, then the frames that its effect takes.
	public static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		EngineLoop.Step();
		Input.SetKey(key, false);
		Frames(40);
	}

	// A finger put down at p, moved by d1 then by d2 over 10 frames each (screen pixels, y up), then lifted
	// unless held; each runs after every frame.
	public static void Drag(Vector2 p, Vector2 d1, Vector2 d2, bool hold = false, Action each = null)
	{
		Touch t = new Touch();
		t.tapCount = 1;
		for (int i = 0; i <= (hold ? 21 : 22); ++i)
		{
			t.position = p + d1 * Mathf.Min(i, 10) / 10f + d2 * Mathf.Clamp(i - 10, 0, 10) / 10f;
			t.phase = i == 0 ? TouchPhase.Began : i == 22 ? TouchPhase.Ended : TouchPhase.Moved;
			Input.SetMousePosition(t.position);
			Input.SetMouseButton(0, i < 22);
			Input.SetTouches(t);
			EngineLoop.Step();
			if (each != null)
				each();
		}
		if (!hold)
			Input.SetTouches();
	}

	public static T Prefab<T>(string path) where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.Instantiate(Resources.Load(path, typeof(T)));
	}
}
