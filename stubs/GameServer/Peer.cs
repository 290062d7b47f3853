// Stand-in game server (a plain stand-in for the online game server, which can't be had): Peer, one client's
// connection: its outgoing queue (written by a thread of its own, so a slow client never holds the state's lock;
// a write blocked for 30 s, the client's own disconnect timeout, ends the connection) and its session (account,
// chosen character, lobby or room, actor number, solo game).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

namespace GameServer
{
	sealed class Peer
	{
		public readonly int Id;

		// session, changed only under State.Sync
		public Account Account;
		public Character Char;
		public bool InLobby;
		public Room Room;
		public int Actor;
		public Hashtable Props;
		public int GameKey;
		public int GameStartMs;
		public short GameZone;												// the solo game's zone level (op 51)
		public byte LastDrop;
		public readonly Dictionary<byte, KeyValuePair<int, short>> Drops = new Dictionary<byte, KeyValuePair<int, short>>();	// drop id -> proto, count
		public readonly List<KeyValuePair<int, short>> Dice = new List<KeyValuePair<int, short>>();	// the result's cards
		public byte LastSeq = 255;	// the last key 199 it sent (255: none yet)

		readonly TcpClient m_client;
		readonly NetworkStream m_stream;
		readonly BlockingCollection<KeyValuePair<byte, byte[]>> m_outbox = new BlockingCollection<KeyValuePair<byte, byte[]>>();

		public Peer(int id, TcpClient client, NetworkStream stream)
		{
			Id = id;
			m_client = client;
			m_stream = stream;
			Thread writer = new Thread(Write);
			writer.IsBackground = true;
			writer.Start();
		}

		// An operation response (ReturnCode 0). The parameters are serialised now.
		public void Respond(byte code, Dictionary<byte, object> parameters)
		{
			OperationResponse response = new OperationResponse();
			response.OperationCode = code;
			response.Parameters = parameters ?? new Dictionary<byte, object>();
			Send(Protocol.MsgOperationResponse, Protocol.EncodeOperationResponse(response));
		}

		public void Event(byte code, Dictionary<byte, object> parameters)
		{
			EventData eventData = new EventData();
			eventData.Code = code;
			eventData.Parameters = parameters ?? new Dictionary<byte, object>();
			Send(Protocol.MsgEvent, Protocol.EncodeEvent(eventData));
		}

		public void Send(byte type, byte[] body)
		{
			try
			{
				m_outbox.Add(new KeyValuePair<byte, byte[]>(type, body));
			}
			catch (InvalidOperationException)
			{
				// closed: nothing more goes out
			}
		}

		// What is queued is still written, then the socket closes.
		public void Close()
		{
			try
			{
				m_outbox.CompleteAdding();
			}
			catch (ObjectDisposedException)
			{
			}
		}

		void Write()
		{
			bool broken = false;
			foreach (KeyValuePair<byte, byte[]> frame in m_outbox.GetConsumingEnumerable())
			{
				if (broken)
					continue;
				try
				{
					Protocol.WriteFrame(m_stream, frame.Key, frame.Value);
				}
				catch (Exception)
				{
					// the client is gone or stuck: closing the socket ends the reading loop too
					broken = true;
					m_client.Close();
				}
			}
			m_client.Close();
		}
	}
}
