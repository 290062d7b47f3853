/*
 * Shows the selection window for one zone object in the plant scene. Start loads the foreground
 * texture, scales offsets, registers draw callbacks, marks stat_win as running and works out the
 * zone level and a 0–4 difficulty class. Objects with a nonzero _entry get only a name and a
 * description, a hidden button and a requirement icon. Update hides the window while listed game
 * windows are open and closes it on clicks elsewhere. LateUpdate builds the text render textures
 * once and rebuilds the fade matrix each frame, which DrawSt sets and DrawEd resets.
 */
using UnityEngine;


public class zoneSelect_win : WinBase {

	/// <summary>
	/// Fade speed passed to WinBase in Start.
	/// </summary>
	private const float _scaleSpeed = 5f;

	/// <summary>
	/// Draw tint and message background used when _entry is nonzero.
	/// </summary>
	private Color _disableColor 				= new Color(0.75f, 0.75f, 0.75f, 1f);
	private Color _disableBGColor 				= new Color(0.25f, 0.25f, 0.25f, 1f);

	[System.NonSerialized]
	public SimplePlaneObj	_obj;
	[System.NonSerialized]
	public protoZone		_protoZone;
	[System.NonSerialized]
	public Matrix4x4		_winTransform;

	public bool				_multiPlayMode;
	public BtnBase			_btn;
	public Texture			_zoneTexFG;
	public bundleEleName	_zoneTexFGName;
	public float			_msgX1 = 0;
	public float			_msgY1 = 0;
	public float			_msgX2 = 0;
	public float			_msgY2 = 0;
	public float			_msgX3 = 0;
	public float			_msgY3 = 0;
	public float			_diffX = 0;
	public float			_diffY = 0;
	public float			_iconX = 0;
	public float			_iconY = 0;
	public Color 			_texBGColor1;
	public Color 			_texBGColor2;
	public Color 			_texBGColor3;

	private GUIDrawType		_GUIDraw;
	private string[] 		_msgID;
	private Vector3			_v;
	private texResolution	_texRes;
	private charData		_charData;
	private int 			_zoneLevel;
	private int 			_difficulty;
	private texResolution[]	_texDiff;
	/// <summary>
	/// Cleared on a device reset so that LateUpdate rebuilds the text textures.
	/// </summary>
	private bool 			_wasCreated 		= false;
	private TextEffectEleRT[] 	_msgRT;

	public zoneSelect_win(){}
	
	public void Destroy() {
		if(_msgRT != null){
			foreach(TextEffectEleRT msgRT in _msgRT)
				msgRT.Destroy();
		}
		_msgRT = null;
	}
	
	public override bool Close(bool sort){
		Destroy();
		return base.Close(sort);
	}
	void Start () {
		if(_isBundleLoad || _zoneTexFG == null){
			if( _zoneTexFGName != null && _zoneTexFGName.IsValid())
				_zoneTexFG 	= (Texture)wwwManager.Load(_zoneTexFGName.GetBundle(_defBundle), _zoneTexFGName._name, wwwLoadType.Texture);
		}

		// On screens whose ratio reaches _tabletUIRatio, the vertical position is replaced by a
		// fixed value before scaling and Init_WinBase.
		if(UIElement._screenRatio >= _tabletUIRatio)
			_PosSize.y	= 30240F;
		
		if(SetCurUIScale()){
			_msgX1 	= GetUIScale(_msgX1);
			_msgY1 	= GetUIScale(_msgY1);
			_msgX2 	= GetUIScale(_msgX2);
			_msgY2 	= GetUIScale(_msgY2);
			_msgX3 	= GetUIScale(_msgX3);
			_msgY3 	= GetUIScale(_msgY3);
			_diffX	= GetUIScale(_diffX);
			_diffY	= GetUIScale(_diffY);
			_iconX 	= GetUIScale(_iconX);
			_iconY 	= GetUIScale(_iconY);
		}

		_fadeSpeed 		= _scaleSpeed;
		Init_WinBase ();
		SetCloseFunc(new CloseFunc(CloseWinImmFunc));
		SetDrawStFunc (new DrawStFunc(DrawSt));
		SetDrawFunc (new DrawFunc(DrawItem));
		SetWinDrawFunc (new DrawFunc (DrawEd));
		
		SceneBase.AddGUIDraw( _Layer, ref _GUIDraw, new GUIDrawType.GUIDraw(GUIDraw), (ObjLayer)gameObject.layer);
		// Stays true while this window is open; CloseWinImmFunc clears it.
		stat_win._isRunning				= true;

		_texDiff 			= new texResolution[5];
		_texDiff [0] 		= TextureResolutionManager.GetTexRes (texResType.difficulty_1);
		_texDiff [1] 		= TextureResolutionManager.GetTexRes (texResType.difficulty_2);
		_texDiff [2] 		= TextureResolutionManager.GetTexRes (texResType.difficulty_3);
		_texDiff [3] 		= TextureResolutionManager.GetTexRes (texResType.difficulty_4);
		_texDiff [4] 		= TextureResolutionManager.GetTexRes (texResType.difficulty_5);

		// The zone comes from the object's proto, and its level is fetched by zone ID plus the
		// clamped level index.
		_protoZone			= gProto._this.GetProtoZone(_obj._proto._zoneID);
		
		_protoZone.LoadImage();
		
		_charData 			= netPeer._this.GetCurCharData();
		// Character info is keyed by proto ID, unlike the zone lookup.
		int lvIdx 			= _charData.GetZoneIconInfo(_obj._proto._protoID);
		lvIdx 				= _protoZone.GetLimitLevel(lvIdx);
		protoZoneLevel lv 	= _protoZone.GetLevel(_obj._proto._zoneID+lvIdx);
		if(lv != null){
			_zoneLevel 		= lv._baseLevel;
			// The gap maps as -3 or less to 0, -2 to 1, -1 to 1 to 2, 2 to 3, and more to 4. For
			// example, zone 8 and character 10 give -2, which is class 1.
			_difficulty 	= _zoneLevel - _charData._level;
			if(_difficulty <= -3)
				_difficulty = 0;
			else if(_difficulty <= -2)
				_difficulty = 1;
			else if(_difficulty <= 1)
				_difficulty = 2;
			else if(_difficulty <= 2)
				_difficulty = 3;
			else
				_difficulty = 4;
		}
		
		// Class 0–1 gives d1, 2 gives d2 and higher gives d3, so class 1 from the example selects
		// d1.
		if(_obj._entry == 0){
			_msgID = new string[3];
			_msgID [0] = "#zoneSelect_name";
			_msgID [1] = "#zoneSelect_desc";
			if(_difficulty <= 1)
				_msgID [2] = "#zoneSelect_d1";
			else if(_difficulty == 2)
				_msgID [2] = "#zoneSelect_d2";
			else
				_msgID [2] = "#zoneSelect_d3";
		}
		else if(_obj._entry != 0){
			// A nonzero _entry drops the third message, hides the button and shows the multi-play
			// or single-play requirement icon.
			_btn._Show	= false;
			_msgID 		= new string[2];
			_msgID [0] 	= "#zoneSelect_name";
			_msgID [1] 	= "#zoneSelect_desc";
			_texRes		= TextureResolutionManager.GetTexRes(_multiPlayMode ? texResType.iconReqMulti : texResType.iconReqSingle);
		}
	}
	
	void CloseWinImmFunc(){
		SceneBase.RemoveGUIDraw(_GUIDraw);
		stat_win._isRunning				= false;
	}
	/// <summary>
	/// Recomputed each frame: shown unless any listed game window is open.
	/// </summary>
	void Update () {
		_Show	= true;
		if( (UIManagerGame._this._winGameInven != null && UIManagerGame._this._winGameInven.IsShow()) || 
		    (UIManagerGame._this._winMission != null && UIManagerGame._this._winMission.IsShow()) ||
		    (UIManagerGame._this._winSkill != null && UIManagerGame._this._winSkill.IsShow()) ||
		    (UIManagerGame._this._winInvenUpgrade != null && UIManagerGame._this._winInvenUpgrade.IsShow()) ||
			(UIManagerGame._this._winInvenGacha != null && UIManagerGame._this._winInvenGacha.IsShow()) )
			_Show	= false;

		// In edit mode, or after a click on another object, a pointer outside both this window and
		// info_win closes it. The zone selection is cleared only when nothing is selected.
		if(ScenePlant._plant != null){
			if(ScenePlant._plant._editMode ||
               (ScenePlant._plant._clicked && _obj.gameObject != ScenePlant._plant._selGameObject)){
				if(info_win._this != null && info_win._this.IsInside(HitType.HitType_YInv, _InternalPos.x, _InternalPos.y)){}
				else if(!IsInside(HitType.HitType_YInv, _InternalPos.x, _InternalPos.y)){
					if(ScenePlant._plant._selGameObject == null){
						ScenePlant._plant._selectZone = null;
						ScenePlant._plant.DeleteSelectZoneIcon();
					}
					CloseWin();
				}
            }
        }
        
        // While pressed, the object's position is updated through the plant scene.
        if(_PressSt)
			ScenePlant._plant.SetObjPos(_obj, true, false);
	}
	void LateUpdate () {

		if(uim._resetDependentDevice){
			_wasCreated = false;
			Destroy();
		}

		// With a nonzero _entry, every message gets the disabled background colour.
		if(!_wasCreated && _msgID.Length > 0){
			_wasCreated	= true;
			_msgRT		= new TextEffectEleRT[_msgID.Length];
			for(int i=0,imax=_msgRT.Length;i<imax;++i){
				_msgRT[i]	= new TextEffectEleRT();
				_msgRT[i]._text 	= _msgID[i];
				if(i == 0){
					_msgRT[i]._bgColor = _texBGColor1;
					_msgRT[i]._texFG	= _zoneTexFG;
					languageData langData = LanguageManager.getData(_protoZone._name);
					if(_obj._entry != 0)
						_msgRT[i]._bgColor	= _disableBGColor;
					makeTextEffect.Make(gameObject, _msgRT[i], _zoneLevel, langData != null ? langData._data : _protoZone._name);
				}
				else if(i == 1){
					_msgRT[i]._bgColor = _texBGColor2;
					languageData langData = LanguageManager.getData(_protoZone._name+"_desc");
					if(_obj._entry != 0)
						_msgRT[i]._bgColor	= _disableBGColor;
					makeTextEffect.Make(gameObject, _msgRT[i], langData != null ? langData._data : "needDesc");
				}
				else if(i == 2){
					_msgRT[i]._bgColor = _texBGColor3;
					if(_obj._entry != 0)
						_msgRT[i]._bgColor	= _disableBGColor;
					makeTextEffect.Make(gameObject, _msgRT[i]);
				}
			}
		}
		
		// Same fade transform as zoneSelectGame_win: the window is scaled about its centre, and
		// the window and its children are shifted so that the centre is the origin.
		if(_FadeCross == FadeType.Alpha){
			gu._tmpV3.x 	= _CurPS.x+_CurPS.width*0.5f;
			gu._tmpV3.y 	= _CurPS.y+_CurPS.height*0.5f;
			gu._tmpV3.z		= 1;
			_v 				= gu._v3one * Mathf.Lerp (_tabletUIScale, 1f, gu.LerpSin(_FadeAdv));
			_v.z			= 1;
			_winTransform.SetTRS (gu._tmpV3, gu._qIdentity, _v);
			
			_CurPS.x		= -_CurPS.width*0.5f;
			_CurPS.y		= -_CurPS.height*0.5f;
			if(_child != null && _child.Length > 1){
				foreach(BtnBase btn in _child){
					if(btn == this)
						continue;
						btn._CurPS.x	-= gu._tmpV3.x;
						btn._CurPS.y	-= gu._tmpV3.y;
				}
			}
		}
		else if(_FadeCross == FadeType.IAlpha){
			gu._tmpV3.x 	= _CurPS.x+_CurPS.width*0.5f;
			gu._tmpV3.y 	= _CurPS.y+_CurPS.height*0.5f;
			gu._tmpV3.z		= 1;
			_v 				= gu._v3one * Mathf.Lerp (1f, _tabletUIScale, gu.LerpSinI(_FadeAdv));
			_v.z			= 1;
			_winTransform.SetTRS (gu._tmpV3, gu._qIdentity, _v);
			
			_CurPS.x		= -_CurPS.width*0.5f;
			_CurPS.y		= -_CurPS.height*0.5f;
			if(_child != null && _child.Length > 1){
				foreach(BtnBase btn in _child){
					if(btn == this)
						continue;
						btn._CurPS.x	-= gu._tmpV3.x;
						btn._CurPS.y	-= gu._tmpV3.y;
				}
			}
		}
		else
			_winTransform = Matrix4x4.identity;
	}
	public void GUIDraw(){
		if(!_Show || _ParentHide || _CurColor.a <= 0f)
			return;
		if(Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
			return;

		DrawWinGUI();
	}
	public void DrawItem(bool Draw){
		if(!Draw)
			return;

		// The requirement icon is drawn before the tint, so it keeps full colour.
		if(_texRes != null)
			gu.DrawTextureC				(this, _texRes, _iconX, _iconY, _CurColor, true, _UsingViewport);

		// Per-channel multiply greys the remaining draws: RGB times 0.75, alpha unchanged.
		if(_obj._entry != 0)
			_CurColor *= _disableColor;
		
		gu.DrawTextureC				(this, _msgRT[0]._rt, _msgX1, _msgY1, 1f, _CurColor, true, _UsingViewport);
		gu.DrawTexture				(this, _msgRT[1]._rt, _msgX2-(_msgRT[1]._rt.width>>1), _msgY2, 1f, _CurColor, true, _UsingViewport);

		// The third message and difficulty icon exist only for _entry 0, since the two-message
		// array has no index 2.
		if(_obj._entry == 0){
			gu.DrawTextureC		(this, _texDiff[_difficulty], _diffX, _diffY, _CurColor, true, _UsingViewport);
			gu.DrawTexture			(this, _msgRT[2]._rt, _msgX3-(_msgRT[2]._rt.width>>1), _msgY3, 1f, _CurColor, true, _UsingViewport);
		}
	}
	/// <summary>
	/// No background here; only the fade matrix is applied.
	/// </summary>
	private void DrawSt(bool Draw){
		if(!Draw)
			return;
		
		GUI.matrix = _winTransform;
	}
	private void DrawEd(bool Draw){
		if(!Draw)
			return;
		
		GUI.matrix = Matrix4x4.identity;
	}
}
