/*
 * Each LateUpdate, while netPeer is enabled, calls SendOutgoingCmd until it returns false in the
 * _inGame2 status, then, outside app pause and scene loading, runs the end-game and leave-room
 * scene loads that netPeer has flagged.
 */
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.GUI;

public class netPeerSend : MonoBehaviour {
	public static netPeerSend _this;
	
	netPeer _netPeer;
	
	void Awake()
	{
		_this = this;
	}
	
	void OnDestroy()
	{
		// Only the registered instance clears _this, so a second copy being destroyed leaves the
		// live one in place.
		if( _this != this ) return;
		
		_this = null;
	}

	// Use this for initialization
	void Start () {
		_netPeer = netPeer._this;
	}

	public void LateUpdate () {
		if( netPeer.IsEnabled() == false ) return;
	
		if (netPeer._status == ClientStatus._inGame2) 
		{
			while( _netPeer.SendOutgoingCmd() );
		}
		
		if (netPeer._appPause == false && scene_loading.IsLoading() == false)
		{
			if (_netPeer._sceneLoad_EndGame == true)
			{
				_netPeer.SceneLoad_EndGame();
			}
			
			if (_netPeer._sceneLoad_LeaveGameRoom_JoingLobby != 0)
			{
				_netPeer.SceneLoad_LeaveGameRoom_JoingLobby();
			}
		}
	}
}
