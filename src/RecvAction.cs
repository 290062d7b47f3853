using UnityEngine;

public class RecvAction
{
	public const int _noResponseBaseTime = 2000;
	
	public byte _cmd;
	public int _recvActTimeMS; // recv time(by serverTimeMS),

	// from server
	public int _exeTimeMS;	// if exeTimeMS is zero, execute by recvActTimeMS
    public float _timeOut;
    public int _actHC;
    public int _actID;
	public byte _attCR;
	
    public float _angle;
    public Vector3 _pos;
    public Vector3 _posI; // for interpolation, from
	public Vector3 _posC; // for character collision
	public Vector3 _posPC; // for player character collision
	public Vector3 _v_t;

	
	public RecvAction() {}

	public RecvAction(charBase obj) {
		_angle = ((Quaternion)obj.transform.rotation).eulerAngles.y;
		// All positions start at the current one, so interpolation starts without a jump.
		_pos = _posI = _posC = _posPC = obj.transform.position;
		_recvActTimeMS = netPeer._serverTimeMS;
	}
	
	public bool IsObjNoResponse(int delay) {
		// Solo play never reports a silent object.
		if (netPeer._soloGamePlayMode != 0)
			return false;
		// Silent once server time has moved at least (delay+1) * 2000 ms past the last receive,
		// e.g. delay 1 gives 4000 ms.
		if (netPeer._serverTimeMS - _recvActTimeMS < (delay+1) * _noResponseBaseTime)
			return false;
		return true;
	}

}
