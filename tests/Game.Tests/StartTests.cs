using System;
using System.IO;
using System.Reflection;
using Xunit;

// The start (player/) as a user runs it, in this process so that netPeer can be read after it.
public class StartTests
{
	[Fact]
	public void ThePlayerRunsFromSceneFirstToTheLobbyAndAScriptCreatesAnAccountAndLogsIn()
	{
		Stage.Reset();
		string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
		string web = "file://" + Path.Combine(Stage.Repo, "player", "bin", config, "net10.0", "web") + "/";
		string dir = Path.Combine(Path.GetTempPath(), "game-start-" + Environment.ProcessId);
		if (Directory.Exists(dir))
			Directory.Delete(dir, true);
		Directory.CreateDirectory(dir);
		string script = Path.Combine(dir, "script.txt");
		File.WriteAllText(script, "wait 300\ntext accountID tester@example.com\ntext accountPW pass1234\ntap btn_createAccount_create\nwait 90\n");
		// The _gNet prefab's server address is 127.0.0.1:5055.
		using (GameServerProcess server = new GameServerProcess(5055))
		{
			MethodInfo main = Assembly.Load("Player").GetType("Player.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			int rc = (int)main.Invoke(null, new object[] { new string[] { "--script", script, "--data", Path.Combine(dir, "data"),
				"--host", "down.example=" + web, "--host", "203.0.113.10=" + web, "--host", "203.0.113.11=" + web } });
			Assert.Equal(0, rc);
		}
		Assert.True(scene_lobby._this != null, "the lobby was not reached");
		Assert.Equal(10000L, netPeer._this._gold);
		Assert.Equal(ClientStatus._charCreate, netPeer._status);
	}
}
