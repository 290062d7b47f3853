// Replacement for the Photon client library: PhotonPeer, the connection to the game server (TCP transport, outgoing and incoming queues, pings, server time, status changes).
//
// A background thread per connection resolves the address, connects, sends Hello, waits for Welcome and then reads
// frames; what it reads goes into a queue that reaches the listener only inside Service() /
// DispatchIncomingCommands(), on the thread that calls them. Operations are serialised when called and written by
// SendOutgoingCommands(). Pings go out from SendOutgoingCommands() every TimePingInterval ms; the timeout is checked
// by every service call: a ping left unanswered (no frame at all from the server) for DisconnectTimeout ms, or a
// connection not established within DisconnectTimeout ms, ends in TimeoutDisconnect. A write that fails (or blocks
// for DisconnectTimeout ms) ends in SendError, unless the reader finds the server's own end of the connection first.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
	public class PhotonPeer
	{
		// Sent as the application name when the caller passes none.
		const string DefaultApplication = "Lite";

		// After a failed write the reader thread gets this long to find the cause (the server's disconnect
		// message, or its closing the socket) before SendError is reported.
		const int SendErrorGraceMs = 500;

		sealed class Incoming
		{
			public StatusCode? Status;
			public OperationResponse Response;
			public EventData Event;
			public DebugLevel Level;
			public string Message;
		}

		struct Outgoing
		{
			public byte Type;
			public byte[] Body;
		}

		// One connection: its socket and its reader thread. Closed is set once, under m_sync, by whoever ends it.
		sealed class Connection
		{
			public string Host;
			public int Port;
			public string Application;
			public TcpClient Client;
			public NetworkStream Stream;
			public readonly object WriteLock = new object();
			public bool Closed;
			public bool Welcomed;
			public long StartedMs;
			public long HelloSentMs;
			public long SendFailedMs = -1;
		}

		static readonly Stopwatch s_clock = Stopwatch.StartNew();

		readonly IPhotonPeerListener m_listener;
		readonly ConnectionProtocol m_protocol;
		readonly object m_sync = new object();
		readonly ConcurrentQueue<Incoming> m_incoming = new ConcurrentQueue<Incoming>();
		readonly ConcurrentQueue<Outgoing> m_outgoing = new ConcurrentQueue<Outgoing>();

		Connection m_connection;
		volatile PeerStateValue m_state = PeerStateValue.Disconnected;
		string m_peerId = "-1";
		int m_roundTripTime;
		bool m_haveRoundTrip;
		bool m_haveServerTime;
		int m_serverTimeBase;
		long m_serverTimeAtMs;
		long m_lastPingMs;
		long m_pingPendingSinceMs = -1;

		byte m_channelCount = 2;
		int m_disconnectTimeout = 10000;
		int m_timePingInterval = 1000;
		int m_sentCountAllowance = 5;
		DebugLevel m_debugOut = DebugLevel.ERROR;

		public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
		{
			if (listener == null)
				throw new ArgumentNullException("listener");
			m_listener = listener;
			m_protocol = protocolType;
		}

		public PeerStateValue PeerState { get { return m_state; } }

		// The number the server gave this peer in its welcome, as text; "-1" before the first welcome. It keeps
		// the last number after the connection ends (the scripts read it after a timeout to resume the session).
		public string PeerID
		{
			get
			{
				lock (m_sync)
					return m_peerId;
			}
		}

		// Round trip of the pings, in ms, smoothed; 0 before the first measure.
		public int RoundTripTime
		{
			get
			{
				lock (m_sync)
					return m_roundTripTime;
			}
		}

		// The server's clock in ms: the last server time received, plus half the round trip it took, plus the ms
		// elapsed since; 0 before the first welcome.
		public int ServerTimeInMilliSeconds
		{
			get
			{
				lock (m_sync)
				{
					if (!m_haveServerTime)
						return 0;
					return unchecked(m_serverTimeBase + (int)(NowMs() - m_serverTimeAtMs));
				}
			}
		}

		public bool IsEncryptionAvailable { get { return false; } }

		// Kept as set; the TCP transport has one ordered stream, so channels do not change the order of delivery.
		public byte ChannelCount
		{
			get { return m_channelCount; }
			set { m_channelCount = value; }
		}

		public int DisconnectTimeout
		{
			get { return m_disconnectTimeout; }
			set { m_disconnectTimeout = value; }
		}

		public int TimePingInterval
		{
			get { return m_timePingInterval; }
			set { m_timePingInterval = value; }
		}

		// Kept as set; TCP delivers or fails by itself, so unacknowledged sends are not counted.
		public int SentCountAllowance
		{
			get { return m_sentCountAllowance; }
			set { m_sentCountAllowance = value; }
		}

		public DebugLevel DebugOut
		{
			get { return m_debugOut; }
			set { m_debugOut = value; }
		}

		// Starts connecting to "host:port" (an IPv4 literal or a host name). Returns false if the peer is not
		// disconnected or the address is not of that form (the latter also reports ExceptionOnConnect).
		public virtual bool Connect(string serverAddress, string applicationName)
		{
			Connection connection;
			lock (m_sync)
			{
				if (m_connection != null || m_state != PeerStateValue.Disconnected)
					return false;
				string host;
				int port;
				if (!ParseAddress(serverAddress, out host, out port))
				{
					EnqueueDebug(DebugLevel.ERROR, "Connect: bad server address '" + serverAddress + "', expected host:port");
					EnqueueStatus(StatusCode.ExceptionOnConnect);
					return false;
				}
				connection = new Connection();
				connection.Host = host;
				connection.Port = port;
				connection.Application = applicationName ?? DefaultApplication;
				connection.StartedMs = NowMs();
				m_connection = connection;
				m_state = PeerStateValue.Connecting;
				m_peerId = "-1";
				m_roundTripTime = 0;
				m_haveRoundTrip = false;
				m_haveServerTime = false;
				m_pingPendingSinceMs = -1;
				Outgoing stale;
				while (m_outgoing.TryDequeue(out stale))
				{
				}
				EnqueueDebug(DebugLevel.INFO, "Connect: " + host + ":" + port + " over TCP (" + m_protocol + " asked), application " + connection.Application);
			}
			Thread thread = new Thread(Run);
			thread.IsBackground = true;
			thread.Name = "PhotonPeer " + serverAddress;
			thread.Start(connection);
			return true;
		}

		// Tells the server (after sending what is queued), closes the connection and reports Disconnect at the
		// next dispatch. What was received but not yet dispatched is dropped. Does nothing when disconnected.
		public virtual void Disconnect()
		{
			Connection connection;
			List<Outgoing> pending = new List<Outgoing>();
			lock (m_sync)
			{
				connection = m_connection;
				if (connection == null)
					return;
				connection.Closed = true;
				m_connection = null;
				m_state = PeerStateValue.Disconnected;
				Incoming dropped;
				while (m_incoming.TryDequeue(out dropped))
				{
				}
				Outgoing item;
				while (m_outgoing.TryDequeue(out item))
					pending.Add(item);
				EnqueueStatus(StatusCode.Disconnect);
			}
			if (connection.Welcomed)
			{
				try
				{
					lock (connection.WriteLock)
					{
						for (int i = 0; i < pending.Count; i++)
							Protocol.WriteFrame(connection.Stream, pending[i].Type, pending[i].Body);
						Protocol.WriteFrame(connection.Stream, Protocol.MsgDisconnect, Protocol.EncodeDisconnect(Protocol.ReasonClient));
					}
				}
				catch (Exception)
				{
					// the server is gone already: nothing left to tell it
				}
			}
			CloseSocket(connection);
		}

		// Sends what is queued, then dispatches everything received.
		public virtual void Service()
		{
			while (SendOutgoingCommands())
			{
			}
			while (DispatchIncomingCommands())
			{
			}
		}

		// Writes the queued operations (and a ping when one is due). Returns true while more are queued.
		public virtual bool SendOutgoingCommands()
		{
			CheckTimeouts();
			Connection connection;
			bool ping = false;
			int pingTime = 0;
			lock (m_sync)
			{
				connection = m_connection;
				if (connection == null || m_state != PeerStateValue.Connected || connection.SendFailedMs >= 0)
					return false;
				long now = NowMs();
				if (now - m_lastPingMs >= m_timePingInterval)
				{
					ping = true;
					pingTime = (int)now;
					m_lastPingMs = now;
					if (m_pingPendingSinceMs < 0)
						m_pingPendingSinceMs = now;
				}
			}
			try
			{
				lock (connection.WriteLock)
				{
					if (ping)
						Protocol.WriteFrame(connection.Stream, Protocol.MsgPing, Protocol.EncodePing(pingTime));
					Outgoing item;
					int count = m_outgoing.Count;
					for (int i = 0; i < count && m_outgoing.TryDequeue(out item); i++)
						Protocol.WriteFrame(connection.Stream, item.Type, item.Body);
				}
			}
			catch (Exception e)
			{
				if (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					// Nothing more is written on this connection (a frame may be cut short); CheckTimeouts reports
					// SendError unless the reader thread ends the connection with its own cause first.
					lock (m_sync)
					{
						if (connection.SendFailedMs < 0)
							connection.SendFailedMs = NowMs();
						if (!connection.Closed)
							EnqueueDebug(DebugLevel.WARNING, "send failed: " + e.Message);
					}
					return false;
				}
				throw;
			}
			return !m_outgoing.IsEmpty && m_state == PeerStateValue.Connected;
		}

		// Hands one received message or status change to the listener. Returns true while more are waiting.
		public virtual bool DispatchIncomingCommands()
		{
			CheckTimeouts();
			Incoming item;
			if (!m_incoming.TryDequeue(out item))
				return false;
			if (item.Status.HasValue)
				m_listener.OnStatusChanged(item.Status.Value);
			else if (item.Response != null)
				m_listener.OnOperationResponse(item.Response);
			else if (item.Event != null)
				m_listener.OnEvent(item.Event);
			else if (item.Level <= m_debugOut && m_debugOut != DebugLevel.OFF)
				m_listener.DebugReturn(item.Level, item.Message);
			return !m_incoming.IsEmpty;
		}

		// Queues operation code with its parameters (serialised now, so later changes to the dictionary are not
		// sent). Returns false when not connected. A value of a type the wire format lacks throws
		// NotSupportedException.
		public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
		{
			return SendOperation(customOpCode, customOpParameters, sendReliable, 0);
		}

		internal bool SendOperation(byte operationCode, Dictionary<byte, object> parameters, bool sendReliable, byte channelId)
		{
			if (m_state != PeerStateValue.Connected)
				return false;
			Outgoing item;
			item.Type = Protocol.MsgOperationRequest;
			item.Body = Protocol.EncodeOperationRequest(operationCode, parameters, sendReliable, channelId);
			lock (m_sync)
			{
				if (m_state != PeerStateValue.Connected)
					return false;
				m_outgoing.Enqueue(item);
			}
			return true;
		}

		// ---- background thread: connect, handshake, read ----

		void Run(object state)
		{
			Connection connection = (Connection)state;
			try
			{
				IPAddress address = Resolve(connection.Host);
				TcpClient client = new TcpClient(address.AddressFamily);
				client.NoDelay = true;
				client.SendTimeout = Math.Max(1000, m_disconnectTimeout);
				lock (m_sync)
				{
					if (connection.Closed)
					{
						client.Dispose();
						return;
					}
					connection.Client = client;
				}
				client.Connect(address, connection.Port);
				NetworkStream stream = client.GetStream();
				lock (connection.WriteLock)
				{
					connection.Stream = stream;
					connection.HelloSentMs = NowMs();
					Protocol.WriteFrame(stream, Protocol.MsgHello, Protocol.EncodeHello(connection.Application));
				}
			}
			catch (Exception e)
			{
				Lose(connection, StatusCode.ExceptionOnConnect, "connect to " + connection.Host + ":" + connection.Port + " failed: " + e.Message);
				return;
			}

			try
			{
				byte type;
				byte[] body;
				while (Protocol.ReadFrame(connection.Stream, out type, out body))
				{
					if (!Receive(connection, type, body))
						return;
				}
				Lose(connection, StatusCode.DisconnectByServer, "the server closed the connection");
			}
			catch (InvalidDataException e)
			{
				Lose(connection, StatusCode.Exception, "bad data from the server: " + e.Message);
			}
			catch (Exception e)
			{
				Lose(connection, StatusCode.DisconnectByServer, "connection lost: " + e.Message);
			}
		}

		// Handles one frame on the reader thread. Returns false when the connection is over.
		bool Receive(Connection connection, byte type, byte[] body)
		{
			OperationResponse response = null;
			EventData eventData = null;
			int peerId = 0;
			int clientTime = 0;
			int serverTime = 0;
			byte reason = 0;
			switch (type)
			{
				case Protocol.MsgWelcome:
					Protocol.DecodeWelcome(body, out peerId, out serverTime);
					break;
				case Protocol.MsgOperationResponse:
					response = Protocol.DecodeOperationResponse(body);
					break;
				case Protocol.MsgEvent:
					eventData = Protocol.DecodeEvent(body);
					break;
				case Protocol.MsgPong:
					Protocol.DecodePong(body, out clientTime, out serverTime);
					break;
				case Protocol.MsgDisconnect:
					reason = Protocol.DecodeDisconnect(body);
					break;
				default:
					throw new InvalidDataException("unexpected message type " + type);
			}

			lock (m_sync)
			{
				if (connection.Closed)
					return false;
				long now = NowMs();
				m_pingPendingSinceMs = -1;
				if (type == Protocol.MsgDisconnect)
				{
					StatusCode cause = StatusCode.DisconnectByServer;
					if (reason == Protocol.ReasonServerLogic)
						cause = StatusCode.DisconnectByServerLogic;
					else if (reason == Protocol.ReasonServerUserLimit)
						cause = StatusCode.DisconnectByServerUserLimit;
					LoseLocked(connection, cause, "the server ended the connection (reason " + reason + ")");
					return false;
				}
				if (!connection.Welcomed)
				{
					if (type != Protocol.MsgWelcome)
						throw new InvalidDataException("message type " + type + " before the welcome");
					connection.Welcomed = true;
					m_peerId = peerId.ToString();
					m_state = PeerStateValue.Connected;
					m_lastPingMs = now;
					Measure((int)(now - connection.HelloSentMs), serverTime, now);
					EnqueueStatus(StatusCode.Connect);
					return true;
				}
				if (type == Protocol.MsgWelcome)
					throw new InvalidDataException("a second welcome");
				if (type == Protocol.MsgPong)
					Measure(unchecked((int)now - clientTime), serverTime, now);
				else if (response != null)
					m_incoming.Enqueue(new Incoming { Response = response });
				else if (eventData != null)
					m_incoming.Enqueue(new Incoming { Event = eventData });
				return true;
			}
		}

		// One round trip measured (roundTrip ms) with the server's time when it answered.
		void Measure(int roundTrip, int serverTime, long now)
		{
			if (roundTrip < 0)
				roundTrip = 0;
			if (m_haveRoundTrip)
				m_roundTripTime = (m_roundTripTime * 3 + roundTrip) / 4;
			else
				m_roundTripTime = roundTrip;
			m_haveRoundTrip = true;
			m_serverTimeBase = unchecked(serverTime + roundTrip / 2);
			m_serverTimeAtMs = now;
			m_haveServerTime = true;
		}

		// ---- ending a connection ----

		void CheckTimeouts()
		{
			Connection connection = null;
			string why = null;
			lock (m_sync)
			{
				connection = m_connection;
				if (connection == null)
					return;
				long now = NowMs();
				if (!connection.Welcomed)
				{
					if (now - connection.StartedMs > m_disconnectTimeout)
						why = "no welcome from " + connection.Host + ":" + connection.Port + " within " + m_disconnectTimeout + " ms";
				}
				else if (connection.SendFailedMs >= 0)
				{
					if (now - connection.SendFailedMs > SendErrorGraceMs)
					{
						LoseLocked(connection, StatusCode.SendError, "could not send to the server");
						return;
					}
				}
				else if (m_pingPendingSinceMs >= 0 && now - m_pingPendingSinceMs > m_disconnectTimeout)
				{
					why = "nothing from the server for " + (now - m_pingPendingSinceMs) + " ms after a ping";
				}
				if (why != null)
					LoseLocked(connection, StatusCode.TimeoutDisconnect, why);
			}
		}

		void Lose(Connection connection, StatusCode cause, string why)
		{
			lock (m_sync)
				LoseLocked(connection, cause, why);
		}

		// Ends a connection that was not ended by Disconnect(): reports the cause, then Disconnect (except when it
		// never got connected).
		void LoseLocked(Connection connection, StatusCode cause, string why)
		{
			if (connection.Closed || connection != m_connection)
				return;
			connection.Closed = true;
			m_connection = null;
			m_state = PeerStateValue.Disconnected;
			Outgoing dropped;
			while (m_outgoing.TryDequeue(out dropped))
			{
			}
			EnqueueDebug(cause == StatusCode.ExceptionOnConnect ? DebugLevel.ERROR : DebugLevel.WARNING, why);
			EnqueueStatus(cause);
			if (cause != StatusCode.ExceptionOnConnect)
				EnqueueStatus(StatusCode.Disconnect);
			CloseSocket(connection);
		}

		static void CloseSocket(Connection connection)
		{
			TcpClient client = connection.Client;
			if (client == null)
				return;
			try
			{
				client.Close();
			}
			catch (Exception)
			{
			}
		}

		// ---- helpers ----

		void EnqueueStatus(StatusCode status)
		{
			m_incoming.Enqueue(new Incoming { Status = status });
		}

		void EnqueueDebug(DebugLevel level, string message)
		{
			if (m_debugOut != DebugLevel.OFF && level <= m_debugOut)
				m_incoming.Enqueue(new Incoming { Level = level, Message = "PhotonPeer: " + message });
		}

		static long NowMs()
		{
			return s_clock.ElapsedMilliseconds;
		}

		static bool ParseAddress(string serverAddress, out string host, out int port)
		{
			host = null;
			port = 0;
			if (string.IsNullOrEmpty(serverAddress))
				return false;
			int colon = serverAddress.LastIndexOf(':');
			if (colon <= 0 || colon == serverAddress.Length - 1)
				return false;
			host = serverAddress.Substring(0, colon).Trim();
			if (host.StartsWith("[") && host.EndsWith("]"))
				host = host.Substring(1, host.Length - 2);
			if (!int.TryParse(serverAddress.Substring(colon + 1), out port) || port <= 0 || port > 65535)
				return false;
			return host.Length > 0;
		}

		static IPAddress Resolve(string host)
		{
			IPAddress address;
			if (IPAddress.TryParse(host, out address))
				return address;
			IPAddress[] addresses = Dns.GetHostAddresses(host);
			for (int i = 0; i < addresses.Length; i++)
			{
				if (addresses[i].AddressFamily == AddressFamily.InterNetwork)
					return addresses[i];
			}
			if (addresses.Length == 0)
				throw new SocketException((int)SocketError.HostNotFound);
			return addresses[0];
		}
	}
}
