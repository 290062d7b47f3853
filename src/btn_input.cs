/*
 * A text-entry button drawn with Unity's immediate-mode GUI. Start scales its rectangle and font
 * to the current UI scale and registers InputText as the input handler. OnGUI sends events other
 * than Repaint and Layout to InputText, and draws the button base on those two events. InputText
 * allows editing only when this button's root has focus and no other button holds the lock, then
 * trims the entered text by type.
 */
using UnityEngine;

public class btn_input : BtnBase {

	public bool _multiLine;
	public lobbyTextType _type;
	public int _fontSize; // 分離
	public TextAnchor _textAlign; // 分離
	public bool _clear; // 開いた時にクリアするか
	public int _textMax = 16;
	public HorizontalBar3 _bar;

	public string _text = string.Empty;
	public Color _textColor = Color.white;

	[System.NonSerialized]
	public bool _isActive;

	public void Clear()
	{
		if( _clear ) _text = gu._strEmpty;
	}

	// Use this for initialization
	void Start () {
		_bar.Init();
		if( SetCurUIScale() ){
			_PosSize.x = GetUIScale( _PosSize.x );
			_PosSize.y = GetUIScale( _PosSize.y );
			_PosSize.width = GetUIScale( _PosSize.width );
			_PosSize.height = GetUIScale( _PosSize.height );
		}
		Init_BtnBase( false );
		_DrawType = BtnDrawType.GUI;
		_isActive = gameObject.activeInHierarchy;
		// A font size of zero falls back to the lobby scene's default input size.
		if( _fontSize != 0 )		_fontSize = GetUIScale( _fontSize );
		else						_fontSize = scene_lobby._this._fontSizeInput;
		SetInputFunc( InputText );
	}

	public override bool DrawButtonSt()
	{
		_bar.Draw( _CurPS.y, _CurPS.x, _CurPS.x + _CurPS.width, _CurColor, true, false );
		return	true;
	}

	void OnGUI()
	{
		bool bPress = false;
		// Only a Repaint event counts as drawing, so the handler is called with false for every
		// other event it receives.
		if( Event.current.type == EventType.Repaint ) bPress = true;
		// 何もなければ特殊処理
		if(		Event.current.type != EventType.Repaint 
			&&	Event.current.type != EventType.Layout )
		{	if(		_InputFunc != null )				_InputFunc( bPress );
			return;
		}
		GUI.depth = GetCurLayer();
		Draw_BtnBase( bPress );
	}
	void InputText( bool Draw )
	{
		_Enable = ( BtnBase._FocusButton == GetRoot() ) ? true : false;
		if( _Enable ) _Enable = scene_lobby._this._focus;
		if( _Enable && BtnBase._lockButton != null && BtnBase._lockButton != this ){
			_Enable = false;
		}
		Rect rect = _CurPS;
		// Left-aligned text is inset by 10 units and narrowed by 15, both scaled by the UI scale.
		if( _textAlign == TextAnchor.MiddleLeft ){
			rect.x += 10.0f * _CurUIScale;
			rect.width -= 15.0f * _CurUIScale;
		}
		TextInput( Draw, rect, _textMax, false, _fontSize, ref _text, true, _textAlign, _textColor );
		// Default and chat inputs stay single-line, so anything from the first newline onward is
		// removed.
		if( _type == lobbyTextType.Default || _type == lobbyTextType.ChatInp ){
			int ix = _text.IndexOf( '\n' );
			if( ix != -1 ) _text = _text.Remove( ix );
			// Chat text that reaches the limit loses its last character, e.g. with _textMax 16 a
			// 16-character entry becomes 15.
			if( _type == lobbyTextType.ChatInp && _text.Length >= _textMax )
			_text = _text.Remove( _text.Length - 1 );
		}
	}
}
