/*
 * Defines serializable guide data and the window that shows one guide message. guideElement
 * describes a timed guide step with button lock lists, event flags, focus animations and its
 * messages. guideMessage holds the text, timing, an optional image and whether to wait for a key.
 * guide_message builds a text texture, with the local player's name substituted, in LateUpdate. It
 * closes after the key press or after the duration, then either advances or ends the owning guide
 * window. DrawSt sets a scale transform at the window center and moves _CurPS into local
 * coordinates, which DrawItem restores after drawing.
 */
using UnityEngine;
using System;

//-------------------------------------
// guideMessage
[System.Serializable]
public class guideMessage
{
	public int					_idx;
	public float				_time;		// 発生飛行距離
	public float				_duration		= 0;	// ガイドを表示する時間（この時間が0の場合、メッセージがかき終わったら即終了するが、0以上の場合は指定時間終了する。_keyPressが優先）
	public float				_x;
	public float				_y;

	public string				_message;	// メッセージ	
	public bool					_iosEX;
	public Texture				_image;		// イメージ画像
	public float				_imageX;
	public float				_imageY;
	public float				_imageScale;
	public float				_imageTime;

	public bool					_keyPress;	// キー待ちをするか
	public bool					_showFocus;	// フォーカス表示するか
	public bool					_transp		= true;
	public bool					_next;		// 次のguideにいくかどうか


	/// <summary>
	/// Runtime-only flag; Unity does not save it with the configured message.
	/// </summary>
	[NonSerialized]
	public bool					_show;
}

//-------------------------------------
// 移動する点滅するボタンの情報
[System.Serializable]
public class guideFocusAni
{
	public bool					_enable;
	public float				_loopInterval;
	public AnimationCurve		_curveTime;			// 0〜1.0：経過時間を0.0〜1.0で設定

	public AnimationCurve		_curveAlpha;		// 0.0〜1.0：点滅のアルファ値

	public AnimationCurve		_curveScale;		// 0.5〜3.0：拡大率を設定：1が等倍

	public float				_focusAniSpeed;

	public bool					_absXY;
	public float				_focusX1,				_focusY1;
	public float				_focusX2,				_focusY2;

	// 状態変数
	[NonSerialized]
	public float				_advTime;
}

//-------------------------------------
[System.Serializable]
public class guideElement
{
	public string				_name;
	public float				_time;			// 発生時間

	public BtnBase				_btnName;
	public string				_btnName1;			// btnNameが設定されてなかったら，btnName1でメニュー名を取得する．２はbtnを取得するためのオブジェクト
	public string				_btnName2;			// btnNameが設定されてなかったら，btnName1でメニュー名を取得する．２はbtnを取得するためのオブジェクト

	public bool					_transp		= true;
	public bool					_pause;

	public float				_scale;

	public float				_waitCompleteTime = 0.5f;
	public bool					_presseRelease;
	public bool					_enableDash	= true;

	public float				_timeFocus;

	public BtnBase				_focusBase;
	public string				_focusBase2;

	[NonSerialized]
	public bool					_showFocus;


	public float				_focusX;
	public float				_focusY;

	public BtnBase[]			_lockBtnName;		// そのボタン以外は押せなくする
	public string[]				_lockBtnName2;		// そのボタン以外は押せなくする

	public BtnBase[]			_unlockBtnName;		// そのボタン以外は押せるようにする（ロックボタンも指定する場合に使う）
	public string[]				_unlockBtnName2;		// そのボタン以外は押せるようにする（ロックボタンも指定する場合に使う）

	public guideFocusAni[]		_focusAni;			// ボタン位置に指が行く動作を入れる場合


	/// <summary>
	/// These NonSerialized fields are runtime state and are not stored with the configured guide
	/// data.
	/// </summary>
	[NonSerialized]
	public bool					_waitComplete;

	[NonSerialized]
	public bool					_checkDash;
	[NonSerialized]
	public int					_checkCounter;
	[NonSerialized]
	public int					_checkZoom;
	[NonSerialized]
	public float				_checkWaitTime;

	[NonSerialized]
	public bool					_setComplete;

	[NonSerialized]
	public float				_pressAdvTime;

	public eventFlag			_chkEvtFlag;		// 必要なイベントフラグ
	public eventFlag			_chkEndEvtFlag;		// このエレメントを終了するイベントフラグ
	public eventFlag			_setEvtFlag;		// 必要なイベントフラグ


	public guideMessage[]		_message;

	public string				_completeMessage;	// タイトルなどボタン名称とは別にコンプリートメッセージを設定したい場合に使用。空にするとボタン名称を表示する。	
	public string				_timeOutMessage;	// タイトルなどボタン名称とは別にタイムアウトメッセージを設定したい場合に使用。空にするとボタン名称を表示する。	

	public int					_sendTutorialStep;
}

//-------------------------------------
public class guide_message : WinBaseGUI
{
	/// <summary>
	/// _cenY places the full-width background bar drawn in DrawSt relative to the window's top
	/// edge.
	/// </summary>
	public float				_cenX;
	public float				_cenY;

	/// <summary>
	/// _cx and _cy are subtracted from the window position in Start and added back in DrawItem, so
	/// they move the window rectangle while the text stays where _message._x and _y put it.
	/// </summary>
	public float				_cx;
	public float				_cy;

	public float				_iconX;
	public float				_iconY1;
	public float				_iconY2;
	/// <summary>
	/// Sampled over a repeating 0..1 phase in DrawItem to bob the key-wait icon.
	/// </summary>
	public AnimationCurve		_curveY;

	//-------------------------------------
	[NonSerialized]
	public guideMessage			_message;

	/// <summary>
	/// Seconds counted in LateUpdate; compared against _duration for closing and against _imageTime
	/// for showing the image.
	/// </summary>
	float						_advTime;
	float						_aniAdvTime;

	/// <summary>
	/// Hold _CurPS.x and _CurPS.y while DrawSt replaces them with local coordinates; DrawItem
	/// writes them back.
	/// </summary>
	float						_saveCurX;
	float						_saveCurY;

	//----
	texResolution				_bg;
	texResolution				_icon1;
	texResolution				_icon2;


	//----
	bool						_wasCreated	= false;
	TextEffectEleRT				_msg;


	//-------------------------------------
	public void Destroy()
	{
		if( _msg != null )
			_msg.Destroy();

		// Cleared so that DrawItem skips the text until LateUpdate makes a new one.
		_msg		= null;
	}

	//-------------------------------------
	public override bool Close( bool sort )
	{
		Destroy();

		return base.Close( sort );
	}

	//-------------------------------------
	public override bool IsInside( HitType type, float x, float y, bool ign )
	{
		// 2010/06/16
		gu.ps_				= _CurPS;
		// The hit area grows by 200 scaled units on each side: at scale 1, a 300x100 rect becomes
		// 700x500, starting 200 left and 200 up. The real rect is kept in gu.ps_ and restored
		// after the base test.
		float	addMarginPS	= 200 * _CurUIScale;
		_CurPS.x			-= addMarginPS;
		_CurPS.y			-= addMarginPS;
		addMarginPS			*= 2;
		_CurPS.width		+= addMarginPS;
		_CurPS.height		+= addMarginPS;
		bool ret = base.IsInside( type, x, y, ign );
		_CurPS				= gu.ps_;

		return ret;
	}

	//-------------------------------------
	void Start()
	{
		if( scene_lobby._this == null )
			_Layer				= UILayer.Layer08;

		// A key-wait message takes input and focus so that its press can be seen in LateUpdate.
		if( _message._keyPress ){
			_Transp				= false;
			_noFocus			= false;
		}

		//================
		Init_WinBaseGUI( true, false );
		// DrawItem depends on DrawSt having saved _CurPS and set GUI.matrix earlier in the same
		// frame.
		SetDrawStFunc( new BtnBase.DrawStFunc( DrawSt ) );
		SetDrawFunc( new BtnBase.DrawFunc( DrawItem ) );

		//----
		SetCurUIScale();

		//
		_PosSize.x				= UIElement._screenCX + GetUIScale( _message._x );
		// Screen center plus the message's offset in scaled units.
		_PosSize.y				= UIElement._screenCY + GetUIScale( _message._y );

		//
		_iconX					= GetUIScale( _iconX );
		_iconY1					= GetUIScale( _iconY1 );
		_iconY2					= GetUIScale( _iconY2 );

		_cenX					= GetUIScale( _cenX );
		_cenY					= GetUIScale( _cenY );

		_cx						= GetUIScale( _cx );
		_cy						= GetUIScale( _cy );

		//
		_bg						= TextureResolutionManager.GetTexRes( texResType.win_s13_bg );
		_icon1					= TextureResolutionManager.GetTexRes( texResType.btn_s20_01 );
		_icon2					= TextureResolutionManager.GetTexRes( texResType.btn_s20_02 );

		//----
		if( _message._message.Length == 0 ){
			// An empty message string removes the window's background textures.
			_Texture1			= _Texture2 = _Texture3 = _Texture4 = null;
		}





		//================
		SetLayer( GetCurLayer() - 10 );			// 2010/07/06


		//================
		_PosSize.x				-= _cx;
		_PosSize.y				-= _cy;


		//----
		UIManagerGame._this.AudioPlay( _message._keyPress ? UI_Sound.Message1 : UI_Sound.Message2 );

		//----
		BtnBase.UnlockButton();
	}

	//-------------------------------------
	public override void CloseWin()
	{
		_CloseWin();
	}


	//-------------------------------------
	public void LateUpdate()
	{
		//================
		if( uim._resetDependentDevice ){
			// After a device reset, the text texture is discarded and rebuilt below in the same
			// frame.
			_wasCreated			= false;
			Destroy();
		}

		if( !_wasCreated ){
			_wasCreated			= true;

			//
			_msg				= new TextEffectEleRT();
			_msg._fontShadow	= fontShadow.ShadowBottom;

			// _message._message is tried as a language key; if there is no entry, the string is
			// shown as written. A found entry also sets the font size.
			languageData langData = LanguageManager.GetData( _message._message, true );
			string msg	=	( langData != null ? langData._data : _message._message );
			// languageData._charname marks where the local player's name goes; "noname" is used
			// when there is no local player.
			msg	=	msg.Replace(languageData._charname, netPeer._localPlayer != null ? netPeer._localPlayer.GetName() : "noname");	// 表示するメッセージに名前を代入してメッセージを作成

			_msg._text			= msg;

			if( langData != null ){
				_msg._fontSize	= langData._fontSize;
			}

			makeTextEffect.Make( ( GameObject )this.gameObject, _msg );

		}

		//================
		if( _deferredDrawCount > 0 ) return;

		// Time counts only while drawing is not deferred.
		_advTime	+= gu._uiDeltaTime;


		//----
		if( !_IsStClose ){
			// 
			if( ( ( _message._keyPress && _BtnStat == BtnStat.BtnStat_P1 )
			||  ( _advTime > _message._duration && ( !_message._keyPress || _message._duration > 0 ) ) )
			&&  BtnBase._exclusiveButton == this
			){

				// Close test: a key press on a key-wait message, or the duration having passed
				// when no key is awaited or the duration is positive. With _keyPress true and
				// _duration 0 it never times out; with _duration 3 it ends after 3 s in both
				// modes. When this window holds the exclusive button, only the guide window is
				// advanced and closed, or ended.
				if( UIManagerGame._this._winGuide != null ){
					if( _message._next ){
						UIManagerGame._this._winGuide._parent.Next();
						UIManagerGame._this._winGuide.CloseWin();
					} else
						UIManagerGame._this._winGuide.EndCloseWin();
				}
			} else 
			if( ( _message._keyPress && _BtnStat == BtnStat.BtnStat_P1 )
			||  ( _advTime > _message._duration && ( !_message._keyPress || _message._duration > 0 ) )
			){
				// Otherwise the guide window advances, or ends if it is not transparent, and this
				// message closes itself.
				if( UIManagerGame._this._winGuide != null ){
					if( _message._next )
						UIManagerGame._this._winGuide.Next();
					else if( !UIManagerGame._this._winGuide._Transp )
						UIManagerGame._this._winGuide.EndCloseWin();
				}

				CloseWin();
			}
		}
	}

	//-------------------------------------
	public void DrawItem( bool Draw )
	{
		if( !Draw ) return;
		if( SceneBase._base == null ) return;

		//================
		float x				= _CurPS.x + _cx + _CurPS.width  * 0.5f;
		// Under DrawSt's matrix _CurPS.x is minus half the width, so x reduces to _cx and y to _cy
		// relative to the window center.
		float y				= _CurPS.y + _cy + _CurPS.height * 0.5f;

		if( _msg != null ){
			gu.DrawTextureC( _msg._rt,			x, y,	1, _CurColor, true, _UsingViewport );
		}

		// The image appears only after _imageTime seconds; its offset and scale are multiplied by
		// the UI scale.
		if( _message._image != null && _advTime > _message._imageTime)
			gu.DrawTextureC( _message._image,	x + _message._imageX * _CurUIScale, y + _message._imageY * _CurUIScale,
				_message._imageScale * _CurUIScale, _CurColor, true, _UsingViewport );

		//
		if( _message._keyPress ){
			gu._tmpC		= gu._colorWhite;
			// The icon fades in starting at 0.5 s: at _advTime 1.0 its alpha is 0.5 times the
			// squared window alpha, and it is capped at 1 below.
			gu._tmpC.a		= _advTime - .5f;
			gu._tmpC.a		*= _CurColor.a * _CurColor.a;


			// Nothing is drawn below one 8-bit alpha step.
			if( gu._tmpC.a > (1f/255f) ){			// 2012/02/17

				float ani		= _curveY.Evaluate( _aniAdvTime );

				// 2010/11/20
				if( gu._tmpC.a > 1 ) gu._tmpC.a = 1;

				gu		.		DrawTextureC( this, _icon2, _iconX, _iconY2,
											  1 - ani *0.02f, gu._tmpC, true, _UsingViewport );

				// The phase runs 1.5 cycles per second and wraps to stay within 0..1.
				_aniAdvTime		+= gu._uiDeltaTime * 1.5f;
				if( _aniAdvTime > 1 ) _aniAdvTime -= 1;

				// _icon1 moves by the curve value in scaled units while _icon2 scales by 2% of it.
				float	iconY	= _iconY1 - ani * _CurUIScale;
				gu		.		DrawTextureC( this, _icon1, _iconX, iconY,
										  1,	gu._tmpC, true, _UsingViewport );
			}
		}

		//----
		GUI.matrix			= Matrix4x4.identity;

		// 2010/07/07
		_CurPS.x			= _saveCurX;
		// Restores the position DrawSt replaced with local coordinates.
		_CurPS.y			= _saveCurY;

	}

	//-------------------------------------
	void DrawSt( bool Draw )
	{
		if( !Draw ) return;

		//
		gu.DrawTexture( _bg._texture,
						0, _CurPS.y + _cenY - _bg._th * 0.5f,
						UIElement._screenW, _bg._th,
						_CurColor, true, _UsingViewport );

		//----
		float w				= _CurPS.width * 0.5f;
		float h				= _CurPS.height * 0.5f;

		gu._tmpV3.x			= _CurPS.x + w;
		gu._tmpV3.y			= _CurPS.y + h;
		gu._tmpV3.z			= 0;

		// The scale eases from 0.9 to 1 as _FadeAlpha rises, pivoting on the window center.
		GUI.matrix			= Matrix4x4.TRS( gu._tmpV3, gu._qIdentity,
											 gu._v3one * Mathf.Lerp( .9f, 1, gu.LerpSin( _FadeAlpha ) ) );

		// 2010/06/17
		_saveCurX			= _CurPS.x;
		_saveCurY			= _CurPS.y;

		_CurPS.x			= -w;
		// _CurPS now holds the top-left corner relative to the pivot; DrawItem must restore
		// _saveCurX and _saveCurY afterwards.
		_CurPS.y			= -h;
	}
}
