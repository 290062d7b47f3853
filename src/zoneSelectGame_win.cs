/*
 * Shows a zone-selection window for the zone held by the app manager and, when one exists, the
 * zone with the next icon ID and the same play type. Start loads textures, scales layout offsets,
 * registers the draw callbacks and works out each zone's level and a 0–4 difficulty class.
 * LateUpdate then builds the text render textures once and recomputes a scale-about-centre matrix
 * each frame. DrawSt sets GUI.matrix to that matrix and DrawEd resets it to identity. Destroy
 * releases the text textures on close or on a device reset.
 */
using UnityEngine;


public class zoneSelectGame_win : WinBase {

	/// <summary>
	/// Fade speed handed to WinBase through _fadeSpeed in Start.
	/// </summary>
	private const float _scaleSpeed = 3f;

	/// <summary>
	/// First zone; filled in Start from the app manager.
	/// </summary>
	[System.NonSerialized]
	public protoZone		_protoZone1;
	/// <summary>
	/// Zone with the next icon ID. It is null when there is none or its play type differs, and that
	/// hides the second button.
	/// </summary>
	[System.NonSerialized]
	public protoZone		_protoZone2;
	/// <summary>
	/// Rebuilt in LateUpdate and applied to GUI.matrix by DrawSt.
	/// </summary>
	[System.NonSerialized]
	public Matrix4x4		_winTransform;

	public btn_zoneSelectGame_select	_btn1;
	public btn_zoneSelectGame_select	_btn2;
	public Texture						_zoneTexFG;
	public Texture						_bg;
	public bundleEleName				_zoneTexFGName;
	public bundleEleName				_bgName;
	/// <summary>
	/// Offsets for the first zone's three messages and its difficulty icon. They are converted once
	/// by GetUIScale in Start when SetCurUIScale returns true.
	/// </summary>
	public float						_msgX11 = 0;
	public float						_msgY11 = 0;
	public float						_msgX12 = 0;
	public float						_msgY12 = 0;
	public float						_msgX13 = 0;
	public float						_msgY13 = 0;
	public float						_diffX1 = 0;
	public float						_diffY1 = 0;
	/// <summary>
	/// Same offsets for the second zone. _iconX and _iconY place the requirement icon that is drawn
	/// when there is no second zone.
	/// </summary>
	public float						_msgX21 = 0;
	public float						_msgY21 = 0;
	public float						_msgX22 = 0;
	public float						_msgY22 = 0;
	public float						_msgX23 = 0;
	public float						_msgY23 = 0;
	public float						_diffX2 = 0;
	public float						_diffY2 = 0;
	public float						_iconX = 0;
	public float						_iconY = 0;
	/// <summary>
	/// Background colours for messages 0, 1 and 2 in that order.
	/// </summary>
	public Color 						_texBGColor1;
	public Color 						_texBGColor2;
	public Color 						_texBGColor3;

	private GUIDrawType					_GUIDraw;
	private string[] 					_msgID1;
	private string[] 					_msgID2;
	private Vector3						_v;
	private texResolution				_texRes;
	private charData					_charData;
	/// <summary>
	/// Base level of the chosen level entry; stays 0 if that entry is null.
	/// </summary>
	private int 						_zoneLevel1;
	private int 						_zoneLevel2;
	/// <summary>
	/// Difficulty class used to index _texDiff; stays 0 if no level entry was found.
	/// </summary>
	private int 						_difficulty1;
	private int 						_difficulty2;
	private texResolution[]				_texDiff;
	/// <summary>
	/// Set once text textures exist; cleared on a device reset so that LateUpdate rebuilds them.
	/// </summary>
	private bool 						_wasCreated 		= false;
	private TextEffectEleRT[] 			_msgRT1;
	private TextEffectEleRT[] 			_msgRT2;

	public zoneSelectGame_win(){}
	
	/// <summary>
	/// Destroys the text textures of both zones and nulls the arrays, so a second call does
	/// nothing.
	/// </summary>
	public void Destroy() {
		if(_msgRT1 != null){
			foreach(TextEffectEleRT msgRT in _msgRT1)
				msgRT.Destroy();
		}
		_msgRT1 = null;
		if(_msgRT2 != null){
			foreach(TextEffectEleRT msgRT in _msgRT2)
				msgRT.Destroy();
		}
		_msgRT2 = null;
	}
	
	/// <summary>
	/// Text textures are released before the base class closes the window.
	/// </summary>
	public override bool Close(bool sort){
		Destroy();
		return base.Close(sort);
	}
	void Start () {
		// Loads the foreground texture from its bundle when bundle loading is set or none was
		// assigned. A name that fails IsValid leaves the field unchanged.
		if(_isBundleLoad || _zoneTexFG == null){
			if( _zoneTexFGName != null && _zoneTexFGName.IsValid())
				_zoneTexFG 	= (Texture)wwwManager.Load(_zoneTexFGName.GetBundle(_defBundle), _zoneTexFGName._name, wwwLoadType.Texture);
		}
		if(_isBundleLoad || _bg == null){
			if( _bgName != null && _bgName.IsValid())
				_bg 	= (Texture)wwwManager.Load(_bgName.GetBundle(_defBundle), _bgName._name, wwwLoadType.Texture);
		}
		
		// Offsets are scaled only when SetCurUIScale reports a scale.
		if(SetCurUIScale()){
			_msgX11 	= GetUIScale(_msgX11);
			_msgY11 	= GetUIScale(_msgY11);
			_msgX12 	= GetUIScale(_msgX12);
			_msgY12 	= GetUIScale(_msgY12);
			_msgX13 	= GetUIScale(_msgX13);
			_msgY13 	= GetUIScale(_msgY13);
			_diffX1		= GetUIScale(_diffX1);
			_diffY1		= GetUIScale(_diffY1);
			_msgX21 	= GetUIScale(_msgX21);
			_msgY21 	= GetUIScale(_msgY21);
			_msgX22 	= GetUIScale(_msgX22);
			_msgY22 	= GetUIScale(_msgY22);
			_msgX23 	= GetUIScale(_msgX23);
			_msgY23 	= GetUIScale(_msgY23);
			_diffX2		= GetUIScale(_diffX2);
			_diffY2		= GetUIScale(_diffY2);
			_iconX 		= GetUIScale(_iconX);
			_iconY 		= GetUIScale(_iconY);
		}

		// The fade speed must be set before Init_WinBase runs; after that the close and draw
		// callbacks are wired up.
		_fadeSpeed 		= _scaleSpeed;
		Init_WinBase ();
		SetCloseFunc(new CloseFunc(CloseWinImmFunc));
		SetDrawStFunc (new DrawStFunc(DrawSt));
		SetDrawFunc (new DrawFunc(DrawItem));
		SetWinDrawFunc (new DrawFunc (DrawEd));
		
		SceneBase.AddGUIDraw( _Layer, ref _GUIDraw, new GUIDrawType.GUIDraw(GUIDraw), (ObjLayer)gameObject.layer);

		// Difficulty icons indexed by class 0 to 4.
		_texDiff 			= new texResolution[5];
		_texDiff [0] 		= TextureResolutionManager.GetTexRes (texResType.difficulty_1);
		_texDiff [1] 		= TextureResolutionManager.GetTexRes (texResType.difficulty_2);
		_texDiff [2] 		= TextureResolutionManager.GetTexRes (texResType.difficulty_3);
		_texDiff [3] 		= TextureResolutionManager.GetTexRes (texResType.difficulty_4);
		_texDiff [4] 		= TextureResolutionManager.GetTexRes (texResType.difficulty_5);

		_charData 			= netPeer._this.GetCurCharData();
		_protoZone1			= SceneGame._game._appManager._protoZone;
		// The second zone is the one whose icon ID follows the first. It is discarded if its play
		// type differs.
		_protoZone2			= _protoZone1 != null ? gProto._this.GetProtoZoneIconID(_protoZone1._iconID + 1) : null;
		if(_protoZone2 != null && _protoZone1._playType != _protoZone2._playType)
			_protoZone2 = null;
		if(_protoZone1 != null){
			_protoZone1.LoadImage();

			// The character's stored info for this icon is clamped by GetLimitLevel and then used
			// as an index into the zone's levels.
			int lvIdx 		= _charData.GetZoneIconInfo(_protoZone1._iconID);
			lvIdx 			= _protoZone1.GetLimitLevel(lvIdx);
			protoZoneLevel lv = _protoZone1._level[lvIdx];
			if(lv != null){
				_zoneLevel1 	= lv._baseLevel;
				// The gap of zone level minus character level maps to a class: -3 or less is 0, -2
				// is 1, -1 to 1 is 2, 2 is 3, and 3 or more is 4. For example, zone 12 and
				// character 10 give a gap of 2, which is class 3.
				_difficulty1 	= _zoneLevel1 - _charData._level;
				if(_difficulty1 <= -3)
					_difficulty1 = 0;
				else if(_difficulty1 <= -2)
					_difficulty1 = 1;
				else if(_difficulty1 <= 1)
					_difficulty1 = 2;
				else if(_difficulty1 <= 2)
					_difficulty1 = 3;
				else
					_difficulty1 = 4;
			}
		}
		if(_protoZone2 != null){
			_protoZone2.LoadImage();
			
			// Same lookup and class mapping as for the first zone.
			int lvIdx 		= _charData.GetZoneIconInfo(_protoZone2._iconID);
			lvIdx 			= _protoZone2.GetLimitLevel(lvIdx);
			protoZoneLevel lv = _protoZone2._level[lvIdx];
			if(lv != null){
				_zoneLevel2 	= lv._baseLevel;
				_difficulty2 	= _zoneLevel2 - _charData._level;
				if(_difficulty2 <= -3)
					_difficulty2 = 0;
				else if(_difficulty2 <= -2)
					_difficulty2 = 1;
				else if(_difficulty2 <= 1)
					_difficulty2 = 2;
				else if(_difficulty2 <= 2)
					_difficulty2 = 3;
				else
					_difficulty2 = 4;
			}
		}

		// The third message key follows the class: 0–1 gives d1, 2 gives d2, and 3–4 gives d3, so
		// class 3 from the example selects d3.
		if(_protoZone1 != null){
			_msgID1 = new string[3];
			_msgID1 [0] = "#zoneSelect_name2";
			_msgID1 [1] = "#zoneSelect_desc2";
			if(_difficulty1 <= 1)
				_msgID1 [2] = "#zoneSelect_d1";
			else if(_difficulty1 == 2)
				_msgID1 [2] = "#zoneSelect_d2";
			else
				_msgID1 [2] = "#zoneSelect_d3";
		}
		if(_protoZone2 != null){
			_msgID2 = new string[3];
			_msgID2 [0] = "#zoneSelect_name2";
			_msgID2 [1] = "#zoneSelect_desc2";
			if(_difficulty2 <= 1)
				_msgID2 [2] = "#zoneSelect_d1";
			else if(_difficulty2 == 2)
				_msgID2 [2] = "#zoneSelect_d2";
			else
				_msgID2 [2] = "#zoneSelect_d3";
		}
		else{
			// Without a second zone, its button is hidden and DrawItem draws the
			// single-requirement icon in its place.
			_btn2._Show = false;
			_texRes		= TextureResolutionManager.GetTexRes(texResType.iconReqSingle);
		}
	}
	
	void CloseWinImmFunc(){
		SceneBase.RemoveGUIDraw(_GUIDraw);
	}
	void LateUpdate () {

		// After a device reset, the render textures are destroyed and rebuilt in the same frame.
		if(uim._resetDependentDevice){
			_wasCreated = false;
			Destroy();
		}

		if(!_wasCreated){
			// With no first zone nothing is built, so _wasCreated stays false and the check
			// repeats each frame.
			if( _protoZone1 != null && _msgID1.Length > 0){
				_wasCreated	= true;
				_msgRT1		= new TextEffectEleRT[_msgID1.Length];
				for(int i=0,imax=_msgRT1.Length;i<imax;++i){
					_msgRT1[i]	= new TextEffectEleRT();
					_msgRT1[i]._text 	= _msgID1[i];
					// Message 0 carries the foreground texture and the zone level, and it falls
					// back to the raw zone name when there is no language entry.
					if(i == 0){
						_msgRT1[i]._bgColor = _texBGColor1;
						_msgRT1[i]._texFG	= _zoneTexFG;
						languageData langData = LanguageManager.getData(_protoZone1._name);
						makeTextEffect.Make(gameObject, _msgRT1[i], _zoneLevel1, langData != null ? langData._data : _protoZone1._name);
					}
					else if(i == 1){
						_msgRT1[i]._bgColor = _texBGColor2;
						// The description key is the zone name plus _desc, with needDesc as the
						// fallback text.
						languageData langData = LanguageManager.getData(_protoZone1._name+"_desc");
						makeTextEffect.Make(gameObject, _msgRT1[i], langData != null ? langData._data : "needDesc");
					}
					else if(i == 2){
						_msgRT1[i]._bgColor = _texBGColor3;
						// Message 2 is built from its text key alone.
						makeTextEffect.Make(gameObject, _msgRT1[i]);
					}
				}
			}
			if( _protoZone2 != null && _msgID2.Length > 0){
				_wasCreated	= true;
				_msgRT2		= new TextEffectEleRT[_msgID2.Length];
				for(int i=0,imax=_msgRT2.Length;i<imax;++i){
					_msgRT2[i]	= new TextEffectEleRT();
					_msgRT2[i]._text 	= _msgID2[i];
					if(i == 0){
						_msgRT2[i]._bgColor = _texBGColor1;
						// The second zone reuses the same foreground texture.
						_msgRT2[i]._texFG	= _zoneTexFG;
						languageData langData = LanguageManager.getData(_protoZone2._name);
						makeTextEffect.Make(gameObject, _msgRT2[i], _zoneLevel2, langData != null ? langData._data : _protoZone2._name);
					}
					else if(i == 1){
						_msgRT2[i]._bgColor = _texBGColor2;
						languageData langData = LanguageManager.getData(_protoZone2._name+"_desc");
						makeTextEffect.Make(gameObject, _msgRT2[i], langData != null ? langData._data : "needDesc");
					}
					else if(i == 2){
						_msgRT2[i]._bgColor = _texBGColor3;
						makeTextEffect.Make(gameObject, _msgRT2[i]);
					}
				}
			}
		}

		// Fading in scales from _tabletUIScale to 1 with sine easing around the window centre. For
		// example, _CurPS.x 100 with width 200 gives a centre x of 200.
		if(_FadeCross == FadeType.Alpha){
			gu._tmpV3.x 	= _CurPS.x+_CurPS.width*0.5f;
			gu._tmpV3.y 	= _CurPS.y+_CurPS.height*0.5f;
			gu._tmpV3.z		= 1;
			_v 				= gu._v3one * Mathf.Lerp (_tabletUIScale,1f , gu.LerpSin(_FadeAdv) );
			_v.z			= 1;
			_winTransform.SetTRS (gu._tmpV3, gu._qIdentity, _v);
			
			// Puts the window's centre at the origin; the matrix translates it back, so at scale 1
			// the example draws at x 100 again.
			_CurPS.x		= -_CurPS.width*0.5f;
			_CurPS.y		= -_CurPS.height*0.5f;
			// Children, skipping the window itself, are shifted by the same centre so they keep
			// their place under the matrix.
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
			_v 				= gu._v3one * Mathf.Lerp (1f, _tabletUIScale, gu.LerpSinI(_FadeAdv) );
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
	/// <summary>
	/// Draws only on Repaint and Layout events, and not when the window is hidden, its parent is
	/// hidden or it is fully transparent.
	/// </summary>
	public void GUIDraw(){
		if(!_Show || _ParentHide || _CurColor.a <= 0f)
			return;
		if(Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
			return;

		DrawWinGUI();
	}
	/// <summary>
	/// The description and third message are centred horizontally by subtracting half their width
	/// (width&gt;&gt;1). The name and difficulty icon use the centred draw call.
	/// </summary>
	public void DrawItem(bool Draw){
		if(!Draw)
			return;

		gu.DrawTextureC				(this, _msgRT1[0]._rt, _msgX11, _msgY11, 1f, _CurColor, true, _UsingViewport);
		gu.DrawTexture				(this, _msgRT1[1]._rt, _msgX12-(_msgRT1[1]._rt.width>>1), _msgY12, 1f, _CurColor, true, _UsingViewport);
		gu.DrawTextureC				(this, _texDiff[_difficulty1], _diffX1, _diffY1, _CurColor, true, _UsingViewport);
		gu.DrawTexture				(this, _msgRT1[2]._rt, _msgX13-(_msgRT1[2]._rt.width>>1), _msgY13, 1f, _CurColor, true, _UsingViewport);

		// The second zone mirrors the first; otherwise the requirement icon is drawn at 1.5 scale.
		if(_protoZone2 != null){
			gu.DrawTextureC			(this, _msgRT2[0]._rt, _msgX21, _msgY21, 1f, _CurColor, true, _UsingViewport);
			gu.DrawTexture			(this, _msgRT2[1]._rt, _msgX22-(_msgRT2[1]._rt.width>>1), _msgY22, 1f, _CurColor, true, _UsingViewport);
			gu.DrawTextureC			(this, _texDiff[_difficulty2], _diffX2, _diffY2, _CurColor, true, _UsingViewport);
			gu.DrawTexture			(this, _msgRT2[2]._rt, _msgX23-(_msgRT2[2]._rt.width>>1), _msgY23, 1f, _CurColor, true, _UsingViewport);
		}
		else if(_texRes != null ){
			gu.DrawTextureC			(this, _texRes, _iconX, _iconY, 1.5f, _CurColor, true, _UsingViewport);
		}
	}
	private void DrawSt(bool Draw){
		if(!Draw)
			return;
		
		// The background is drawn at screen centre before the matrix is set, so the fade scaling
		// does not apply to it.
		gu.DrawTextureC(_bg, UIElement._screenCX, UIElement._screenCY, _CurUIScale*_tabletUIScale, _CurColor, true, _UsingViewport);
		
		// Later draws of this window use the fade matrix until DrawEd resets it.
		GUI.matrix = _winTransform;
	}
	private void DrawEd(bool Draw){
		if(!Draw)
			return;
		
		GUI.matrix = Matrix4x4.identity;
	}
}
