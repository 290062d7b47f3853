/*
 * Runs the lobby's character selection stage: InitScene spawns one model per entry in netPeer's
 * character list, lays out the lobby slot buttons and places the camera, and LateUpdate turns taps
 * on a model into Select calls, walking the chosen model forward and a deselected one back. Each
 * chooseChar moves through _curDir states 0, 1, 2 and -1, and IsSelectable blocks new selections
 * while any model walks forward. Choose2GameType follows the shared scene_lobby._charChooseTrans
 * value, stepping it through the camera animation, black fade and background swap that move the
 * chosen character to and from game type choice. InitScene calls DestroyScene first, so the stage
 * can be rebuilt repeatedly.
 */
using UnityEngine;
using System;

/// <summary>
/// Per-model state for one entry of the stage; _advTime is the 0..1 progress along the walk curves
/// and is reset to 0 on every _curDir change, and _camPos is the camera target for this model.
/// </summary>
public class chooseChar
{
	// 게임 오브젝트
	public GameObject					_obj;
	public charBase						_charBase;
	public float						_advTime;
	public bool							_select		= false;
	public int							_curDir;	// 0: 평시, 1: 이동중, 2: 멈춤, -1: 되돌아감
	public Vector3						_camPos;
}
public class sceneChooseChar : MonoBehaviour
{
	/// <summary>
	/// InitScene subtracts this from the x of each next model, so neighbours sit 2.4 apart.
	/// </summary>
	const float		_IntervalX				= 2.4f;		// x 간격
	const float		_charPosY				= -0.03f;
	const float		_charPosZ				= 5.0f;
	const float		_camMoveSpeed			= 2.0f;
	/// <summary>
	/// Walk progress gained per second: 0.45 takes about 2.2 s to reach 1 going forward, and 0.25
	/// takes 4 s going back.
	/// </summary>
	const float		_walkForwardSpeed		= 0.45f;
	const float		_walkBackSpeed			= 0.25f;

	public Color				_ambient;
	public bool					_fog;
	public FogMode				_fogMode				= FogMode.ExponentialSquared;
	public Color				_fogColor				= gu._colorWhite;
	public float				_fogDensity				= 0.01f;
	public float				_fogStartDistance		= 10.0f;
	public float				_fogEndDistance			= 100.0f;
	public Material				_skybox;
	public Light[]				_lights;
	public Vector3[]			_camPos;
	public Vector3				_charPos;
	public Vector3				_charRot;
	public GameObject			_prefabSelCollider;
	public AnimationCurve		_walkForward;
	public AnimationCurve		_walkBack;
	public AnimationCurve		_walkY;
	public GameObject[]			_bg1;
	public GameObject[]			_bg2;
	public GameObject[]			_transBlack;
	public AnimationCurve		_curve1;
	public AnimationCurve		_curve2;

	Animator					_anim;
	float						_animAdvTime;
	[NonSerialized]
	public CameraBase			_camBase;
	public GameObject			_camTrack;
	public GameObject			_chooseObj;
	[NonSerialized]
	public chooseChar[]			_char;
	[NonSerialized]
	public charData				_selectChar;
	[NonSerialized]
	public int					_selectIdx		= -1;
	[NonSerialized]
	public int					_prevSelectIdx	= -1;
	[NonSerialized]
	public float				_charRotX;
	[NonSerialized]
	public float				_charRotY		= 180.0f;
	/// <summary>
	/// Every object tagged "_select", found in InitScene; these are the selector colliders that
	/// Init places under each model.
	/// </summary>
	GameObject[]				_select;
	Vector3						_camOrg;
	/// <summary>
	/// _camSt and _camDst are the ends of the current camera move; _firstCamAction means the camera
	/// is still easing toward _camDst after InitScene rather than following a walk.
	/// </summary>
	Vector3						_camSt;
	Vector3						_camDst;
	/// <summary>
	/// Countdown to opening the choose window; 0 means no opening is pending.
	/// </summary>
	float						_charChooseTime;

	/// <summary>
	/// The SaveData._selectChar value taken in InitScene; Select saves only when the new choice
	/// differs from it.
	/// </summary>
	int							_saveCharIdx;
	bool						_firstCamAction;
	bool						_init			= false;
	/// <summary>
	/// Makes the next transition 1 start its camera animation at its end instead of its start.
	/// </summary>
	bool						_reloadLobbyBack;
	[NonSerialized]
	public int					_returnInc;
	/// <summary>
	/// _trAdv1 falls and _trAdv2 rises with UI time; the larger of the two sets the black fade in
	/// Choose2GameType.
	/// </summary>
	float						_trAdv1, _trAdv2;
	bool						_showTransBlack;

	Vector3						_orgChooseObjPos;
	Quaternion					_orgChooseObjRot;
	stageInfo					_stageInfo;

	public void DestroyScene()
	{
		// Only acts after InitScene has run, so a second call does nothing.
		if(!_init) return;
		_init					= false;

		uim._this.MainCameraLightEnable();

		// When the background transition is kept, the models stay in place and InitScene returns
		// before rebuilding them.
		if(!scene_lobby._this._bgTransClear)
		{
			// 게임 오브젝트 삭제
			for(int i = 0, j = _char.Length; i < j; i++)
			{
				DestroyImmediate(_char[i]._obj);
			}
			_char				= null;
		}
		// 창 닫기
		if(scene_lobby._this._winCharChoose != null) scene_lobby._this._winCharChoose.CloseWinImm();
	}

	void Awake()
	{
		_camBase				= GetComponentInChildren<CameraBase>();
		// Rest position of the camera rig; InitScene rebuilds the start position from it on every
		// call.
		_camOrg					= _camBase.transform.parent.localPosition;
		_anim					= _camTrack.GetComponent<Animator>();
		_anim.enabled			= false;
		_orgChooseObjPos		= _chooseObj.transform.localPosition;
		_orgChooseObjRot		= _chooseObj.transform.localRotation;
		_stageInfo				= GetComponent<stageInfo>();
		// On these Mali GPU types the stage colour map is switched off and its reference cleared.
		if(option_win._deviceType == gpuType.mali55 || option_win._deviceType == gpuType.mali200 || option_win._deviceType == gpuType.mali300 || option_win._deviceType == gpuType.mali4xx)
		{
			_stageInfo._colorMap.SetActive(false);
			_stageInfo._colorMap = null;
		}
	}
	public void InitScene()
	{
		// 초기화
		DestroyScene();
		if(_init) return;

		_init					= true;

		uim._this.MainCameraLightDisable(_ambient, _fog, _fogColor, _fogDensity, _fogEndDistance, _fogMode, _fogStartDistance, _skybox);

		foreach(Light light in _lights) light.shadows = SaveData._optShadow == 2 ? LightShadows.Soft : LightShadows.None;	// only person

		// With the background transition kept, only lighting is reset; the existing models,
		// buttons and camera stay as they are.
		if(scene_lobby._this._bgTransClear) return;

		// 배경 초기화
		_chooseObj.transform.localPosition	= _orgChooseObjPos;
		_chooseObj.transform.localRotation	= _orgChooseObjRot;
		_anim.enabled			= false;

		// 컨트롤이 비어있을 수 있으므로 따로 설정
		_char					= new chooseChar[netPeer._this._listCharData.Count];

		// 캐릭터 생성
		float					cx	= 0.0f;
		// Starting x by model count: one model sits at 0, two at 1.2 and -1.2, three at 3.0, 0.6
		// and -1.8.
		if(_char.Length == 2) cx = 1.2f;
		else if(_char.Length == 3) cx = 3.0f;

		// j picks which lobby button position each model's slot button takes, counting down so the
		// order is reversed: with 3 models, model 0 takes button 2's position and model 2 takes
		// button 0's; with 2, model 0 takes button 1's; a single model also takes button 1's.
		int						j	= netPeer._this._listCharData.Count;
		if(j < 0) j = 0;
		if(j >= 2) j -= 1;

		// All three button slots are set; a slot without a character gets id -1, texResType.none
		// and keeps its own position.
		for(int i = 0; i < 3; i++)
		{
			charData			c		= i < _char.Length ? netPeer._this._listCharData[i] : null;

			if(c != null)
			{
				Init(c, i, c._class-1, new Vector3(cx, _charPosY, _charPosZ));
				cx -= _IntervalX;
				scene_lobby._this._charBtn[i].Init(i, c._class, scene_lobby._this._texResChar[c._class-1], scene_lobby._this._charBtn[j]._ox, scene_lobby._this._charBtn[j]._oy);
				j--;
			}
			else
			{
				scene_lobby._this._charBtn[i].Init(-1, 0, texResType.none, scene_lobby._this._charBtn[i]._ox, scene_lobby._this._charBtn[i]._oy);
			}
		}
		// 캐릭터 생성 버튼
		if(_char.Length < 2)
		{
			// The first free slot becomes a create button at button 2's position: id -1 with the
			// normal texture when fewer than two characters exist, id -2 with the cash texture at
			// exactly two, and none at three.
			scene_lobby._this._charBtn[_char.Length].Init(-1, 0, scene_lobby._this._texResCharCreate, scene_lobby._this._charBtn[2]._ox, scene_lobby._this._charBtn[2]._oy);
		}
		else if(_char.Length == 2)
		{
			scene_lobby._this._charBtn[_char.Length].Init(-2, 0, scene_lobby._this._texResCharCreateCash, scene_lobby._this._charBtn[2]._ox, scene_lobby._this._charBtn[2]._oy);
		}
		// 카메라 초기화
		float					camZ				= 3.0f-_char.Length;
		// camZ is 3 minus the count: two models give 1, three give 0, and zero or one model also
		// give 0.
		if(camZ < 0 || _char.Length <= 1) camZ		= 0.0f;	// 출력 3 이상일때와 1 이하일때 카메라 위치 조정
		gu._tmpV3				= _camOrg;
		gu._tmpV3.z				= camZ;
		_camBase.transform.parent.localPosition	= gu._tmpV3;
		_firstCamAction			= true;
		// The camera starts 0.5 up and 0.5 back from this destination, and _firstCamAction lets
		// LateUpdate ease it in.
		_camDst					= _camSt = _camBase.transform.parent.localPosition;
		_camSt.y				+= 0.5f;
		_camSt.z				-= 0.5f;
		_camBase.transform.parent.localPosition	= _camSt;
		_selectIdx				= -1;
		_prevSelectIdx			= -1;
		_selectChar				= null;
		_charChooseTime			= 0.0f;

		// find element
		_select = GameObject.FindGameObjectsWithTag("_select");
	
		// next
		if(SaveData._selectChar == 254) SaveData._selectChar = (byte)(_char.Length-1 >= 0 ? _char.Length-1 : 255);	// last
		// 254 asks for the last character, or 255 when there are none, and 255 means none; an
		// index outside the list selects nothing unless exactly one character exists, which is
		// then selected.
		_saveCharIdx			= SaveData._selectChar;
		if(SaveData._selectChar != 255 && SaveData._selectChar < _char.Length) Select(SaveData._selectChar);
		else if(_char.Length == 1) Select(0);

		// 돌아올때
		if(scene_lobby._charChooseTrans == -11)
		{
			// On return from game type choice (-11) the stage is rebuilt already in the chosen
			// state: the transition restarts at 1 with its camera animation at the end, and the
			// selected model is put at the end of its forward walk in state 2; this needs
			// SaveData._selectChar to name a current character.
			scene_lobby._charChooseTrans	= 1;
			// -> choose game type
			scene_lobby._this._bgTransClear	= true;
			_reloadLobbyBack				= true;
			_returnInc						= 1;
			// 선택된 캐릭터를 재선택
			Select(SaveData._selectChar);
			gu._tmpV3					= _char[_selectIdx]._obj.transform.position;
			gu._tmpV3.z					= _walkForward.Evaluate(1.0f);
			_char[_selectIdx]._obj.transform.position	= gu._tmpV3;
			_char[_selectIdx]._curDir	= 2;
			_char[_selectIdx]._advTime	= 1.0f;
			_camSt						= _camBase.transform.parent.localPosition;
			_camDst						= _char[_selectIdx]._camPos;
			_firstCamAction				= false;
			// Lerp with 1 gives _camDst, snapping the camera to the model's target.
			_camBase.transform.parent.localPosition		= Vector3.Lerp(_camSt, _camDst, 1.0f);
			// 비 선택된 캐릭터 투명화
			foreach(chooseChar c in _char)
			{
				if(!c._select) c._obj.SetActive(false);
				else
				{
					if(_bg2 != null)
					{
						foreach(GameObject go in _bg2) go.transform.position = c._obj.transform.position;
					}
				}
			}
			if(_bg1 != null) foreach(GameObject go in _bg1) go.SetActive(false);
			if(_bg2 != null) foreach(GameObject go in _bg2) go.SetActive(true);
		}
		else
		{
			if(_bg1 != null) foreach(GameObject go in _bg1) go.SetActive(true);
			if(_bg2 != null) foreach(GameObject go in _bg2) go.SetActive(false);
		}
	}

	public void Init(charData c, int idx, int charIdx, Vector3 pos)
	{
		chooseChar				ch = _char[idx] = new chooseChar();
		// charIdx, the class minus 1, picks both the prefab name and the camera target in _camPos.
		ch._obj					= (GameObject)Instantiate(SceneBase.ResourcesLoad(SceneControl._control._prefabCharName[charIdx], resLoadType.GameObject, 0)); 
		ch._obj.transform.parent= transform;
		ch._obj.transform.localPosition	= pos;
		ch._obj.transform.localRotation	= Quaternion.Euler(_charRot);
		ch._charBase				= ch._obj.GetComponent<charBase>();
		if(ch._charBase != null)
		{
			ch._charBase._invenView	= true;
			SceneControl._control.SetAvaterParts(ch._charBase, c._avatar_equip, true);
		}
		ch._camPos					= _camPos[charIdx];
		// The camera target follows the model sideways by adding its x.
		ch._camPos.x				+= pos.x;

		// create selector collider
		GameObject					go	= (GameObject)Instantiate(_prefabSelCollider);
		if(go != null)
		{
			// The collider must sit under the model's charBase, because LateUpdate finds the
			// tapped model by comparing the collider's parent with each charBase transform.
			go.transform.parent		= ch._charBase.transform;
			go.transform.localPosition	= gu._v3up;
			go.transform.localRotation	= gu._qIdentity;
		}
	}

	public bool IsDeleteable()
	{
		if(!gameObject.activeSelf || _char == null) return false;
		foreach(chooseChar c in _char)
		{
			// True once any model has finished its forward walk and stands in front.
			if(c._curDir == 2) return true;
		}
		return false;
	}

	public bool IsSelectable()
	{
		if(!gameObject.activeSelf || _char == null) return false;
		foreach(chooseChar c in _char)
		{
			// Only a forward walk blocks selection; idle, arrived and walking-back models allow
			// it.
			if(c._curDir != 0 && c._curDir != 2 && c._curDir != -1) return false;
		}
		return true;
	}

	public int IsSelected(int idx)
	{
		if(_char == null) return 0;
		// Returns 1 for the selected model once it walks forward or stands in front, -1 for a
		// model walking back, and 0 otherwise; idx must be valid when _char exists.
		if(_char[idx]._select && _char[idx]._curDir >= 1) return 1;
		if(_char[idx]._curDir < 0) return -1;
		return 0;
	}

	public void Select(int idx)
	{
		if(!IsSelectable()) return;
		// Picking the current index again is ignored, so _prevSelectIdx keeps the earlier choice.
		if(_selectIdx == idx) return;

		_prevSelectIdx			= _selectIdx;
		_selectIdx				= idx;
		foreach(chooseChar c in _char) c._select = false;
		_char[_selectIdx]._select	= true;
		// The same index works for netPeer's list because InitScene filled _char from it in order.
		_selectChar				= netPeer._this._listCharData[_selectIdx];
		SaveData._selectChar	= (byte)idx;

		// The comparison is with the value loaded in InitScene, not with the previous selection.
		if(_saveCharIdx != SaveData._selectChar)
		{
			SaveData.Save();
		}
	}

	public void Choose2GameType(float curX, float curY, float newX, float newY, float advTime)
	{
		// 감속이 자연스럽도록 따라오는 대상을 찾는다.
		_camBase.transform.localPosition		= _camTrack.transform.localPosition;
		_camBase.transform.localRotation		= _camTrack.transform.localRotation;
		_camBase.camera.fieldOfView				= _camTrack.transform.localScale.z;
		// During the return transition (-2, -22) the orbit angles ease back to pitch 0 and yaw
		// 180; otherwise they chase the caller's current angle plus half the new input, with pitch
		// held to -20..25.
		if(scene_lobby._charChooseTrans == -2 || scene_lobby._charChooseTrans == -22)
		{
			_charRotX							= Mathf.LerpAngle(_charRotX, 0.0f, gu._deltaTime*3.0f);
			_charRotY							= Mathf.LerpAngle(_charRotY, 180.0f, gu._deltaTime*3.0f);
		}
		else
		{
			_charRotX							= Mathf.Lerp(_charRotX, curX + newX*0.5f, gu._deltaTime*3.0f);
			_charRotY							= Mathf.Lerp(_charRotY, curY - newY*0.5f, gu._deltaTime*3.0f);

			if(_charRotX < -20.0f) _charRotX		= -20.0f;
			else if(_charRotX > 25.0f) _charRotX	= 25.0f;
		}

		foreach(chooseChar c in _char)
		{
			if(c._select)
			{
				c._obj.transform.rotation			= Quaternion.Euler(0, _charRotY, 0);
				_bg2[0].gameObject.transform.rotation	= c._obj.transform.rotation;

				// v is the camera's horizontal left axis, so RotateAround tilts the camera up or
				// down by the pitch around a point 0.8 above the model.
				Vector3					v		= Quaternion.Euler(0.0f, _camBase.transform.eulerAngles.y, 0.0f)*gu._v3left;
				gu._tmpV3							= c._obj.transform.position;
				gu._tmpV3.y							+= 0.8f;
				_camBase.transform.RotateAround(gu._tmpV3, v, _charRotX);
				gu._tmpV3			= _camBase.transform.localEulerAngles;
				// The resulting pitch is mapped to -180..180 and a tenth of it becomes roll: 350
				// becomes -10, giving a roll of -1.
				float				r		= gu._tmpV3.x;
				if(r > 180.0f) r -= 360.0f;
				gu._tmpV3.z			= r * 0.1f;
				_camBase.transform.localRotation	= Quaternion.Euler(gu._tmpV3);
				break;
			}
		}

		// 출수 지점에서 1.01f초 지날때 한번만
		if(advTime < 1.0f)
		{
			// Only when the caller passes advTime of exactly 0 do -1 and -2 move on to -11 and
			// -22, hiding or showing the other models and swapping _bg1 and _bg2 once.
			if(scene_lobby._charChooseTrans == -1 && advTime == 0.0f)
			{
				scene_lobby._charChooseTrans	= -11;
				// -> select character

				foreach(chooseChar c in _char)
				{
					if(!c._select) c._obj.SetActive(false);
					else
					{
						if(_bg2 != null)
						{
							foreach(GameObject go in _bg2) go.transform.position = c._obj.transform.position;
						}
					}
				}

				if(_bg1 != null) foreach(GameObject go in _bg1) go.SetActive(false);
				if(_bg2 != null) foreach(GameObject go in _bg2) go.SetActive(true);
			}

			if(scene_lobby._charChooseTrans == -2 && advTime == 0.0f)
			{
				scene_lobby._charChooseTrans	= -22;
				foreach(chooseChar c in _char)
				{
					if(!c._select) c._obj.SetActive(true);
				}
				if(_bg1 != null) foreach(GameObject go in _bg1) go.SetActive(true);
				if(_bg2 != null) foreach(GameObject go in _bg2) go.SetActive(false);
			}
		}

		// State 1 starts the move toward game type choice and state 2 the move back; each sets the
		// fade timers and camera animation, keeps the selected model at render queue 2000 and
		// returns the others to default, then moves on to -1 or -2.
		if(scene_lobby._charChooseTrans == 1)
		{
			_trAdv1				= 1.0f;
			_trAdv2				= 0.0f;
			_animAdvTime		= 0.0f;
			_anim.enabled		= true;
			if(!_reloadLobbyBack) _anim.Play("cam_ChooseChar1");
			else _anim.Play("cam_ChooseChar1", 0, 1.0f);

			foreach(chooseChar c in _char)
			{
				if(!c._select)
				{
					foreach(objVisible ele in c._charBase._RenderEle)
						ele.DefaultRenderQueue();
				}
				else
				{
					foreach(objVisible ele in c._charBase._RenderEle)
						ele.SetRenderQueue(2000, true);
				}
			}
			_reloadLobbyBack	= false;

			scene_lobby._charChooseTrans	= -1;
		}
		else if(scene_lobby._charChooseTrans == 2)
		{
			// LateUpdate's countdown reopens the choose window 1.2 s after the move back begins.
			_charChooseTime		= 1.2f;
			// Starting 0.1 further out delays the fade: the timers meet at 0.5 after 0.6 s, and
			// the fade ends at 1.1 s.
			_trAdv1				= 1.1f;
			_trAdv2				= -0.1f;
			_animAdvTime		= 0.0f;
			_anim.enabled		= true;
			_anim.Play("cam_ChooseChar2");

			foreach(chooseChar c in _char)
			{
				if(!c._select)
				{
					foreach(objVisible ele in c._charBase._RenderEle)
						ele.DefaultRenderQueue();
				}
				else
				{
					foreach(objVisible ele in c._charBase._RenderEle)
						ele.SetRenderQueue(2000, true);
				}
			}

			scene_lobby._charChooseTrans	= -2;
		}

		// update & out limit
		float lv;
		_trAdv1 -= gu._uiDeltaTime;
		_trAdv2 += gu._uiDeltaTime;

		// lv is the larger timer times 0.95, clamped to 0..1, and the black alpha is 1 - lv; for
		// state 1 that is 0.05 at the start and about 0.53 when both timers reach 0.5 after 0.5 s.
		lv							= _trAdv1 > _trAdv2 ? _trAdv1 : _trAdv2;
		lv							*= 0.95f;
		if(lv > 1.0f) lv = 1.0f;
		else if(lv < 0.0f) lv = 0.0f;

		// While _trAdv2 is below 1 the overlay stays up; on the first frame past it the overlay is
		// hidden and the selected model returns to its default render queue.
		if(_trAdv2 < 1.0f)
		{
			_showTransBlack			= true;

			if(!scene_lobby._this._bgTransClear)
			{
				foreach(GameObject go in _transBlack)
				{
					go.SetActive(true);
					go.layer			= 10;
					gu._tmpC			= gu._colorBlack;
					gu._tmpC.a			= 1.0f - lv;
					go.renderer.material.renderQueue = 4999;
					go.renderer.material.SetColor("_TintColor", gu._tmpC);
				}
			}
		}
		else if(_showTransBlack)
		{
			_showTransBlack			= false;
			foreach(GameObject go in _transBlack)
			{
				go.SetActive(false);
				go.layer			= 0;
			}
			foreach(objVisible ele in _char[_selectIdx]._charBase._RenderEle)
				ele.DefaultRenderQueue();
		}

		if(_anim.enabled)
		{
			// After 2 s of UI time the camera animation stops, and a finished move back (-22)
			// settles at 0.
			if(_animAdvTime > 2.0f)
			{
				_animAdvTime			= 0.0f;
				_anim.enabled			= false;
				if(scene_lobby._charChooseTrans == -22) scene_lobby._charChooseTrans = 0;
			}

			_animAdvTime			+= gu._uiDeltaTime;
			// Animation speed follows _curve1 on the way to game type choice and _curve2 on the
			// way back, sampled at the elapsed time.
			_anim.speed				= scene_lobby._charChooseTrans == -1 || scene_lobby._charChooseTrans == -11 ? _curve1.Evaluate(_animAdvTime) : _curve2.Evaluate(_animAdvTime);
		}
	}

	/// <summary>
	/// Building the rotation from the y angle alone drops pitch, so CameraBase._camDir stays
	/// horizontal.
	/// </summary>
	void Update()
	{
		// 방향 타격을 위한  최대한 빨리 계산
		CameraBase._camDir								= Quaternion.Euler(0.0f, _camBase.transform.eulerAngles.y, 0.0f) * gu._v3forward;
	}

	void LateUpdate()
	{
		if(SceneBase._base == null) return;

		// 선택된 캐릭터 활성화
		if(BtnBase._lockButton == null && IsSelectable())
		{
			if(SceneBase._base._BtnStat == BtnStat.BtnStat_P1 || SceneBase._base._BtnStat == BtnStat.BtnStat_R1)
			{
				// On press or release the selector colliders are turned on only for models that
				// are not selected, so the ray can hit only those; all of them are turned off
				// again after the test.
				foreach(GameObject go in _select)
				{
					foreach(chooseChar c in _char)
					{
						if(go.transform.parent == c._charBase.transform)
						{
							if(c._select) go.SetActive(false);
							else          go.SetActive(true);
						}
					}
				}

				// 카메라 회전도 GameControl에서 하고 있으므로 키 입력은 윈도우에서 처리
				// 선택 (new warp)
				BtnBase._Ray			= _camBase.camera.ScreenPointToRay(SceneBase._base._InternalPos);
				// The ray from the touch position tests only layer 9; a hit on a selector selects
				// the model whose charBase is that selector's parent, using its position in _char
				// as the index.
				if(Physics.Raycast(BtnBase._Ray, out BtnBase._RayHit, float.PositiveInfinity, 1 << 9))	// mask
				{
					foreach(GameObject go in _select)
					{
						if(BtnBase._RayHit.collider.gameObject == go)
						{
							int			i	= 0;
							foreach(chooseChar c in _char)
							{
								if(go.transform.parent == c._charBase.transform)
								{
									Select(i);
									break;
								}
								i++;
							}
						}
					}
				}
				foreach(GameObject go in _select) go.SetActive(false);
			}
		}

		// 캐릭터 이동
		if(_char != null)
		{
			foreach(chooseChar c in _char)
			{
				// A newly selected idle model starts walking forward and the camera moves from
				// where it is to that model's target; the choose window is due 2.2 s later, about
				// the 1/0.45 s the walk takes.
				if(c._curDir == 0 && c._select)
				{
					c._curDir				= 1;
					c._advTime				= 0.0f;
					_camSt					= _camBase.transform.parent.localPosition;
					_camDst					= c._camPos;
					_firstCamAction			= false;
					_charChooseTime			= 2.2f;
				}
				else if(c._curDir == 2 && !c._select)
				{
					// An arrived model that lost the selection walks back, and the choose window
					// closes.
					c._curDir				= -1;
					c._advTime				= 0.0f;
					_firstCamAction			= false;
					if(scene_lobby._this._winCharChoose != null) scene_lobby._this._winCharChoose.CloseWin();
				}
				if(c._curDir == 1)
				{
					gu._tmpV3				= c._obj.transform.position;
					// Forward walk: z follows _walkForward at the progress and y follows _walkY at
					// 1 - progress, the reverse of the back walk, while x is kept. Reaching 1 sets
					// state 2. The camera lerps with LerpSin of twice the progress, so its
					// argument passes 1 halfway through the walk.
					c._advTime				+= gu._deltaTime*_walkForwardSpeed;
					gu._tmpV3.y				= _walkY.Evaluate(1.0f - c._advTime);
					gu._tmpV3.z				= _walkForward.Evaluate(c._advTime);
					if(c._advTime >= 1.0f)
					{
						c._curDir			= 2;
						c._advTime			= 0.0f;
					}
					c._obj.transform.position	= gu._tmpV3;
				}
				else if(c._curDir == -1)
				{
					gu._tmpV3				= c._obj.transform.position;
					// The back walk reaches 1 after 4 s and leaves the model idle in state 0.
					c._advTime				+= gu._deltaTime*_walkBackSpeed;
					gu._tmpV3.y				= _walkY.Evaluate(c._advTime);
					gu._tmpV3.z				= _walkBack.Evaluate(c._advTime);
					if(c._advTime >= 1.0f)
					{
						c._curDir			= 0;
						c._advTime			= 0.0f;
					}
					c._obj.transform.position	= gu._tmpV3;
				}

				// 선택된 캐릭터에 카메라 위치 보간 처리
				if(c._curDir == 1) _camBase.transform.parent.localPosition	= Vector3.Lerp(_camSt, _camDst, gu.LerpSin(c._advTime*2.0f));
			}
		}

		// 초기 새로운 캐릭터의 경우 캐릭터의 마지막 위치값으로 카메라 이동
		if(_firstCamAction)
		{
			// Until the first walk starts, the camera eases each frame from its raised start
			// toward the _camDst set in InitScene.
			_camBase.transform.parent.localPosition		= gu.CurVector3Ratio(_camBase.transform.parent.localPosition, _camDst, 1.5f, gu._deltaTime, 0.001f);
		}

		// 선택 후 일정 시간이 지나면 선택 창 생성
		if(_charChooseTime > 0.0f)
		{
			// When the countdown crosses zero the choose window is created, but only if the choice
			// UI reports 1 from IsShow.
			_charChooseTime		-= gu._deltaTime;
			if(_charChooseTime < 0.0f)
			{
				_charChooseTime	= 0.0f;
				if(scene_lobby._this._charChoose.IsShow() == 1) scene_lobby._this.CreateWin_CharChoose();
			}
		}

		// 선택이 안되었으면 창 삭제
		if(scene_lobby._this._charChoose.IsShow() != 1 && scene_lobby._this._winCharChoose != null) scene_lobby._this._winCharChoose.CloseWin();
	}
}
