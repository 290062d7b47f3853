using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The start (player/) as a user runs it, in this process so that netPeer can be read after it.
public class StartTests
{
	[Fact]
	public void ThePlayerRunsFromSceneFirstToTheLobbyAndAScriptCreatesAnAccountAndLogsIn()
	{
		Stage.Reset();
		// As in a new process: the save data is read once a process, and the lobby picks its first frame from
		// these; other tests leave them set.
		SaveData._isOk = false;
		// A save without one leaves the login type as it was, and the lobby then waits for a Google login.
		SaveData._loginType = 0;
		netPeer._status = ClientStatus._disconnected;
		scene_lobby._curFrameType = frameType.None;
		string web = Stage.Web();
		string dir = Path.Combine(Path.GetTempPath(), "game-start-" + Environment.ProcessId);
		if (Directory.Exists(dir))
			Directory.Delete(dir, true);
		Directory.CreateDirectory(dir);
		string script = Path.Combine(dir, "script.txt");
		File.WriteAllText(script, "wait 300\ntext accountID tester@example.com\ntext accountPW pass1234\ntap btn_createAccount_create\nwait 240\n");
		// The _gNet prefab's server address is 127.0.0.1:5055.
		// The start quits the application at its end, and netPeer forgets _this then: watch it while it runs.
		netPeer net = null;
		long gold = 0;
		bool running = true;
		bool loggedIn = false;
		System.Threading.Thread watch = new System.Threading.Thread(delegate ()
		{
			while (running)
			{
				netPeer n = netPeer._this;
				if ((object)n != null)
				{
					net = n;
					if (n._gold != 0)
						gold = n._gold;
				}
				// After the login, the (empty) character list.
				if (netPeer._status == ClientStatus._charCreate || netPeer._status == ClientStatus._charList)
					loggedIn = true;
				System.Threading.Thread.Sleep(10);
			}
		});
		using (GameServerProcess server = new GameServerProcess(5055))
		{
			watch.Start();
			MethodInfo main = Assembly.Load("Player").GetType("Player.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			int rc = (int)main.Invoke(null, new object[] { new string[] { "--script", script, "--data", Path.Combine(dir, "data"),
				"--host", "down.example=" + web, "--host", "203.0.113.10=" + web, "--host", "203.0.113.11=" + web } });
			running = false;
			watch.Join();
			Assert.Equal(0, rc);
		}
		Assert.True((object)net != null, "netPeer was not made");
		Assert.Equal(10000L, gold);
		Assert.True(loggedIn);
	}

	[Fact]
	public void ADownloadWhoseHostIsDownOffersARetryThatDownloadsOnceTheHostIsBack()
	{
		Stage.Reset();
		SaveData._isOk = false;
		// As in a new process: other tests leave their bundles loaded.
		wwwManager.LoadBundleInfo();
		wwwManager.UnLoadBundleAll(true);
		// A host that the device's table lacks is unreachable.
		StandInSettings.Hosts.Remove("down.example");
		Application.LoadLevel("scene_first");
		reTry_win win = null;
		// The window takes its buttons once it has faded in.
		ServerTests.Until(delegate { win = UnityEngine.Object.FindObjectOfType<reTry_win>(); return win != null && win._FadeCross == fadeWin.FADE_MODE.None; });
		Assert.Equal(2, win._type);

		StandInSettings.Hosts["down.example"] = Stage.Web();
		Stage.Tap(win.GetComponentInChildren<reTry_btn_continue>());
		ServerTests.Until(delegate { return Application.loadedLevelName == "scene_title"; });
		Assert.Equal(2, wwwManager.GetBundleInfo("UIRes")._curLoad);
	}
}
