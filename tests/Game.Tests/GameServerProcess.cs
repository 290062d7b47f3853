using System;
using System.Diagnostics;
using System.IO;

// The stand-in game server (stubs/GameServer), started for a test on a free loopback port and stopped after it.
sealed class GameServerProcess : IDisposable
{
	readonly Process m_process;
	public readonly int Port;

	public GameServerProcess() : this(0)
	{
	}

	// port 0: a free one; options: more of the server's options.
	public GameServerProcess(int port, string options = "")
	{
		string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
		string dll = Path.Combine(Stage.Repo, "stubs", "GameServer", "bin", config, "net10.0", "GameServer.dll");
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" --port " + port + " " + options);
		info.RedirectStandardOutput = true;
		info.UseShellExecute = false;
		m_process = Process.Start(info);
		string line = m_process.StandardOutput.ReadLine();
		if (line == null || !line.StartsWith("GameServer listening on 127.0.0.1:"))
			throw new InvalidOperationException("the stand-in game server did not start: " + line);
		Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
		// Its log is drained so that it never blocks on a full pipe.
		new System.Threading.Thread(delegate () { m_process.StandardOutput.ReadToEnd(); }) { IsBackground = true }.Start();
	}

	public void Dispose()
	{
		if (!m_process.HasExited)
			m_process.Kill();
		m_process.WaitForExit();
		m_process.Dispose();
	}
}
