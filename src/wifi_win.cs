using System;
using UnityEngine;

/// <summary>
/// Notice of the first download (scene_firstDownload) when the device is not on Wi-Fi: the
/// download is large, go on over the mobile network or quit. Its buttons are wifi_btn_continue,
/// which closes it (the download starts once it is closed), and wifi_btn_quit, which makes the
/// quit window _game_quit. It grows in from its centre as it fades in and shrinks as it fades out,
/// as the retry window does, and the back key closes it.
/// </summary>
public class wifi_win : WinBaseGUI
{
	// quit window made by the quit button
	public game_quit		_game_quit;

	// title text, from the window's top left
	public float			_titleX;
	public float			_titleY;
	public int				_titleFontSize = 24;

	[NonSerialized]
	public Matrix4x4		_winTransform = Matrix4x4.identity;

	Vector3					_v;
	bool					_wasCreated = false;
	TextEffectEleRT			_msgRTtitle = null;

	public void Destroy()
	{
		if (_msgRTtitle != null) _msgRTtitle.Destroy();
		_msgRTtitle = null;
	}

	public override bool Close(bool sort)
	{
		Destroy();
		return base.Close(sort);
	}

	void Start()
	{
		if (SetCurUIScale())
		{
			_titleX = GetUIScale(_titleX);
			_titleY = GetUIScale(_titleY);
		}

		Init_WinBaseGUI(true, true);

		SetDrawStFunc(DrawSt);
		SetWinDrawFunc(DrawEd);
		SetDrawFunc(DrawItem);

		// tablet size
		_PosSize.width *= UIElement._UIscale;
		_PosSize.height *= UIElement._UIscale;

		BtnBase.UnlockButton();
	}

	public void LateUpdate()
	{
		// The back key closes it, as continue does.
		if (Input.GetKeyDown(KeyCode.Escape) && _IsStClose == false) CloseWin();

		if (uim._resetDependentDevice)
		{
			_wasCreated = false;
			Destroy();
		}

		// The language pack is not loaded yet at the first download, so the text is built in.
		if (_wasCreated == false)
		{
			_wasCreated = true;

			_msgRTtitle = new TextEffectEleRT();
			_msgRTtitle._fontShadow = fontShadow.ShadowBottom;
			_msgRTtitle._fontSize = _titleFontSize;

			// Korean set
			if ((SaveData._isOk && SaveData._language == 1) || (!SaveData._isOk && Application.systemLanguage == SystemLanguage.Korean))
				_msgRTtitle._text = "Wi-Fi에 연결되어 있지 않습니다.\n데이터를 다운로드 하시겠습니까?\n(데이터 요금이 부과될 수 있습니다)";
			else
				_msgRTtitle._text = "You are not connected to Wi-Fi.\nDo you want to download the data?\n(Data charges may apply)";

			makeTextEffect.Make(gameObject, _msgRTtitle);
		}

		if (_deferredDrawCount > 0) return;

		// Grows from the tablet scale to full size while fading in, and back while fading out,
		// around the window centre.
		if (_FadeCross == FadeType.Alpha || _FadeCross == FadeType.IAlpha)
		{
			gu._tmpV3.x = _CurPS.x + _CurPS.width * 0.5f;
			gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
			gu._tmpV3.z = 1f;

			if (_FadeCross == FadeType.Alpha)
				_v = gu._v3one * Mathf.Lerp(_tabletUIScale, 1f, gu.LerpSin(_FadeAdv));
			else
				_v = gu._v3one * Mathf.Lerp(1f, _tabletUIScale, gu.LerpSinI(_FadeAdv));
			_v.z = 1f;
			_winTransform.SetTRS(gu._tmpV3, gu._qIdentity, _v);

			_CurPS.x = -_CurPS.width * 0.5f;
			_CurPS.y = -_CurPS.height * 0.5f;
			if (_child != null && _child.Length > 1)
			{
				foreach (BtnBase child in _child)
				{
					if (child == this) continue;
					child._CurPS.x -= gu._tmpV3.x;
					child._CurPS.y -= gu._tmpV3.y;
				}
			}
		}
		else _winTransform = Matrix4x4.identity;
	}

	public void DrawItem(bool Draw)
	{
		if (Draw == false) return;

		if (_msgRTtitle != null && _msgRTtitle._rt != null)
			gu.DrawTextureC(_msgRTtitle._rt, _CurPS.x + _titleX, _CurPS.y + _titleY, 1f, _CurColor, true, _UsingViewport);
	}

	void DrawSt(bool Draw)
	{
		if (Draw == false) return;
		GUI.matrix = _winTransform;
	}

	void DrawEd(bool Draw)
	{
		if (Draw == false) return;
		GUI.matrix = Matrix4x4.identity;
	}
}
