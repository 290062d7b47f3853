/*
 * Describes one outgoing message: its type, event code and either a byte-keyed payload or a
 * Hashtable with receivers and actors. Each instance is tagged with a byte index from a shared
 * counter that wraps from 255 to 0.
 */
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;

public class regSendReliable {
	public const		int	_timeoutRetry						= 3;
	public const		int	_reconnRetry						= 30;
	public const		int	_limitList							= 64;
	
	/// <summary>
	/// Shared counter; each constructor takes its current value as _idx and then increments it.
	/// </summary>
	private static byte _gidx;
	
	public	int		_type;
	public 	byte 	_idx;
	public 	byte 	_code;
	public 	Dictionary<byte, object>	_data;
	public	Hashtable 					_key;
	public 	int[]						_actors;
	public 	ReceiverGroup 				_receivers;
	
	public string	_cmd;
	
	public regSendReliable(int type, string cmd){
		_type				= type;
		_cmd				= cmd;
		_idx				= _gidx++;
		
		netPeer.GetPeer().OpCustom((byte)LobbyRoomEvents.UpdateCharacter, _data, true);
	}
	public regSendReliable(int type, byte code, Dictionary<byte, object> data)
	{
		_type 		= type;
		_code		= code;
		_data		= data;
		_idx		= _gidx++;
		// The index goes under key 199 and overwrites any earlier entry there, while the Hashtable
		// constructor uses Add, which throws if key 199 already exists.
		_data[199]	= _idx;
	}
	public regSendReliable(int type, byte code, Hashtable key, ReceiverGroup receivers, int[] actors)
	{
		_type 		= type;
		_code		= code;
		_key		= key;
		_actors		= actors;
		_receivers	= receivers;
		_idx		= _gidx++;
		_key.Add((byte)199, _idx);
	}
}
