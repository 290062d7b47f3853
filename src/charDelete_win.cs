/*
 * Two-step confirmation before deleting the selected character. Step 1 shows a warning, and the
 * first Next call moves to step 2 and reveals the code input. In step 2 Next compares the input
 * with a random hex code, and on a match sends the delete packet, clears button states, switches
 * characters in direction 2 to 3 and clears the saved selection. CompleteFadeOut then removes the
 * local entry and returns to character choice. DrawItem cross-fades the two message pairs and the
 * input.
 */
using UnityEngine;

/// <summary>
/// @brief  통합메뉴.
/// </summary>
public class charDelete_win : WinBaseGUI
{
	public float				_msgX, _msgY1, _msgY2, _msgAY;
    public btn_input            _code;

    [System.NonSerialized]
    public btn_charChoose_delete _call;

    string                      _codeValue;
	Color						_curColor1 = gu._colorWhite, _curColor2 = gu._colorWhiteA0;
	/// <summary>
	/// Step starts at 1; Next moves it to 2 and nothing here moves it back.
	/// </summary>
	int							_step = 1;

    string[] _msgID;
    bool _wasCreated = false;
    TextEffectEleRT[] _msgRT;


    public void Destroy()
    {
        if (_msgRT != null)
        {
            foreach (TextEffectEleRT rt in _msgRT)
                rt.Destroy();
        }
        _msgRT = null;
    }
    public override bool Close(bool sort)
    {
        Destroy();
        return base.Close(sort);
    }

	public void CompleteFadeOut()
	{		
		_FadeIn = false;
		CloseWin();
        // Removes the entry at the selected index, then clears and reshows the choose frame so it
        // reflects the shorter list.
        netPeer._this._listCharData.RemoveAt(scene_lobby._this._sceneChar._selectIdx);
		scene_lobby._this._charChoose.ImmHide();
        scene_lobby._this.ClearChooseChar();
		scene_lobby._this.ShowFrame(frameType.CharChoose);
        UIManagerGame._this.CreateWin_MessagePopup(true, "@charDelete_msg5", true, false, null, null, false, true, true);
	}

	public bool Next()
	{
		if (_step == 2)
		{
            // Exact, case-sensitive comparison with the generated uppercase code.
            if (_code._text == _codeValue)
            {
                //삭제 패킷 전송.
                netPeer._this.SendDeleteChar(scene_lobby._this._sceneChar._selectIdx);
               
                foreach (btn_charChoose btn in scene_lobby._this._charBtn)
                    btn._isPressed = false;

                // 케릭터 쓰러짐동작 지정.
                foreach (chooseChar curChar in scene_lobby._this._sceneChar._char)
                    if (curChar._curDir == 2)
                        curChar._curDir = 3;

                //캐릭터 선택하고 나간정보 없음으로 등록.
                SaveData._selectChar = 255;

                // True only after the delete packet is sent; all other paths return false.
                return true;
            }
            else
            {
                // Empty input and wrong input show different messages, and the step stays at 2.
                if (_code._text.Length == 0)
                    UIManagerGame._this.CreateWin_MessagePopup(false, "@charDelete_msg3", true, false, null, null, false, true, true);
                else
                    UIManagerGame._this.CreateWin_MessagePopup(false, "@charDelete_msg4", true, false, null, null, false, true, true);
            }

        }
		else if (_step == 1)
		{
			// The first call only reveals the input and returns false.
			_step = 2;
            _code._Show = true;
		}

		return false;
	}

	void Start()
	{
        Init_WinBaseGUI(true, true);
		SetCloseFunc(CloseWinImmFunc);
		SetDrawFunc(DrawItem);

		if (SetCurUIScale())
		{
			_msgX = GetUIScale(_msgX);
			_msgY1 = GetUIScale(_msgY1);
			_msgY2 = GetUIScale(_msgY2);
			_msgAY = GetUIScale(_msgAY);
		}

        // Random.Range with ints excludes the maximum, so the value is 0 to 1048574, printed as
        // five uppercase zero-padded hex digits, e.g. 255 becomes "000FF".
        _codeValue = string.Format("{0:X5}", Random.Range(0, 1048575));

        _msgID = new string[4];
        _msgID[0] = "#charDelete_msg11";
        _msgID[1] = "#charDelete_msg12";
        _msgID[2] = "#charDelete_msg21";
        _msgID[3] = "#charDelete_msg22"; 
        _code._Show = false;
        // Input starts hidden and transparent; DrawItem fades it in during step 2.
        _code._Color.a = 0.0f;
    }
    void CloseWinImmFunc()
	{
        // Releases the global button lock when the window closes immediately.
        BtnBase._lockButton = null;
    }
    public override void CloseWin()
    {
        // Resets the calling button's pressed flag before closing.
        if (_call != null)
            _call._isPressed = false;
        base.CloseWin();
    }
    void LateUpdate()
    {
        if (uim._resetDependentDevice)
        {
            _wasCreated = false;
            Destroy();
        }
        if (!_wasCreated && _msgID.Length > 0)
        {
            _wasCreated = true;
            _msgRT = new TextEffectEleRT[_msgID.Length];
            for (int i = 0, im = _msgRT.Length; i < im; i++)
            {
                _msgRT[i] = new TextEffectEleRT();
                _msgRT[i]._text = _msgID[i];
                _msgRT[i]._bgColor = gu._colorBlack;
                // Only message 2 gets the code as a format argument.
                if (i != 2)
                    makeTextEffect.Make(gameObject, _msgRT[i], new System.Object[] {});
                else
                    makeTextEffect.Make(gameObject, _msgRT[i], new System.Object[] { _codeValue });
            }
        }
    }
    public void DrawItem(bool Draw)
	{
		if (!Draw)
			return;

		if (_step == 1)
		{
			// Alpha moves by twice the UI delta time per frame, so a full cross-fade takes 0.5
			// delta-time units.
			_curColor1.a += gu._uiDeltaTime*2.0f;
			if (_curColor1.a > 1.0f)
				_curColor1.a = 1.0f;
			_curColor2.a -= gu._uiDeltaTime*2.0f;
			if (_curColor2.a < 0.0f)
				_curColor2.a = 0.0f;
		}
		else if (_step == 2)
		{
			_curColor2.a += gu._uiDeltaTime*2.0f;
			if (_curColor2.a > 1.0f)
				_curColor2.a = 1.0f;
			_curColor1.a -= gu._uiDeltaTime*2.0f;
			if (_curColor1.a < 0.0f)
				_curColor1.a = 0.0f;

            // The input's alpha follows the step-2 messages.
            _code._Color.a = _curColor2.a;
		}

        gu.DrawTextureC(this, _msgRT[0]._rt, _msgX, _msgY1, 1.0f, _curColor1, true, false, false);
        gu.DrawTextureC(this, _msgRT[1]._rt, _msgX, _msgY1 + _msgAY, 1.0f, _curColor1, true, false, false);

        gu.DrawTextureC(this, _msgRT[2]._rt, _msgX, _msgY2, 1.0f, _curColor2, true, false, false);
        gu.DrawTextureC(this, _msgRT[3]._rt, _msgX, _msgY2 + _msgAY, 1.0f, _curColor2, true, false, false);


	}
}
