/*
 * Shows bone-animated text popups whose alpha follows an AnimationCurve over a time that runs from
 * 0 to 1. popupMessage plays once and destroys itself, or loops until SetDestroy is called;
 * popupMessage1 runs until DisApp switches to clip 1 and a second fade curve, then destroys
 * itself. Both share one flow: Init resolves the text, converts marker coordinates, scales by
 * UIElement._UIscale and registers GUIDraw; LateUpdate advances _advTime, rebuilds shadowed text
 * into a render texture through makeTextEffect and sets alpha; GUIDraw draws the text at the
 * "bone" transform. SetDestroy undoes the registration made in Init.
 */
using System;
using UnityEngine;
using SmoothMoves;

/// <summary>
/// With _loop set, the popup restarts its time at 0 instead of destroying itself.
/// </summary>
public	class popupMessage: MonoBehaviour {
	public 	AnimationCurve	_curveAlpha;
	public	Color			_color;
	public	Color			_textShadowColor;

	public	bool			_loop;
	public	int				_boneAlpha;	// -1:ループの初回のみ　0:変化させない
	public	float			_speed;

	public	fontType		_fontType;
	public	FontStyle		_fontStyle;
	public	fontShadow		_fontShadow;
	public	int				_fontSize;
	public	float			_fx;
	public	float			_fy;
	public	UILayer			_layer;

	[NonSerialized] public	BoneAnimation	_bg;
	[NonSerialized] public	Transform		_bgBone;
	private	GUIDrawType		_GUIDraw;
	private float			_advTime;
	private	int				_loopInc;
	private	Vector3			_pos;
	private	Rect			_rect;
	private	string			_msgID;
	private	string			_message;
	
	/// <summary>
	/// Init recomputes these only when _UIscale differs from 1; otherwise they keep the values
	/// already set on the component.
	/// </summary>
	public	int				_curFontSize;
	public	float			_curFx;
	public	float			_curFy;

	private	bool			_wasCreated;
	public	TextEffectEleRT	_msgRT;
	private	bool	_activeBG	= true;

	public	void		Destroy	()	{
		_msgRT.Destroy();
	}

//	========================================================================
	public	void		Edit_Reset	()	{
		// Resets the alpha curve to a straight ramp from 0 at time 0 to 1 at time 1.
		_curveAlpha			= AnimationCurve.Linear( 0, 0, 1, 1 );
		
	}

	public	void		Edit_Align	()	{
		
		var	keyframes	= new Keyframe[ _curveAlpha.keys.Length ];
		for ( int i = 0, iMax = keyframes.Length; i < iMax; i++ )	{
			keyframes[ i ]		= _curveAlpha.keys[ i ];
			// Snaps each non-negative key to the nearest 0.05: 0.37 * 20 + 0.5 = 7.9, truncated to
			// 7, gives 0.35.
			keyframes[ i ].time	= ( ( int )( keyframes[ i ].time * 20.0f + 0.5f ) ) * 0.05f;
			keyframes[ i ].value= ( ( int )( keyframes[ i ].value * 20.0f + 0.5f ) ) * 0.05f;
		}
		// AnimationCurve.keys returns copies, so the edited array is put back as a new curve.
		_curveAlpha	= new AnimationCurve( keyframes );
	}

	public	void	Init	( float	x, float	y, string msgID, float	scale = 1.0f, bool	clearColor = false )	{
		_msgID	= msgID;
		if ( _msgID != null )	{
			// With a shadow style, the ID itself is used as the text; only the plain path looks it
			// up through LanguageManager.
			if ( _fontShadow == fontShadow.None ) {
				_message	= LanguageManager.GetText( _msgID );
			} else {
				_message	= _msgID;
			}
		} else {
			_message = null;
		}

		_bg			= GetComponent<BoneAnimation>();
		// GUIDraw follows this bone's position, rotation and scale each frame.
		_bgBone		= _bg.GetBoneTransform( "bone" );
		foreach ( var _anim in _bg )	{
			_anim.speed	= _speed;
		}
		// The material starts as gu._colorWhiteA0; LateUpdate overwrites it whenever _boneAlpha is
		// not 0.
		if ( clearColor )	{
			renderer.material.color	= gu._colorWhiteA0;
		}
		
		if ( x == 10000.0f )	x	= 0.5f * UIElement._screenW;
		if ( y == 10000.0f )	y	= 0.5f * UIElement._screenH;
		if ( x == 20000.0f )	x	= UIElement._screenW;
		if ( y == 20000.0f )	y	= UIElement._screenH;
		if ( x > 30000.0f )		x	= UIElement._screenW * ( ( x - 30000.0f ) * UIElement._screenBasisIW );
		if ( y > 30000.0f )		y	= UIElement._screenH * ( ( y - 30000.0f ) * UIElement._screenBasisIH );
		
		// Example: _UIscale 1.5 and _fontSize 15 give (int)(22.5 + 0.5) = 23; the offsets are
		// rounded to whole pixels.
		if ( UIElement._UIscale != 1.0f )	{
			_curFontSize		= ( int )( UIElement._UIscale * _fontSize + 0.5f );
			_curFx				= Mathf.Round( UIElement._UIscale * _fx );
			_curFy				= Mathf.Round( UIElement._UIscale * _fy );
			scale				*= UIElement._UIscale;
		}

		transform.localScale	= gu._v3one * scale;
		_pos.x	= x;
		_pos.y	= -y;
		_pos.z	= 0.01f * gu.GetLayer( _layer );
		transform.position	= _pos;

		_rect				= gu._rectZero;
		// Moves the text rect up by half the font size, e.g. 23 >> 1 = 11 gives y = -11.
		_rect.y				= -( _curFontSize >> 1 );
		
		
		if ( _message != null )	{
			// A null message skips registration, so GUIDraw is never called and SetDestroy skips
			// the matching removal.
			uim._this.SetGUILayer( gameObject, _layer, ref _GUIDraw, new GUIDrawType.GUIDraw( GUIDraw ), ( ObjLayer )gameObject.layer );
		}
	}
	
	public	void		SetDestroy	()	{
		if ( _message != null )	{
			uim._this.RemoveGUILayer( _GUIDraw );

			chat_win._setGUIDraw--;
			Destroy();
		}

		DestroyImmediate( gameObject );
	}
	
	private	void		LateUpdate	()	{
		// When uim._resetDependentDevice is set, the text is resolved again, and shadowed text
		// then has its render texture released and rebuilt below in the same frame.
		if ( _message != null && uim._resetDependentDevice )	{
			if ( _fontShadow == fontShadow.None ) {
				_message	= LanguageManager.GetText( _msgID );
			} else {
				_message	= _msgID;
			}
		}
		if ( _message != null && _fontShadow != fontShadow.None )	{
			if ( uim._resetDependentDevice )	{
				_wasCreated		= false;
				Destroy();
			}
    		if ( !_wasCreated )	{
				_wasCreated		= true;

				// makeTextEffect.Make renders these settings into _msgRT, and GUIDraw draws its
				// _rt once that exists.
				_msgRT._text		= _message;
				_msgRT._bgColor		= _textShadowColor;
				_msgRT._fontType	= _fontType;
				_msgRT._fontStyle	= _fontStyle;
				_msgRT._fontShadow	= _fontShadow;
				_msgRT._fontSize	= _fontSize;

				makeTextEffect.Make( gameObject, _msgRT );
			}
		}
		// E.g. _speed 0.5 needs an accumulated gu._uiDeltaTime2 of 2 before _advTime passes 1.
		_advTime	+= gu._uiDeltaTime2 * _speed;
		if ( _advTime > 1.0f )	{
			if ( !_loop )	{
				SetDestroy	();
				return;
			}
			
			// _loopInc counts completed cycles, so it is 1 on the frame of the first restart.
			_advTime	= 0.0f;
			_loopInc ++;
		}
    	
		// アニメーションの更新
    	if ( !_loop )	{
			// Only non-looping popups have their clip time set by hand; in loop mode the bone
			// clips keep their own timing.
			foreach ( var _anim in _bg )	{
    			_anim.time	= _advTime;
    		}
		}

		_color.a		= _curveAlpha.Evaluate( _advTime );
		
		if ( _boneAlpha != 0 )	{
			// Trace with -1: after the first cycle, _advTime is 0 and _loopInc is 1, so that frame
			// sets gu._colorWhite and switches _boneAlpha to 0, which ends all later material
			// updates.
			if ( _boneAlpha == -1 && _advTime == 0.0f && _loopInc == 1 )	{
				_boneAlpha	= 0;
				renderer.material.color	= gu._colorWhite;
			} else {
				renderer.material.color	= _color;
			}
		}
	}

	public	void	GUIDraw	()	{
		// Only the repaint event draws; layout events also return before drawing.
		if ( Event.current.type != EventType.repaint && Event.current.type != EventType.layout )	{
			return;
		}
		
		var draw	= false;
		if ( Event.current.type == EventType.repaint )	draw	= true;
		
		if ( !draw )	{
			return;
		}

		// Any alpha that rounds to zero in 8 bits is not drawn.
		if ( _color.a < 0.003921569/* = 1/255f */ )	{
			return;
		}
		
		//カメラの準備がされてない段階で_bg.Drawを呼ぶと、
		//NullReferenceExceptionがでてしまうので、そこで呼ばないようにする。
		if (uim._this != null && uim._this.GetCamera() != null && !uim._this.GetCamera().IsOn()) {
			if( _activeBG )	{
				_activeBG	= false;
				_bg.gameObject.SetActive(false);
			}
			
			// While the camera is off, time also advances here, in addition to the LateUpdate
			// step.
			_advTime	+= gu._uiDeltaTime2 * _speed;
			
			return;
		}
		if( !_activeBG )	{
			_activeBG	= true;
			_bg.gameObject.SetActive(true);
		}
		
		if ( draw && gameObject.layer == Def.LAYER_GUI )	uim._this.GUICamera_DrawOnGUI( draw );
		
		// The bone's y is negated back into GUI coordinates, matching the -y used to place the
		// object in Init.
		_pos.x	= _bgBone.position.x + _curFx;
		_pos.y	= -_bgBone.position.y + _curFy;
		_pos.z	= 0.01f * gu.GetLayer( _layer );
		GUI.matrix	= Matrix4x4.TRS( _pos, _bgBone.localRotation, _bgBone.localScale );
		// The render texture is used only after makeTextEffect has run and produced _rt; otherwise
		// plain text is drawn at _curFontSize.
		if ( _fontShadow != fontShadow.None && _wasCreated && _msgRT._rt != null ) {
			gu.DrawTextureC( _msgRT._rt, 0, 0, 1.0f, _color );
		} else {
			gu.DrawText( _message, _rect, gu._defFontEAx, gu._defFontEAy, _curFontSize, TextAnchor.MiddleCenter, _color, _fontType, _fontStyle );
		}
		// Restoring the identity matrix keeps later OnGUI drawing from inheriting this popup's
		// transform.
		GUI.matrix	= Matrix4x4.identity;

	}

}//public	class	popupMessage: MonoBehaviour


//	複数の場合
public	class popupMessage1: MonoBehaviour {
	/// <summary>
	/// _curveAlpha1 drives alpha before DisApp and _curveAlpha2 after it.
	/// </summary>
	public 	AnimationCurve	_curveAlpha1;
	public 	AnimationCurve	_curveAlpha2;
	public	Color			_color;
	public	Color			_textShadowColor;
	public	float			_speed;

	public	fontType		_fontType;
	public	FontStyle		_fontStyle;
	public	fontShadow		_fontShadow;
	public	int				_fontSize;
	public	float			_fx;
	public	float			_fy;
	public	UILayer			_layer;

	[NonSerialized] public	BoneAnimation	_bg;
	[NonSerialized] public	Transform		_bgBone;	// x座標変更可能になるから、[NonSerializedつける　
	private	GUIDrawType		_GUIDraw;
	private float			_advTime;
	private	Vector3			_pos;
	private	Rect			_rect;
	/// <summary>
	/// Set only by DisApp; it starts the closing phase that ends in SetDestroy.
	/// </summary>
	private	bool			_disApp;
	private	string			_msgID;
	private	string			_message;
	
	public	int				_curFontSize;
	public	float			_curFx;
	public	float			_curFy;

	private	bool			_wasCreated;
	public	TextEffectEleRT	_msgRT;
	private	bool	_activeBG	= true;

	public	void		Destroy	()	{
		_msgRT.Destroy();
	}


//	========================================================================
	public	bool		IsDisApp	()	{
		return _disApp;
	}

	/// <summary>
	/// Restarts at animation clip 1 with time 0, so LateUpdate destroys the popup once _advTime
	/// passes 1 again.
	/// </summary>
	public	void		DisApp	()	{
		_bg.Stop();
		_bg.Play( 1 );
		_advTime	= 0.0f;
		_disApp		= true;
	}

	public	void	Init	( float	x, float	y, string msgID, float	scale = 1.0f )	{
		_msgID		= msgID;
		if ( _msgID != null )	{
			if ( _fontShadow == fontShadow.None ) {
				_message	= LanguageManager.GetText( _msgID );
			} else {
				_message	= _msgID;
			}
		} else {
			_message = null;
		}

		_bg			= GetComponent<BoneAnimation>();
		_bgBone		= _bg.GetBoneTransform( "bone" );
		foreach ( var _anim in _bg )	{
			_anim.speed	= _speed;
		}
		if ( x == 10000.0f )	x	= 0.5f * UIElement._screenW;
		if ( y == 10000.0f )	y	= 0.5f * UIElement._screenH;
		if ( x == 20000.0f )	x	= UIElement._screenW;
		if ( y == 20000.0f )	y	= UIElement._screenH;
		if ( x > 30000.0f )		x	= UIElement._screenW * ( ( x - 30000.0f ) * UIElement._screenBasisIW );
		if ( y > 30000.0f )		y	= UIElement._screenH * ( ( y - 30000.0f ) * UIElement._screenBasisIH );
		
		if ( UIElement._UIscale != 1.0f )	{
			_curFontSize		= ( int )( UIElement._UIscale * _fontSize + 0.5f );
			_curFx				= Mathf.Round( UIElement._UIscale * _fx );
			_curFy				= Mathf.Round( UIElement._UIscale * _fy );
			scale				*= UIElement._UIscale;
		}

		transform.localScale	= gu._v3one * scale;
		_pos.x	= x;
		_pos.y	= -y;
		_pos.z	= 0.01f * gu.GetLayer( _layer );
		transform.position	= _pos;
		
		_rect				= gu._rectZero;
		_rect.y				= -( _curFontSize >> 1 );
		
		if ( _message != null )	{
			uim._this.SetGUILayer( gameObject, _layer, ref _GUIDraw, new GUIDrawType.GUIDraw( GUIDraw ), ( ObjLayer )gameObject.layer );
		}
	}
	
	public	void		SetDestroy	()	{
		if ( _message != null )	{
			uim._this.RemoveGUILayer( _GUIDraw );

			chat_win._setGUIDraw--;
			Destroy();
		}
		DestroyImmediate( gameObject );
	}
	
	private	void		LateUpdate	()	{
		if ( _message != null && uim._resetDependentDevice )	{
			if ( _fontShadow == fontShadow.None ) {
				_message	= LanguageManager.GetText( _msgID );
			} else {
				_message	= _msgID;
			}
		}
		if ( _message != null && _fontShadow != fontShadow.None )	{
			if ( uim._resetDependentDevice )	{
				_wasCreated		= false;
				Destroy();
			}
    		if ( !_wasCreated )	{
				_wasCreated		= true;

				_msgRT._text		= _message;
				_msgRT._bgColor		= _textShadowColor;
				_msgRT._fontType	= _fontType;
				_msgRT._fontStyle	= _fontStyle;
				_msgRT._fontShadow	= _fontShadow;
				_msgRT._fontSize	= _fontSize;
				makeTextEffect.Make( gameObject, _msgRT );
			}
		}
		_advTime	+= gu._uiDeltaTime2 * _speed;
		// Before DisApp, _advTime is never reset, so the clip times and _curveAlpha1 are evaluated
		// at values that keep growing past 1.
		if ( _disApp && _advTime > 1.0f )	{
			SetDestroy	();
			return;
		}
    	
		// アニメーションの更新
		foreach ( var _anim in _bg )	{
   			_anim.time	= _advTime;
   		}

		_color.a	= !_disApp ? _curveAlpha1.Evaluate( _advTime ) : _curveAlpha2.Evaluate( _advTime );
		// The material colour follows the curve alpha on every frame, with no _boneAlpha switch.
		renderer.material.color	= _color;
	}

	public	void	GUIDraw	()	{
		if ( Event.current.type != EventType.repaint && Event.current.type != EventType.layout )	{
			return;
		}
		
		var draw	= false;
		if ( Event.current.type == EventType.repaint )	draw	= true;
		
		if ( !draw )	{
			return;
		}

		if ( _color.a < 0.003921569/* = 1/255f */ )	{
			return;
		}
		
		//カメラの準備がされてない段階で_bg.Drawを呼ぶと、
		//NullReferenceExceptionがでてしまうので、そこで呼ばないようにする。
		if (uim._this != null && uim._this.GetCamera() != null && !uim._this.GetCamera().IsOn()) {
			if( _activeBG )	{
				_activeBG	= false;
				_bg.gameObject.SetActive(false);
			}
			
			_advTime	+= gu._uiDeltaTime2 * _speed;
			
			return;
		}
		if( !_activeBG )	{
			_activeBG	= true;
			_bg.gameObject.SetActive(true);
		}

		if ( draw && gameObject.layer == Def.LAYER_GUI )	uim._this.GUICamera_DrawOnGUI( draw );
		
		_pos.x	= _bgBone.position.x + _curFx;
		_pos.y	= -_bgBone.position.y + _curFy;
		_pos.z	= 0.01f * gu.GetLayer(  _layer );
		GUI.matrix	= Matrix4x4.TRS( _pos, _bgBone.localRotation, _bgBone.localScale );
		if ( _fontShadow != fontShadow.None && _wasCreated && _msgRT._rt != null ) {
			gu.DrawTextureC( _msgRT._rt, gu._defFontEAx, gu._defFontEAy, 1.0f, _color );
		} else {
			gu.DrawText( _message, _rect, gu._defFontEAx, gu._defFontEAy, _curFontSize, TextAnchor.MiddleCenter, _color, _fontType, _fontStyle );
		}
		GUI.matrix	= Matrix4x4.identity;

	}
}//public	class	popupMessage1: MonoBehaviour
