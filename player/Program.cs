// The start: what Unity's player does for the game's scripts, and no more. It fills the device's host table,
// loads scene_first and runs the engine stand-in's frame loop at the game's frame rate until the frame limit,
// Application.Quit or the end of the script (Script.cs; "--script -" reads it from standard input as it arrives);
// then the application quits. Debug writes to standard output; the player's own lines begin with "player:".
//
//   dotnet run --project player -- [--frames N] [--script FILE] [--host NAME=URL]... [--data DIR] [--network wifi|carrier|none]
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Player
{
	static class Program
	{
		// Frames run without a script when --frames is not given: 100 seconds of the game.
		const int DefaultFrames = 3000;
		// Frames run after the last line of a script, so that its last step shows.
		const int FramesAfterScript = 30;

		// The fixed addresses that the scripts name; by default they serve the folder web/ beside the player,
		// which the build fills (Player.csproj): asset/ and asset2/ (bundles), notice/ (Assets/Notice/).
		static readonly string[] s_webHosts = { "down.example", "203.0.113.10", "203.0.113.11" };

		// --network: the device's connection (Application.internetReachability, LAN by default), in the order of
		// NetworkReachability (wifi is the local area network).
		static readonly string[] s_networks = { "none", "carrier", "wifi" };

		static int s_frame;
		static int s_maxFrames;
		static System.Diagnostics.Stopwatch s_clock = System.Diagnostics.Stopwatch.StartNew();
		static double s_due;

		public static int frame
		{
			get { return s_frame; }
		}

		// False once the frame limit is reached or the game has called Application.Quit.
		public static bool running
		{
			get { return s_frame < s_maxFrames && !EngineLoop.quitRequested; }
		}

		static int Main(string[] args)
		{
			int frames = -1;
			string script = null;
			string data = null;
			Dictionary<string, string> hosts = new Dictionary<string, string>();
			for (int i = 0; i < args.Length; ++i)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				if (args[i] == "--frames" && int.TryParse(value, out frames) && frames >= 0)
					++i;
				else if (args[i] == "--script" && value != null)
					script = args[++i];
				else if (args[i] == "--data" && value != null)
					data = args[++i];
				else if (args[i] == "--network" && Array.IndexOf(s_networks, value) >= 0)
				{
					StandInSettings.InternetReachability = (NetworkReachability)Array.IndexOf(s_networks, value);
					++i;
				}
				else if (args[i] == "--host" && value != null && value.IndexOf('=') > 0)
				{
					hosts[value.Substring(0, value.IndexOf('='))] = value.Substring(value.IndexOf('=') + 1);
					++i;
				}
				else
				{
					Console.WriteLine("player: error: bad option " + args[i]);
					Console.WriteLine("usage: dotnet run --project player -- [--frames N] [--script FILE] [--host NAME=URL]... [--data DIR] [--network wifi|carrier|none]");
					return 2;
				}
			}
			string[] lines = null;
			if (script != null && script != "-")
			{
				if (!File.Exists(script))
				{
					Console.WriteLine("player: error: no script " + script);
					return 2;
				}
				lines = File.ReadAllLines(script);
			}

			string web = new Uri(Path.Combine(AppContext.BaseDirectory, "web") + Path.DirectorySeparatorChar).AbsoluteUri;
			foreach (string host in s_webHosts)
				StandInSettings.Hosts[host] = web;
			foreach (KeyValuePair<string, string> h in hosts)
				StandInSettings.Hosts[h.Key] = h.Value;
			StandInSettings.PersistentDataPath = data ?? Path.Combine(AppContext.BaseDirectory, "data");
			Directory.CreateDirectory(StandInSettings.PersistentDataPath);
			Console.WriteLine("player: Assets " + StandInSettings.AssetsPath);
			Console.WriteLine("player: data " + StandInSettings.PersistentDataPath);
			foreach (KeyValuePair<string, string> h in StandInSettings.Hosts)
				Console.WriteLine("player: host " + h.Key + " = " + h.Value);

			// The scene files name the game's classes: their assemblies must be loaded for the scene reader to find them.
			Assembly.Load("Assembly-CSharp");
			Assembly.Load("Plugins");

			Application.LoadLevel("scene_first");
			if (script != null)
			{
				s_maxFrames = frames >= 0 ? frames : int.MaxValue;
				if (lines != null)
					Script.Run(lines);
				else
					Script.RunInput();
				for (int i = 0; i < FramesAfterScript && Frame(); ++i)
				{
				}
			}
			else
			{
				s_maxFrames = frames >= 0 ? frames : DefaultFrames;
				while (Frame())
				{
				}
			}
			EngineLoop.Quit();
			Console.WriteLine("player: end after " + s_frame + " frames" + (EngineLoop.quitRequested ? " (Application.Quit)" : ""));
			return 0;
		}

		// Runs the next frame, at the game's pace (EngineLoop.frameTime of real time each, as on the phone, so that
		// the server's replies and downloads take the frames they would); false when the run has ended.
		public static bool Frame()
		{
			if (!running)
				return false;
			double now = s_clock.Elapsed.TotalSeconds;
			if (s_due > now)
				Thread.Sleep(TimeSpan.FromSeconds(s_due - now));
			else if (now - s_due > 0.25)
				s_due = now;
			s_due += EngineLoop.frameTime;
			EngineLoop.Step();
			++s_frame;
			return true;
		}
	}
}
