/*
 * A back button that chooses its target each Update, unless a next frame is intercepted. Solo play
 * restores the Start values. Otherwise it returns to GameCreate or GameCreate2 if that was the
 * previous lobby frame, or else uses the third set.
 */
using UnityEngine;



public class btn_zoneSelect_back : btn_nextFrameFlash
{
	public ClientStatus _setStat2;
	public LobbyBtnType _type2;
	public frameType _nextFrameType3;
	public ClientStatus _setStat3;
	public LobbyBtnType _type3;

	frameType _oNextFrameType;
	ClientStatus _oSetStat;
	LobbyBtnType _oType;
	
	void Start()
	{
		// The inspector values are saved before base.Start so solo play can restore them after
		// multiplayer overwrites them.
		_oNextFrameType = _nextFrameType;
		_oSetStat = _setStat;
		_oType = _type;

	    base.Start();
	}

	void Update()
    {
		if(_isInterceptNextFrame == false)
		{
			if(netPeer._soloPlay)
			{
				_nextFrameType = _oNextFrameType;
				_setStat = _oSetStat;
				_type = _oType;
			}
			else
			{
				// 이전 프레임이 게임 생성 프레임이면.
				if(scene_lobby._this._prevFrameType == frameType.GameCreate ||
				   scene_lobby._this._prevFrameType == frameType.GameCreate2)
				{
					_nextFrameType = scene_lobby._this._prevFrameType;
					_setStat = _setStat2;
					_type = _type2;
				}
				else
				{
					_nextFrameType = _nextFrameType3;
					_setStat = _setStat3;
					_type = _type3;
				}
			}
		}

		base.Update();
	}
}
