// Stand-in game server (a plain stand-in for the online game server, which can't be had): Program, the command
// line, the listener on 127.0.0.1, the loop of each connection, the table of operation codes, the log and the
// tolerant readers of request values.
//
//   dotnet run --project stubs/GameServer -- --port 5055      (--port 0 takes a free port)
//   --refill-minute-ms N: the length in ms of a minute of the refill periods (default 60000), for tests
//
// It prints "GameServer listening on 127.0.0.1:PORT" once ready, then one line per operation. It speaks the wire
// format of stubs/Photon (ExitGames.Client.Photon.Protocol): Hello -> Welcome (peer id, server time), then
// operation requests, pings and a disconnect from the client; responses, events and pongs from here. The server
// time is one clock for every client: ms since this process started. Every response has ReturnCode 0; codes it
// does not know are logged and ignored; key 199 (the client's sequence number) is ignored wherever it comes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;

namespace GameServer
{
	static class Program
	{
		static int s_nextPeerId;

		// The port it listens on: op 4 sends the client to this server's own address.
		public static int Port;

		static int Main(string[] args)
		{
			int port = 5055;
			for (int i = 0; i < args.Length; i++)
			{
				int value;
				if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out value) && value >= 0 && value <= 65535)
				{
					port = value;
					i++;
					continue;
				}
				if (args[i] == "--refill-minute-ms" && i + 1 < args.Length && int.TryParse(args[i + 1], out value) && value > 0)
				{
					MissionHandlers.MinuteMs = value;
					i++;
					continue;
				}
				Console.Error.WriteLine("usage: GameServer [--port N] [--refill-minute-ms N]   (port default 5055, 0 takes a free one)");
				return 2;
			}

			// Op 4 sends the port as a short, so port 0 takes a free one below 32768 (the system's own free ports lie
			// above it, and the client would get a negative one).
			TcpListener listener = null;
			Random random = new Random();
			for (int tries = 1; listener == null; tries++)
			{
				int p = port != 0 ? port : random.Next(1024, 32768);
				listener = new TcpListener(IPAddress.Loopback, p);
				try
				{
					listener.Start();
				}
				catch (SocketException e)
				{
					listener = null;
					if (port != 0 || tries == 100)
					{
						Console.Error.WriteLine("GameServer: cannot listen on 127.0.0.1:" + p + ": " + e.Message);
						return 1;
					}
				}
			}
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Console.WriteLine("GameServer listening on 127.0.0.1:" + Port);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Thread thread = new Thread(Serve);
				thread.IsBackground = true;
				thread.Start(client);
			}
		}

		// One connection, on its own thread: the hello, then every frame the client sends, until it leaves.
		static void Serve(object state)
		{
			TcpClient client = (TcpClient)state;
			Peer peer = null;
			try
			{
				client.NoDelay = true;
				client.SendTimeout = 30000;
				NetworkStream stream = client.GetStream();
				byte type;
				byte[] body;
				if (!Protocol.ReadFrame(stream, out type, out body) || type != Protocol.MsgHello)
					return;
				string application = Protocol.DecodeHello(body);
				peer = new Peer(Interlocked.Increment(ref s_nextPeerId), client, stream);
				peer.Send(Protocol.MsgWelcome, Protocol.EncodeWelcome(peer.Id, State.NowMs));
				Log.Line(peer, "connected (application " + application + ")");
				lock (State.Sync)
					AccountHandlers.Connected(peer);

				while (Protocol.ReadFrame(stream, out type, out body))
				{
					if (type == Protocol.MsgPing)
					{
						peer.Send(Protocol.MsgPong, Protocol.EncodePong(Protocol.DecodePing(body), State.NowMs));
					}
					else if (type == Protocol.MsgOperationRequest)
					{
						byte code;
						Dictionary<byte, object> parameters;
						bool reliable;
						byte channel;
						Protocol.DecodeOperationRequest(body, out code, out parameters, out reliable, out channel);
						lock (State.Sync)
							Dispatch(peer, code, parameters);
					}
					else if (type == Protocol.MsgDisconnect)
					{
						break;
					}
					else
					{
						throw new InvalidDataException("unexpected message type " + type);
					}
				}
			}
			catch (Exception e)
			{
				if (peer != null)
					Log.Line(peer, "connection lost: " + e.Message);
			}
			finally
			{
				if (peer != null)
				{
					lock (State.Sync)
						AccountHandlers.Disconnected(peer);
					peer.Close();
					Log.Line(peer, "disconnected");
				}
				else
				{
					client.Close();
				}
			}
		}

		// Runs one operation under the state's lock and logs it with the summary its handler returns (null:
		// nothing done; "": not logged, for the stage-sync events that come many times a second).
		static void Dispatch(Peer peer, byte code, Dictionary<byte, object> q)
		{
			string summary;
			// the client's sequence number (key 199, in the event's data for op 253): op 13 returns the last one
			object seq = Param.At(q, 199) ?? Param.At(Param.At(q, LiteCodes.KeyData) as Hashtable, 199);
			if (seq != null)
				peer.LastSeq = Param.ToByte(seq);
			try
			{
				if (peer.Account == null && code != 3 && code != 13 && code != 21 && code != 22 && code != 69)
					summary = "not logged in: ignored";
				else
					summary = Handle(peer, code, q);
			}
			catch (Exception e)
			{
				summary = "failed: " + e.GetType().Name + ": " + e.Message;
			}
			if (summary == null)
				summary = "ignored";
			if (summary.Length > 0)
				Log.Line(peer, "op " + code + " " + summary);
		}

		static string Handle(Peer peer, byte code, Dictionary<byte, object> q)
		{
			switch (code)
			{
				case 3: return "heartbeat";
				case 13: return AccountHandlers.Reconnect(peer, q);
				case 21: return AccountHandlers.CreateAccount(peer, q);
				case 22: return AccountHandlers.Login(peer, q);
				case 24: return "duplicate login warning seen";

				case 25: return CharacterHandlers.CreateChar(peer, q);
				case 26: return CharacterHandlers.DeleteChar(peer, q);
				case 29: return CharacterHandlers.ChooseChar(peer, q);
				case 43: return CharacterHandlers.AvatarEquip(peer, q);
				case 44: return CharacterHandlers.QuickSlot(peer, q);
				case 57: return CharacterHandlers.Tutorial(peer, q);
				case 58: return CharacterHandlers.EventBits(peer, q);
				case 59: return AccountHandlers.DailyGiftReq(peer);
				case 74: return CharacterHandlers.CharStat(peer, q);

				case 30: return ItemHandlers.CreateItem(peer, q);
				case 31: return ItemHandlers.DeleteItem(peer, q);
				case 32: return ItemHandlers.Disassemble(peer, q);
				case 34: return ItemHandlers.SkillLevel(peer, q);
				case 35: return ItemHandlers.Upgrade(peer, q);
				case 36: return ItemHandlers.UseItem(peer, q);
				case 65: return ItemHandlers.Purchase(peer, q);
				case 69: return ItemHandlers.Coupon(peer, q);

				case 45: return MissionHandlers.MissionValue(peer, q);
				case 46: return MissionHandlers.MissionComplete(peer, q);
				case 48:
				case 49:
				case 50:
				case 71: return MissionHandlers.Refill(peer, code);
				case 51: return MissionHandlers.GameStart(peer, q);
				case 52: return "solo game end";
				case 53: return MissionHandlers.CharDeath(peer, q);
				case 54: return MissionHandlers.GameResult(peer, q);
				case 55: return MissionHandlers.PickUp(peer, q);
				case 42: return MissionHandlers.PickCard(peer, q);
				case 56: return MissionHandlers.CharRebirth(peer, q);
				case 60: return MissionHandlers.MyRank(peer);
				case 61:
				case 62: return MissionHandlers.RankList(peer, code);

				case 66: return RoomHandlers.Chat(peer, q);
				case 77: return RoomHandlers.UpdateCharacter(peer);
				case LiteCodes.OpJoin: return RoomHandlers.Join(peer, q);
				case LiteCodes.OpLeave: return RoomHandlers.Leave(peer);
				case LiteCodes.OpGetProperties: return RoomHandlers.Properties(peer);
				case LiteCodes.OpRaiseEvent: return RoomHandlers.RaiseEvent(peer, q);
			}
			return null;
		}
	}

	static class Log
	{
		public static void Line(Peer peer, string text)
		{
			Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " peer " + peer.Id + ": " + text);
		}
	}

	// Reads request and event values whatever numeric type they came as: a missing or unreadable value reads as
	// 0, false or null.
	static class Param
	{
		public static object At(Dictionary<byte, object> q, byte key)
		{
			object value;
			return q != null && q.TryGetValue(key, out value) ? value : null;
		}

		public static object At(Hashtable h, byte key)
		{
			return h == null ? null : h[key];
		}

		public static long ToLong(object v)
		{
			if (v == null || v is string || v is bool)
				return v is bool && (bool)v ? 1 : 0;
			try
			{
				return Convert.ToInt64(v);
			}
			catch (Exception)
			{
				return 0;
			}
		}

		public static float ToFloat(object v)
		{
			try
			{
				return v == null || v is string ? 0f : Convert.ToSingle(v);
			}
			catch (Exception)
			{
				return 0f;
			}
		}

		public static byte ToByte(object v)
		{
			return unchecked((byte)ToLong(v));
		}

		public static short ToShort(object v)
		{
			return unchecked((short)ToLong(v));
		}

		public static int ToInt(object v)
		{
			return unchecked((int)ToLong(v));
		}

		public static string Str(Dictionary<byte, object> q, byte key)
		{
			return At(q, key) as string;
		}

		public static byte Byte(Dictionary<byte, object> q, byte key)
		{
			return ToByte(At(q, key));
		}

		public static short Short(Dictionary<byte, object> q, byte key)
		{
			return ToShort(At(q, key));
		}

		public static int Int(Dictionary<byte, object> q, byte key)
		{
			return ToInt(At(q, key));
		}

		public static long Long(Dictionary<byte, object> q, byte key)
		{
			return ToLong(At(q, key));
		}

		public static bool Bool(Dictionary<byte, object> q, byte key)
		{
			return ToLong(At(q, key)) != 0;
		}
	}
}
