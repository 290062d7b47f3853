// Stand-in game server (a plain stand-in for the online game server, which can't be had): RoomHandlers, the
// lobby and the game rooms: joining (op 255: the lobby, or a room to create, join or match), leaving (op 254),
// the members' properties (op 251), the events the clients raise (op 253, relayed by the Others/All/targets rules
// with the sender's actor number), the chat outside rooms (op 66) and the character update sent with each join and
// leave (op 77).
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;

namespace GameServer
{
	static class RoomHandlers
	{
		// the room name the client uses for matching (netPeer._matchingRoom)
		const string MatchingRoom = "hidden";

		// op 255. Without key 242 it is OpJoin("lobby"): {5:(short)0}, then event 6 (every room) and event 8 (open
		// matching rooms). With it, a room ({242:"lobby", 255:name, 2:create, 3:password, 5:zone, 249:props}):
		// created, or joined by its "name^id", or for "hidden" with create the first open matching room of that
		// zone; {5:zone, 254:actor, 1:name, 255:"name^id", 20-23:slots}, then event 255 to every member. Failure:
		// 201 {1:1} no such room or it is playing, {1:2} full, {1:3} wrong password.
		public static string Join(Peer p, Dictionary<byte, object> q)
		{
			string name = Param.Str(q, LiteCodes.KeyGameId) ?? "";
			if (!q.ContainsKey(242))
				return JoinLobby(p, name);

			bool create = Param.Bool(q, 2);
			string password = Param.Str(q, 3) ?? "";
			Room room = null;
			if (create && name == MatchingRoom)
				room = FindMatching(Param.Short(q, 5));
			bool created = false;
			if (create && room == null)
			{
				room = new Room();
				room.Id = State.NextRoomId++;
				room.Name = name;
				room.Password = password;
				room.Zone = Param.Short(q, 5);
				State.Rooms.Add(room);
				created = true;
			}
			else if (!create)
			{
				room = State.Rooms.Find(r => r.NameId == name);
				byte error = 0;
				if (room == null || room.Playing)
					error = 1;
				else if (room.Members.Count >= Room.MaxUsers && p.Room != room)
					error = 2;
				else if (!string.IsNullOrEmpty(room.Password) && password != room.Password)
					error = 3;
				if (error != 0)
				{
					p.Respond(201, new Dictionary<byte, object> { { 1, error } });
					return "join room '" + name + "' -> 201 error " + error;
				}
			}

			if (p.Room != room)
			{
				LeaveRoom(p);
				p.Room = room;
				p.Actor = room.NextActor++;
				room.Members.Add(p);
				int free = Array.IndexOf(room.Slots, (short)0);
				if (free >= 0)
					room.Slots[free] = (short)p.Actor;
			}
			p.InLobby = false;
			p.Props = Param.At(q, LiteCodes.KeyActorProperties) as Hashtable ?? new Hashtable();

			Dictionary<byte, object> reply = new Dictionary<byte, object>
			{
				{ 5, room.Zone }, { LiteCodes.KeyActorNr, p.Actor }, { 1, SenderName(p) }, { LiteCodes.KeyGameId, room.NameId }
			};
			for (int i = 0; i < room.Slots.Length; i++)
				reply[(byte)(20 + i)] = room.Slots[i];
			p.Respond(LiteCodes.OpJoin, reply);
			int[] actors = room.Actors();
			foreach (Peer member in room.Members)
			{
				member.Event(LiteCodes.EventJoin, new Dictionary<byte, object>
				{
					{ LiteCodes.KeyActorNr, p.Actor }, { LiteCodes.KeyTargetActors, actors }, { LiteCodes.KeyActorProperties, p.Props }
				});
			}
			NotifyLobby(room, created ? (byte)6 : (byte)7, false);
			return (created ? "create room '" : "join room '") + room.NameId + "' zone " + room.Zone
				+ " -> actor " + p.Actor + " of " + actors.Length;
		}

		static string JoinLobby(Peer p, string name)
		{
			LeaveRoom(p);
			p.InLobby = true;
			p.Respond(LiteCodes.OpJoin, new Dictionary<byte, object> { { 5, (short)0 } });
			return "join lobby '" + name + "' -> " + SendRoomList(p) + " rooms";
		}

		// Event 6 (every room) and event 8 (open matching rooms) to a peer in the lobby; the count of rooms.
		static int SendRoomList(Peer p)
		{
			Hashtable list = new Hashtable();
			short matching = 0;
			foreach (Room room in State.Rooms)
			{
				list[room.NameId] = room.Info;
				if (room.Name == MatchingRoom && !room.Playing && room.Members.Count < Room.MaxUsers)
					matching++;
			}
			p.Event(6, new Dictionary<byte, object> { { LiteCodes.KeyData, list } });
			Hashtable count = new Hashtable();
			count[(byte)1] = matching;
			p.Event(8, new Dictionary<byte, object> { { LiteCodes.KeyData, count } });
			return list.Count;
		}

		static Room FindMatching(short zone)
		{
			return State.Rooms.Find(r => r.Name == MatchingRoom && r.Zone == zone && !r.Playing
				&& string.IsNullOrEmpty(r.Password) && r.Members.Count < Room.MaxUsers);
		}

		// op 254: {} always (the client waits for it). From a room: the others get event 254 and the player is back in
		// the lobby (the client clears its room list and shows it again), with events 6 and 8. From the lobby: out.
		public static string Leave(Peer p)
		{
			bool fromRoom = p.Room != null;
			string was = fromRoom ? "room '" + p.Room.NameId + "'" : p.InLobby ? "the lobby" : "nothing";
			LeaveRoom(p);
			p.InLobby = fromRoom;
			p.Respond(LiteCodes.OpLeave, null);
			if (fromRoom)
				return "leave " + was + " -> the lobby, " + SendRoomList(p) + " rooms";
			return "leave " + was;
		}

		// Takes the peer out of its room: event 254 {254:actor, 252:remaining} to the others; an empty room ends.
		public static void LeaveRoom(Peer p)
		{
			Room room = p.Room;
			if (room == null)
				return;
			room.Members.Remove(p);
			int slot = Array.IndexOf(room.Slots, (short)p.Actor);
			if (slot >= 0)
			{
				Array.Copy(room.Slots, slot + 1, room.Slots, slot, room.Slots.Length - slot - 1);
				room.Slots[room.Slots.Length - 1] = 0;
			}
			int[] remaining = room.Actors();
			foreach (Peer member in room.Members)
			{
				member.Event(LiteCodes.EventLeave, new Dictionary<byte, object>
				{
					{ LiteCodes.KeyActorNr, p.Actor }, { LiteCodes.KeyTargetActors, remaining }
				});
			}
			bool removed = room.Members.Count == 0;
			if (removed)
				State.Rooms.Remove(room);
			NotifyLobby(room, 7, removed);
			p.Room = null;
			p.Actor = 0;
			p.Props = null;
		}

		// Event 6 (a new room) or 7 (a changed one; null = gone) {245:{"name^id": info}} to whoever is in the lobby.
		static void NotifyLobby(Room room, byte code, bool removed)
		{
			Hashtable rooms = new Hashtable();
			rooms[room.NameId] = removed ? null : room.Info;
			foreach (Peer peer in State.Peers)
			{
				if (peer.InLobby)
					peer.Event(code, new Dictionary<byte, object> { { LiteCodes.KeyData, rooms } });
			}
		}

		// op 77 (UpdateCharacter, sent with each join and leave, no parameters): an empty answer, ReturnCode 0.
		public static string UpdateCharacter(Peer p)
		{
			p.Respond(77, null);
			return "update character";
		}

		// op 251: {249:{(int)actor: {1:name, 2:class, 3:level}}} for every member of the room.
		public static string Properties(Peer p)
		{
			Hashtable all = new Hashtable();
			if (p.Room != null)
			{
				foreach (Peer member in p.Room.Members)
					all[member.Actor] = member.Props;
			}
			p.Respond(LiteCodes.OpGetProperties, new Dictionary<byte, object> { { LiteCodes.KeyActorProperties, all } });
			return "properties -> " + all.Count + " actors";
		}

		// op 253 {244:code, 245:data, [252:int[] targets], [246:(byte)receivers]}: event {245:data, 254:sender} to
		// the targets if given, else to everyone (246 = 1), the lowest actor (2) or the others (absent). On the way:
		// events 1 and 3 (chat) get the sender's name as key 2 and go to the sender too; event 11 (game start) gets
		// 1:(byte)seed; 10, 11, 13, 14, 15 keep the room's slots, playing flag and zone (15 goes to its sender too),
		// and at 11 each member pays for it; event 37 (a death) gets each member's exp and a drop, event 29 (its
		// pick-up) gives the drop to the picker; event 22 (result) is answered, once per game, with op 54 and its
		// rewards to every member instead; event 2 (a command for the server) stops here.
		public static string RaiseEvent(Peer p, Dictionary<byte, object> q)
		{
			byte code = Param.Byte(q, LiteCodes.KeyCode);
			Room room = p.Room;
			if (room == null)
				return "event " + code + ": not in a room";
			Hashtable data = Param.At(q, LiteCodes.KeyData) as Hashtable ?? new Hashtable();
			string note = null;
			List<Peer> levelUp = new List<Peer>();
			switch (code)
			{
				case 1:
				case 3:
					data[(byte)2] = SenderName(p);
					// a team line is raised to the others: it comes back to its sender too, as a room line does
					q[LiteCodes.KeyReceivers] = (byte)ReceiverGroup.All;
					break;
				case 2:
					return "event 2 (command '" + (Param.At(data, 1) as string) + "'): not relayed";
				case 10:
					for (int i = 0; i < room.Slots.Length; i++)
						room.Slots[i] = Param.ToShort(Param.At(data, (byte)(1 + i)));
					break;
				case 11:
					data[(byte)1] = (byte)State.Random.Next(256);
					room.Playing = true;
					room.ResultSent = false;
					room.StartedMs = State.NowMs;
					room.Drops.Clear();
					foreach (Peer member in room.Members)
						MissionHandlers.SpendOnStart(member.Account, room.Zone, false);
					NotifyLobby(room, 7, false);
					break;
				case 13:
					room.Playing = false;
					NotifyLobby(room, 7, false);
					break;
				case 14:
				case 15:
					room.Zone = Param.ToShort(Param.At(data, 1));
					// the host's own room frame redraws its zone only when the event comes back to it
					if (code == 15)
						q[LiteCodes.KeyReceivers] = (byte)ReceiverGroup.All;
					if (code == 14)
						room.ResultSent = false;
					NotifyLobby(room, 7, false);
					break;
				case 29:
					// a pick-up of the game's drop: it goes to the picker (as op 55); the others get 13:(short)gold for gold
					KeyValuePair<int, short> item;
					if (!room.Drops.TryGetValue(Param.ToByte(Param.At(data, 12)), out item))
						return "event 29 (pick-up): no such drop";
					room.Drops.Remove(Param.ToByte(Param.At(data, 12)));
					string given = MissionHandlers.Give(p, item.Key, item.Value, 40, 4);
					if (given.EndsWith(" gold"))
						data[(byte)13] = item.Value;
					note = "event 29 (pick-up " + Param.ToByte(Param.At(data, 12)) + ": " + given + ")";
					break;
				case 37:
					// a death: each member's exp (key 32 + its index; a level reached is event 24 {4:actor} from that
					// member to all), and a drop of the room (36, 37)
					int exp = MissionHandlers.KillExp(room.Zone, Param.ToShort(Param.At(data, 3)), Param.ToShort(Param.At(data, 26)));
					for (int i = 0; i < room.Members.Count; i++)
					{
						data[(byte)(32 + i)] = (short)exp;
						if (MissionHandlers.GainExp(room.Members[i].Char, exp))
							levelUp.Add(room.Members[i]);
					}
					string drop;
					int key = MissionHandlers.Drop(Param.ToShort(Param.At(data, 36)), ref room.LastDrop, room.Drops, out drop);
					if (key != 0)
						data[(byte)37] = key;
					note = "event 37 (death of " + Param.ToShort(Param.At(data, 4)) + ") -> " + exp + " exp each, " + drop
						+ (levelUp.Count > 0 ? ", " + levelUp.Count + " level up" : "");
					break;
				case 22:
					if (room.ResultSent)
						return "event 22 (result): answered already";
					room.ResultSent = true;
					short seconds = MissionHandlers.PlaySeconds(room.StartedMs);
					string rewards = "";
					foreach (Peer member in room.Members)
						rewards += "; " + MissionHandlers.Reward(member, seconds, room.Zone);
					return "event 22 (result) -> op 54 to " + room.Members.Count + " members" + rewards;
			}

			int[] targets = Param.At(q, LiteCodes.KeyTargetActors) as int[];
			byte receivers = Param.Byte(q, LiteCodes.KeyReceivers);
			int master = int.MaxValue;
			foreach (Peer member in room.Members)
				master = Math.Min(master, member.Actor);
			// event 34 (kick) {4:(short)actor}, from the room master: that member leaves the room after the relay
			Peer banned = null;
			if (code == 34 && p.Actor == master)
				banned = room.Members.Find(m => m != p && m.Actor == Param.ToShort(Param.At(data, 4)));
			int sent = 0;
			foreach (Peer member in room.Members)
			{
				bool to;
				if (targets != null)
					to = Array.IndexOf(targets, member.Actor) >= 0;
				else if (receivers == (byte)ReceiverGroup.All)
					to = true;
				else if (receivers == (byte)ReceiverGroup.MasterClient)
					to = member.Actor == master;
				else
					to = member != p;
				if (!to)
					continue;
				member.Event(code, new Dictionary<byte, object> { { LiteCodes.KeyData, data }, { LiteCodes.KeyActorNr, p.Actor } });
				sent++;
			}
			if (banned != null)
			{
				// the kicked player goes back to the lobby: event 254 to the others, the room list to it
				LeaveRoom(banned);
				banned.InLobby = true;
				SendRoomList(banned);
				return "event 34 (kick actor " + Param.ToShort(Param.At(data, 4)) + ") -> " + sent + " members, back to the lobby";
			}
			foreach (Peer up in levelUp)
			{
				Hashtable level = new Hashtable();
				level[(byte)4] = (short)up.Actor;
				foreach (Peer member in room.Members)
					member.Event(24, new Dictionary<byte, object> { { LiteCodes.KeyData, level }, { LiteCodes.KeyActorNr, up.Actor } });
			}
			if (note != null)
				return note;
			if (Quiet(code))
				return "";
			return "event " + code + " -> " + sent + " members";
		}

		// The stage-sync events, many a second (client info, positions, HP, NPC moves and attacks, alive signals):
		// relayed without a log line.
		static bool Quiet(byte code)
		{
			return code == 17 || code == 18 || code == 32 || code == 33 || code == 35 || code == 36
				|| (code >= 38 && code <= 45) || code == 48;
		}

		// op 66 {1:(byte)type, 2:text}: event 3 (world chat) {245:{1:text, 2:sender's name}} to everyone logged in.
		public static string Chat(Peer p, Dictionary<byte, object> q)
		{
			string text = Param.Str(q, 2) ?? "";
			Hashtable line = new Hashtable();
			line[(byte)1] = text;
			line[(byte)2] = SenderName(p);
			int sent = 0;
			foreach (Peer peer in State.Peers)
			{
				if (peer.Account == null)
					continue;
				peer.Event(3, new Dictionary<byte, object> { { LiteCodes.KeyData, line } });
				sent++;
			}
			return "chat type " + Param.Byte(q, 1) + " -> " + sent + " players";
		}

		// The name shown for a player: the one of its room properties, else its character's, else its account's.
		static string SenderName(Peer p)
		{
			string name = p.Props != null ? Param.At(p.Props, 1) as string : null;
			if (name == null && p.Char != null)
				name = p.Char.Name;
			if (name == null && p.Account != null)
				name = p.Account.Id;
			return name ?? "";
		}
	}
}
