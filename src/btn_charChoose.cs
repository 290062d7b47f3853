/*
 * Character slot button on the lobby's character-choose frame. Awake records the authored press
 * depth, animation speed and effect scales, and hides every selection effect. Init, called per
 * slot, resets the button, chooses between selecting an existing character and opening character
 * creation, and places that slot's effect. Update hands empty slots to the base next-frame
 * behaviour. Filled slots run their own state logic against scene_lobby's _sceneChar selection,
 * fade with selectability, and show the slot's effect when it is selected or was the previous
 * choice.
 */
using UnityEngine;


public class btn_charChoose : btn_nextFrame
{
	[System.NonSerialized]
	public int			_charIdx = -1;
	public int			_idx;
	public uvAnim[]		_eff;
	public Vector2[]	_effPos;
	private Vector3[]	_effOrgScale;
	private Vector3		_effScale, _effScaleP;
	public float		_fadeSpeed = 4;
	
	[System.NonSerialized]
	public float		_ox, _oy;
	private float		_alpha;
	private bool		_activeEffect;
	private float		_orgPressDepth;
	private float		_orgAnimSpeed;
	
	
	public void Init(int charIdx, int classId, texResType texRes, float x, float y)
	{
		_init = false;
		_initTexRes = false;
		_unchanged = false;
		// Restores the values saved in Awake, so Awake must run before Init.
		_pressDepth = _orgPressDepth;
		_animSpeed = _orgAnimSpeed;
		_Texture1 = _Texture2 = _Texture3 = _Texture4 = null;
		_isPressed = false;
		_alpha = 0.0f;
		_activeEffect = false;
		_PosSize.x = x;
		_PosSize.y = y;
		_PosSize.width = 0;
		_PosSize.height = 0;
		
		// classId 3 gives _charIdx 2; with classId 0, the charIdx passed in is kept.
		_charIdx = classId > 0 ? classId - 1 : charIdx;
		
		_texResType1 = texRes;
		_texResType2 = texRes;
		_texResType3 = texRes;
		_texResType4 = texRes;
		
		// A negative charIdx marks an empty slot that leads to character creation.
		_nextFrameType = charIdx >= 0 ? frameType.None : frameType.CharCreate;
		
		Init_BtnLobbyBaseAnim();
		
		if (_eff != null) {
			foreach (uvAnim eff in _eff) {
				eff.gameObject.SetActive(false);
			}
			if (_charIdx >= 0) {
				SetCurPS(ref _CurPS, _PosSize);
				gu._tmpV3.x = _effPos[_charIdx].x * UIElement._UIscale + _CurPS.x + _CurPS.width * 0.5f;
				// The effect sits at _effPos, scaled by UIscale, measured from the button centre;
				// y is negated for the transform's axis.
				gu._tmpV3.y = -(_effPos[_charIdx].y * UIElement._UIscale + _CurPS.y + _CurPS.height * 0.5f);
				gu._tmpV3.z = 0.0f;
				// _activeEffect was cleared above, so the effect stays hidden until Update enables
				// it.
				_eff[_charIdx].gameObject.SetActive(_activeEffect);
				_eff[_charIdx].transform.position = gu._tmpV3;
				_eff[_charIdx].transform.localScale = _effOrgScale[_charIdx] * UIElement._UIscale;
				
				_effScale = _eff[_charIdx].transform.localScale;
				// The pressed size is 70% of the placed scale.
				_effScaleP = _effScale * 0.7f;
			}
		}
	}
	
	private void Awake()
	{
		_ox = _PosSize.x;
		_oy = _PosSize.y;
		
		_orgPressDepth = _pressDepth;
		_orgAnimSpeed = _animSpeed;
		
		// gui에서 선택된 상태로 시작했을 수 있으니, 선택바 다 끈다.
		if (_eff != null) {
			_effOrgScale = new Vector3[_eff.Length];
			for (int i = 0, loop = _eff.Length; i < loop; i++) {
				_eff[i].gameObject.SetActive(false);
				_effOrgScale[i] = _eff[i].transform.localScale;
			}
		}
	}
	
	private void Start()
	{

	}
	
	private void Update()
	{
		if (!_init)
			return;
		if (netPeer._this == null)
			return;

		if (_nextFrameType != frameType.None)
			base.Update();
		else {
			// Press and release states drop to E while _fadeAdv2 is below 0.1 or IsShow returns
			// -1.
			if (HorizontalFrame._fadeAdv2 < 0.1f || _frame.IsShow() == -1) {
				if (_BtnStat == BtnStat.BtnStat_P1 ||_BtnStat == BtnStat.BtnStat_P2 || 
					_BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2) {
					_BtnStat = BtnStat.BtnStat_E;
				}
			}
			
			if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D) {
				_BtnStat = BtnStat.BtnStat_E;
			}
			
			if (BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D) {
				// 이전에 선택된상태
				if (scene_lobby._this._sceneChar._prevSelectIdx == _idx)
					_BtnStat = BtnStat.BtnStat_E;	// disable 
				
				// A release on an unpressed slot either marks the create slot as pressed or
				// selects this character, unless it was the previous choice.
				if (!_isPressed && _frame.IsShow() != 0 && _Enable && _BtnStat == BtnStat.BtnStat_R1) {
					if (_nextFrameType == frameType.CharCreate) {
						_isPressed = true;
					} else if (scene_lobby._this._sceneChar.IsSelectable() && scene_lobby._this._sceneChar._prevSelectIdx != _idx) {
						scene_lobby._this._sceneChar.Select(_idx);
						_isPressed = true;
					}
				}
			
				if (scene_lobby._this._sceneChar.IsSelected(_idx) < 0) {
					if (scene_lobby._this._sceneChar._selectIdx != _idx) {
						_isPressed = false;
						SetDrawBtnStat(BtnStat.BtnStat_N);
					} else
						SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_N);
				} else if (scene_lobby._this._sceneChar.IsSelectable() && scene_lobby._this._sceneChar.IsSelected(_idx) > 0) {
					_press = 0;			// pressRatio는 DrawButtonSt에서 update됨.
					SetDrawBtnStat(BtnStat.BtnStat_E);
				} else
					SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_N);
			}
			
			if (_frame.IsShow() == 0) {
				foreach (uvAnim eff in _eff) {
					eff.gameObject.SetActive(false);
				}
				return;
			}
			
			_animTRS.Update(Quaternion.identity, 1.0f - _press / _pressDepth, gu._uiDeltaTime);
			AnimButton();
		}
		
		_curColor.a *= HorizontalFrame._fadeAdv2;
		if (_nextFrameType == frameType.None && !scene_lobby._this._sceneChar.IsSelectable()) {
			// With the default _fadeSpeed of 4, the fade-out takes a quarter second; reaching zero
			// clears _prevSelectIdx, which lifts the disable applied to that slot above.
			_alpha -= gu._uiDeltaTime * _fadeSpeed;
			if (_alpha < 0.0f)
				_alpha = 0.0f;
			if (_alpha == 0.0f)
				scene_lobby._this._sceneChar._prevSelectIdx = -1;
		} else {
			_alpha += gu._uiDeltaTime * _fadeSpeed;
			if (_alpha > 1.0f)
				_alpha = 1.0f;
		}
		_curColor.a *= _alpha;
		
		_activeEffect = false;
		
		// effect, 2d캐릭터 선택
		// _charIdx는 배치순서의 idx
		if (_charIdx >= 0 && scene_lobby._this._sceneChar.IsSelectable() && scene_lobby._this._sceneChar.IsSelected(_idx) > 0) {
			_activeEffect = true;
		}
		if (scene_lobby._this._sceneChar._prevSelectIdx == _idx) {
			_activeEffect = true;
		}

		if (_charIdx >= 0 && _eff != null) {
			_eff[_charIdx].gameObject.SetActive(_activeEffect);
			if (_activeEffect) {
				// _curColor.a already includes _alpha, so it counts twice here; when IsShow
				// returns -1 the value is raised to the fourth power, so 0.5 becomes 0.0625.
				_eff[_charIdx]._alpha = _curColor.a * _alpha;
				if (_frame.IsShow() == -1) {
					_eff[_charIdx]._alpha *= _eff[_charIdx]._alpha;
					_eff[_charIdx]._alpha *= _eff[_charIdx]._alpha;
				}
				_eff[_charIdx].transform.localScale = Vector3.Lerp(_effScale, _effScaleP, _pressRatio);
			}
		}
	}
}
