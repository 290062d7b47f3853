/*
 * Draws an on-screen movement pad with a movable point sprite, and turns touch drags or the
 * pad_h/pad_v axes into a normalized _MoveForce for the selected character. Start snapshots the
 * inspector layout and builds the point sprite. Init scales size and radius from the saved
 * pad-size setting, and LateUpdate reruns Init from the snapshot whenever that setting changes.
 * Each Update clamps the offset to the radius, applies a dead zone and reports pad movement to the
 * game scene. When _useDash is set, it also fires dash attacks from a double tap or from a fast
 * flick measured by MoveInertia.
 */
using UnityEngine;

public class padMove : BtnBaseMeshSprite
{
	public bool		_useDash;

	private Rect	_oPointOrgRect;
	private Rect	_oPosSize;
	private float	_oRadius;
	private byte	_oDPad;

	private float	_Radius = 45.0f;
	/// <summary>
	/// Fraction of full deflection that counts as no movement.
	/// </summary>
	private float	_deadZone = 0.25f;

	private Rect	_orgPosSize;
	public  atlasResType	_point;
	
	private float			_scaleForce;
	private AtlasSpriteEle	_point_atlas;
	private SpriteGameObject	_sprObj;
	private float			_invValidZone;

	private int				_isKeyPress;

	private Color			_pointColor;
	private Rect			_pointOrgRect;
	private Rect			_pointCurRect;
	private float			_radiuslimit;
	private float			_radiuslimitI;
	private Vector2			_Pos;

	[System.NonSerialized]
	public Vector2			_MoveForce;

	public const float		_presseKeepAddTime = 0.3f;
	public static float		_presseKeepTime;
	private const float		_dblTime = 0.4f;
	private const float		_dblPosTolerance = 0.7f;
	private float			_sqrtDblPosTolerance;
	private float			_pressStTime;
	private float			_prevPressStTime;
	private Vector2			_pressStDir;
	private Vector2			_prevPressStDir;
	private const float		_slideTime = 0.35f;

	private MoveInertia		_dashMI = new MoveInertia(10, 10.0f, 100.0f);
	private const float		_dashThreshold1 = 3.0f;
	private float			_DashThreshold1;
	private const float		_dashThreshold2 = 30.0f;
	private float			_DashThreshold2;

	private Vector2			pointCenter_;

	private void OnDestroy()
	{
		if(_sprObj != null)
		{
			DestroyImmediate(_sprObj.gameObject);
			_sprObj = null;
		}
	}

	/// <summary>
	/// Init(false) first restores the rects and radius saved by Start so scaling is not applied
	/// twice, then rebuilds the background atlas for the new size. The setting maps to t =
	/// _dPad/64, and Mathf.Lerp clamps t to 0..1. On a phone with _dPad 32, _scaleForce = Lerp(2.2,
	/// 1.2, 0.5) = 1.7 and the size ratio is Lerp(0.75, 1, 0.5) = 0.875, which shrinks a radius of
	/// 45 to 39.375.
	/// </summary>
	private void Init(bool first)
	{
		if(first == false)
		{
			_bg_info	 = null;
			_pointOrgRect= _oPointOrgRect;
			_PosSize	 = _oPosSize;
			_Radius		 = _oRadius;
			_oDPad		 = SaveData._dPad;
		}

		float ratio = SaveData._dPad * (1.0f/64.0f);
		_scaleForce = Mathf.Lerp(UIElement._tabletSize ? 4.0f : 2.2f, 1.2f, ratio);
		ratio = Mathf.Lerp(UIElement._tabletSize ? 0.65f : 0.75f, 1.0f, ratio);
		if(UIElement._tabletSize)
		{
			ratio		*= _tabletUIScale;
			_PosSize.x	*= _tabletUIScale;
			_PosSize.y	*= _tabletUIScale;
		}
		if(ratio != 1.0f)
		{
			if(_PosSize.width > 0.0f)	_PosSize.width  *= ratio;
			if(_PosSize.height > 0.0f)	_PosSize.height *= ratio;
			_Radius *= ratio;
		}

		UIScrSize uiSize = UIElement._UIsize;
		float UIRscale = UIElement._UIRscale;
		if(UIElement._tabletSize)
			uiSize = UIElement.GetUISize(UIElement._screenW * ratio, ref UIRscale);

		if(first)
		{
			Init_BtnBaseMeshSprite(false, uiSize, UIRscale);
		}
		else
		{
			if(_bg_resType.Length > 0)
			{
				_bg_info = new AtlasName[_bg_resType.Length];
				for(int i = 0, resMax = _bg_resType.Length; i < resMax; ++i)
				{
					atlasResolution atlasRes = TextureResolutionManager.GetAtlasRes(_bg_resType[i], uiSize, UIRscale);
					_bg_info[i] = atlasRes._atlas;
				}
			}

			AtlasName.Init(_bg_info, ref _bg_atlas);

			_DrawType         = BtnDrawType.Mesh;
			_CurColor		  = gu._colorWhite;
			_CurColor.a		  = 0.0f;

			// A zero width or height takes the atlas frame size, and a height of -1 keeps the
			// frame's aspect ratio for the given width.
			if(_PosSize.width  == 0.0f)	{ _PosSize.width  = _bg_atlas[0]._width;  }
			if(_PosSize.height == 0.0f) { _PosSize.height = _bg_atlas[0]._height; }
			if(_PosSize.height == -1.0f && _PosSize.width > 0.0f)
			{
				_PosSize.height = _bg_atlas[0]._height * (_PosSize.width/_bg_atlas[0]._width);
			}

			// Four or more background frames all use _atlasIdx4.
			if(_bg_atlas.Length == 1)
			{
				_aIdx = _atlasIdx1;
			}
			else if(_bg_atlas.Length == 2)
			{
				_aIdx = _atlasIdx2;
			}
			else if(_bg_atlas.Length == 3)
			{
				_aIdx = _atlasIdx3;
			}
			else
			{
				_aIdx = _atlasIdx4;
			}
		}

		// The configured y is treated as the vertical centre and converted to the rect's edge
		// coordinate; the point rect below is centred against that edge.
		_PosSize.y -= _PosSize.height * 0.5f;

		// The radius is scaled by the screen height ratio. The double-tap tolerance is kept
		// squared so it can be compared with sqrMagnitude: a radius of 45 gives (45 × 0.7)² =
		// 992.25. A dead zone of 0.25 gives _invValidZone = 1/0.75 ≈ 1.333.
		_radiuslimit		= _Radius * UIElement._screenRatioH;
		_radiuslimitI		= 1.0f/_radiuslimit;
		_sqrtDblPosTolerance = _Radius * _dblPosTolerance;
		_sqrtDblPosTolerance *= _sqrtDblPosTolerance;
		_orgPosSize			= _PosSize;
		_invValidZone		= 1.0f/(1.0f - _deadZone);

		if(_point_atlas != null)
		{
			SetSize(_point_atlas, ref _pointOrgRect);

			// set _pointOrgRect param was making base by _bg_atlas[0] size.
			// so equal to rate of _PosSize and _bg_atlas[0] .
			float rate			 = _PosSize.width / _bg_atlas[0]._width;
			_pointOrgRect.width	*= rate;
			_pointOrgRect.height*= rate;

			_pointOrgRect.x = _PosSize.x;
			_pointOrgRect.y = _PosSize.y;
			_pointOrgRect.y += (_PosSize.height - _pointOrgRect.height) * 0.5f;
		}
	}

	/// <summary>
	/// The originals are saved before Init(true) scales them, so later Init(false) calls start from
	/// unscaled values. The point sprite lives on a separate object parented under the scene's
	/// dummy object, which is why OnDestroy removes it explicitly. Dash thresholds scale with the
	/// UI scale.
	/// </summary>
	private void Start()
	{
		_oPointOrgRect	= _pointOrgRect;
		_oPosSize		= _PosSize;
		_oRadius		= _Radius;
		_oDPad			= SaveData._dPad;

		AtlasName.Init(_point, ref _point_atlas);

		GameObject o = new GameObject("P");
		_sprObj = o.AddComponent<SpriteGameObject>();
		_sprObj.Init(SceneBase._base._dummyObj.transform);

		_DashThreshold1 = _dashThreshold1 * UIElement._UIscale;
		_DashThreshold2 = _dashThreshold2 * UIElement._UIscale;

		Init(true);

		if(info_win._this != null)
		{
			AddAllowBtn(this, info_win._this);
			AddAllowBtn(info_win._this, this);
		}
	}


	/// <summary>
	/// The 2D direction maps to the ground plane, with x to x and y to z. If it points along the
	/// character's current movement (dot product above 0.4), a Dash attack is requested; otherwise
	/// the Back attack is requested. Nothing fires while the character is waiting, while a damage
	/// animation plays, or while the running intro disallows dashing.
	/// </summary>
	private void DashAttack(Vector2 dir)
	{
		charBase o = SceneGame._game._selectChar;
		if(o == null || o._isWaiting == true)
			return;

		if(introChar._isRunning && introChar._isRunning._enableDash == false)
			return;

		SceneGame._game.SetVisiblePos();

		o._inputDash.x = dir.x;
		o._inputDash.y = 0.0f;
		o._inputDash.z = dir.y;

		if(	o._moveRigid != null &&
			Vector3.Dot(o._moveRigid._curVecAngle, o._inputDash) > 0.4f)
		{
			if(o._isDmgAnimPlay == false)
				o.SetAttBtn(AttackButton.Dash, true, null);
		}
		else
		{
			if(o._isDmgAnimPlay == false)
				o.SetAttBtn(AttackButton.Back, true, null);
		}
	}

	/// <summary>
	/// Called while the pad state is BtnStat_P1. It shifts the last press start into the previous
	/// slot and records the new one. A dash fires when two press starts are less than 0.4 s apart
	/// and their offsets differ by less than 70% of the radius, using the current _MoveForce as
	/// direction. Characters with _isMoveTo above 0, or that are waiting, are skipped.
	/// </summary>
	private bool DashAttack()
	{
		_prevPressStDir = _pressStDir;
		_prevPressStTime= _pressStTime;

		_pressStDir		= _Pos;
		_pressStTime	= gu._uiTime;

		// Double tap dash.
		charBase o = SceneGame._game._selectChar;
		if(o != null
			&& o._isMoveTo <= 0
			&& o._isWaiting == false)
		{
			if(_pressStTime - _prevPressStTime < _dblTime)
			{
				float sqrDist = (_pressStDir - _prevPressStDir).sqrMagnitude;
				if(sqrDist < _sqrtDblPosTolerance)
				{
					DashAttack(_MoveForce);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Nothing runs while deferred draws are pending. A character without _moveRigid is treated as
	/// absent, so later code can use o._moveRigid without checks.
	/// </summary>
	void Update()
	{
		if(_deferredDrawCount > 0)
			return;

		charBase		o = SceneGame._game._selectChar;
		if(o != null && o._moveRigid == null)
			o = null;

		bool	fHide = game_control._this.IsHide();
		_pointCurRect = SetPS(_AlignX, _AlignY, _SizeT, _ParentRatio, _pointOrgRect, _maxScale);

		// Key input by pad.
		bool keyPress = false;
		if(fHide == false)
		{
			_Pos.x = Input.GetAxis("pad_h");
			_Pos.y = Input.GetAxis("pad_v");
			// Axis values within ±0.01 count as released. _isKeyPress is 1 only on the first held
			// frame and -1 after that, so SetPadMove gets its start flag once per key press.
			// Releasing resets it to 0.
			if(_Pos.x > 0.01f ||  _Pos.x < -0.01f ||
				_Pos.y > 0.01f || _Pos.y < -0.01f)
			{
				keyPress = true;

				// The maximum value was slightly lower than 1, adjustments alone.
				_Pos *= _radiuslimit * 1.25f;

				_BtnStat = BtnStat.BtnStat_P2;

				if(_isKeyPress == 0)
					_isKeyPress = 1;
				else
					_isKeyPress = -1;
			}
		}

		// Any state other than P1 or P2 means no input: offset, force and point colour reset, and
		// the camera zoom length limit is cleared.
		if(_BtnStat != BtnStat.BtnStat_P1 && _BtnStat != BtnStat.BtnStat_P2)
		{
			_Pos			= Vector2.zero;
			_MoveForce		= Vector2.zero;
			_pointColor		= gu._colorClear;
			_isKeyPress		= 0;

			if(o != null)
			{
				SceneControl._control._CamMoveZoom.ClrLimitLength();
			}
		}
		else
		{
			if(fHide == false)
			{
				pointCenter_.x = _pointCurRect.x + (_pointCurRect.width  * 0.5f);
				pointCenter_.y = _pointCurRect.y + (_pointCurRect.height * 0.5f);
				pointCenter_.y = UIElement.YInv(pointCenter_.y);

				if(keyPress == false)
				{
					// The touch offset from the point centre is rescaled nonlinearly with t =
					// (|offset| / radius)². Near the centre it is multiplied by 0.7 and at the rim
					// by _scaleForce. With _scaleForce 1.7, half the radius gives t = 0.25 and a
					// factor of 0.95.
					_Pos = _InternalPos - pointCenter_;

					float scale = _Pos.magnitude * _radiuslimitI;
					_Pos *= Mathf.Lerp(_dblPosTolerance, _scaleForce, scale * scale);
				}

				if(_Pos.sqrMagnitude > _radiuslimit * _radiuslimit)
				{
					_Pos.Normalize();
					_Pos *= _radiuslimit;
				}

				_pointCurRect.x += _Pos.x;
				// The centre was converted with YInv, so the y offset is applied with the opposite
				// sign in rect space.
				_pointCurRect.y -= _Pos.y;

				_MoveForce = _Pos * _radiuslimitI;

				// The force magnitude m, between 0 and 1, is remapped. Below 0.25 it becomes zero.
				// Otherwise t = (m − 0.25) × 1.333 feeds Lerp(0.25, 1.1, t), and any result above
				// 0.7 snaps to 1. For example, m = 0.5 gives 0.533, and m = 0.7 gives 0.76, which
				// becomes 1.
				if(_deadZone > 0.0f)
				{
					float dist = _MoveForce.magnitude - _deadZone;
					if(dist > 0.0f)
					{
						dist = Mathf.Lerp(0.25f, 1.1f, dist * _invValidZone);
						if(dist > _dblPosTolerance)
							dist = 1.0f;

						_MoveForce = _MoveForce.normalized * dist;
					}
					else
					{
						_MoveForce.x = 0.0f;
						_MoveForce.y = 0.0f;
					}
				}

				_pointColor = gu._colorWhite;

				// control object

				if(o != null)
				{
					SceneGame._game.SetPadMove(
						(_BtnStat == BtnStat.BtnStat_P1 || _isKeyPress == 1) ? true : false, true);

				}

				if(_useDash)
				{
					if(_BtnStat == BtnStat.BtnStat_P1)
						DashAttack();		// Dash Attack.
				}
				//------------------------------ stop auto hide -

				if(o == SceneGame._game._appManager._myPlayer)
					_presseKeepTime = gu._uiTime + _presseKeepAddTime;
			}
		}

		// When nothing is pressed and the character's player AI is enabled, pad movement is
		// switched off every frame.
		if(	_BtnStat != BtnStat.BtnStat_P1 &&
			_BtnStat != BtnStat.BtnStat_P2 &&
			o != null &&
			o._moveRigid._playerAI != null && o._moveRigid._playerAI._enable)
		{
			SceneGame._game.SetPadMove(false, false);
		}

		// Dash Attack : inertia action !
		if(_useDash && fHide == false)
		{
			// When MoveInertia.Update returns true, its movement is stopped and the length of
			// _dpos decides the outcome. A dash fires above _DashThreshold2, or above
			// _DashThreshold1 if the last press started within 0.35 s. At UI scale 1 these
			// thresholds are 30 and 3.
			if(_dashMI.Update(this, (_BtnStat == BtnStat.BtnStat_P1) ? true : false, gu._uiTime, gu._uiDeltaTime))
			{
				_dashMI.Stop();

				float dist = _dashMI._dpos.magnitude;
				if(dist > _DashThreshold2 ||
					(dist > _DashThreshold1 && (_pressStTime + _slideTime) > gu._uiTime))
				{
					DashAttack(_dashMI._dpos.normalized);
				}
			}
		}

		// The pad slides by the hide offset and fades with the hide amount. Once pad alpha falls
		// below 0.5, the point sprite is drawn fully transparent.
		_PosSize.y = _orgPosSize.y - game_control._this._HideAdvY2;

		_CurColor.a *= (1.0f - game_control._this._HideAdv);
		if(_CurColor.a < 0.5f)
			_pointColor.a = 0.0f;

		SetCurPS(ref _CurPS, _PosSize);
		_ignUpdateCurPS = true;
		UpdateMeshSprite();

		// The point is drawn one layer above the pad mesh.
		_point_atlas.SetPS(_sprObj,
			GetCurLayerMesh() + 1, _pointCurRect.x, _pointCurRect.y,
			_pointCurRect.width, _pointCurRect.height, _pointColor, true, (Vector2[])null, false);

	}

	/// <summary>
	/// The layout is rebuilt only when the saved pad size differs from the one last used, and not
	/// while the controls are hidden.
	/// </summary>
	private void LateUpdate()
	{
		if(game_control._this.GetHide() == true)
			return;

		if(SaveData._dPad != _oDPad)
			Init(false);
	}
}
