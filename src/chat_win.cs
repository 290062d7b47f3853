using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// In-game chat window, made by game_control with its chat button (btn_chat). Closed, it shows the
/// lines that arrive with show set for a few seconds over the HUD; opened by the chat button, it
/// shows the last lines of netPeer._listChat on its background with a text line under them, and
/// Enter sends the text through netPeer.SendChatMessage.
/// The scene draws it after its GUI list (SceneBase.GUIDrawSceneBase, through _GUIDraw), so it
/// lies over the other GUI windows; while popups are in that list (_setGUIDraw) it draws itself
/// in its own OnGUI at its own depth instead, under them.
/// </summary>
public class chat_win : WinBaseGUI
{
	public static chat_win		_this;
	public static int			_setGUIDraw;		// popup draws in the scene's GUI list (uim.SetGUILayer adds, each popup takes its own off)
	public static GUIDrawType	_GUIDraw;			// the chat's draw, run by the scene after its list
	public static int			_frameGUIDraw;		// 1: the scene draws the chat, 2: the chat draws itself

	public int			_fontSize	= 18;			// chat lines
	public int			_fontSize2	= 16;			// system lines
	public int			_lineNum	= 6;			// lines shown
	public float		_lineH		= 24;			// height of a line, in base screen pixels
	public float		_popTime	= 6;			// seconds a new line stays over the HUD while closed
	public int			_textMax	= 60;			// longest message typed
	public Texture		_texBG;						// background while open

	[NonSerialized]
	public bool			_open;						// opened by the chat button

	List<chatData>		_popLines	= new List<chatData>();
	List<float>			_popTimes	= new List<float>();
	string				_text		= gu._strEmpty;

	void Awake()
	{
		_this = this;

		if (SetCurUIScale())
		{
			_PosSize.x = GetUIScale(_PosSize.x);
			_PosSize.y = GetUIScale(_PosSize.y);
			_PosSize.width = GetUIScale(_PosSize.width);
			_PosSize.height = GetUIScale(_PosSize.height);
			_fontSize = GetUIScale(_fontSize);
			_fontSize2 = GetUIScale(_fontSize2);
			_lineH = GetUIScale(_lineH);
		}
	}

	void OnDestroy()
	{
		// A newer chat window keeps the statics.
		if (_this != this)
			return;
		_this = null;
		_GUIDraw._func = null;
		_frameGUIDraw = 0;
	}

	/// <summary>
	/// Hangs the window under the object that made it (game_control) and hands its draw to the
	/// scene.
	/// </summary>
	public void Init(GameObject parent)
	{
		if (parent != null)
			transform.parent = parent.transform;

		Init_WinBaseGUI(false, true);
		// The chat takes no touch of its own: taps go through it to the game.
		_Transp = true;
		SetDrawFunc(DrawItem);
		SetInputFunc(InputText);

		_GUIDraw._func = DrawChat;
		_GUIDraw._order = (int)_Layer;
		_GUIDraw._layer = (ObjLayer)gameObject.layer;
	}

	/// <summary>
	/// Hides or shows the whole window now; hiding also closes it and drops the lines shown over the
	/// HUD.
	/// </summary>
	public void Hide(bool hide)
	{
		_Show = !hide;
		if (hide)
		{
			_open = false;
			_popLines.Clear();
			_popTimes.Clear();
		}
	}

	/// <summary>
	/// Opens or closes the window (the chat button); imm skips the fade. Closing drops the text
	/// being typed.
	/// </summary>
	public void Open(bool open, bool imm)
	{
		_open = open;
		if (!open)
			_text = gu._strEmpty;

		if (open && !imm)
			SetFadeIn(_fadeSpeed);
	}

	/// <summary>
	/// A new line (netPeer.AddChat). Every line goes to the open window through netPeer._listChat;
	/// with show it also shows for _popTime seconds while the window is closed.
	/// </summary>
	public void AddItem(chatData data, bool show)
	{
		if (!show || data == null)
			return;

		_popLines.Add(data);
		_popTimes.Add(gu._uiTime + _popTime);
		while (_popLines.Count > _lineNum)
		{
			_popLines.RemoveAt(0);
			_popTimes.RemoveAt(0);
		}
	}

	void Update()
	{
		_frameGUIDraw = (_setGUIDraw > 0) ? 2 : 1;

		for (int i = _popTimes.Count - 1; i >= 0; i--)
		{
			if (_popTimes[i] < gu._uiTime)
			{
				_popLines.RemoveAt(i);
				_popTimes.RemoveAt(i);
			}
		}
	}

	// Drawn by the scene (SceneBase.GUIDrawSceneBase).
	void DrawChat()
	{
		DrawWinGUI();
	}

	// Drawn by itself while popups are in the scene's list.
	void OnGUI()
	{
		if (_frameGUIDraw == 2)
			DrawWinGUI();
	}

	void DrawItem(bool Draw)
	{
		if (!Draw)
			return;

		float y = _CurPS.y + _CurPS.height - _lineH;

		if (_open)
		{
			if (_texBG != null)
				gu.DrawTexture(_texBG, _CurPS, _CurColor, true, _UsingViewport);

			// The text line is the bottom one; the chat lines stand over it, newest last.
			List<chatData> list = netPeer._listChat;
			int n = Mathf.Min(list.Count, _lineNum - 1);
			for (int i = 0; i < n; i++)
			{
				y -= _lineH;
				DrawLine(list[list.Count - n + i], y, 1f);
			}
			return;
		}

		// Closed: the lines shown over the HUD fade out over their last second.
		for (int i = _popLines.Count - 1; i >= 0; i--)
		{
			DrawLine(_popLines[i], y, Mathf.Clamp01(_popTimes[i] - gu._uiTime));
			y -= _lineH;
		}
	}

	void DrawLine(chatData data, float y, float alpha)
	{
		// The same colours and sizes as the lobby chat lists (lobby_slot, slotItem_gameChat).
		if (data._type == chatType.System1)			gu._tmpC = gu._colorChat10;
		else if (data._type == chatType.System2)	gu._tmpC = gu._colorGreen;
		else if (data._type == chatType.System3)	gu._tmpC = gu._colorRed;
		else if (data._type == chatType.SystemEquip)gu._tmpC = gu._colorAzure;
		else if (data._type == chatType.All)		gu._tmpC = gu._colorChat20;
		else										gu._tmpC = gu._colorWhite;
		gu._tmpC.a = _CurColor.a * alpha;

		gu._tmpR.x = _CurPS.x;
		gu._tmpR.y = y;
		gu._tmpR.width = _CurPS.width;
		gu._tmpR.height = _lineH;

		if (data._type == chatType.System2 || data._type == chatType.System3 || data._type == chatType.SystemEquip)
			gu.DrawTextShadowH(data._chat, gu._tmpR, 0, 0, _fontSize2, TextAnchor.MiddleLeft, gu._tmpC, false, true, false, FontStyle.Italic);
		else
			gu.DrawTextShadowH(data._chat, gu._tmpR, 0, 0, data._type == chatType.System1 ? _fontSize2 : _fontSize, TextAnchor.MiddleLeft, gu._tmpC, false, true, false, FontStyle.Normal);
	}

	void InputText(bool Draw)
	{
		if (!_open)
			return;

		Rect ps = _CurPS;
		ps.y = _CurPS.y + _CurPS.height - _lineH;
		ps.height = _lineH;
		TextInput(Draw, ps, _textMax, false, _fontSize, ref _text, true, TextAnchor.MiddleLeft, gu._colorWhite);

		// Enter ends the line and sends it: a line feed the keyboard put in the text, or the Return key.
		if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return && _text.IndexOf('\n') == -1)
			_text += '\n';
		int findEnter = _text.IndexOf('\n');
		if (findEnter != -1)
		{
			string msg = _text.Remove(findEnter);
			_text = gu._strEmpty;
			if (msg.Length > 0)
				netPeer._this.SendChatMessage(msg);
		}
		else if (_text.Length > _textMax)
		{
			_text = _text.Remove(_textMax);
		}
	}
}
