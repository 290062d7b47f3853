/*
 * Button inside a slotItem_DSList that shows one level's reward: its name or amount, a level
 * label, the item image, and a question mark when the level has several rewards. Start scales the
 * layout values and compares the parent's child ID with the character's next level. Earlier slots
 * are grayed and pressed, later ones are held in state D, and the current one scrolls the list
 * onto itself. LateUpdate builds the text render textures lazily, sets the state and flash from
 * frame visibility, and sends the reward request on release. DrawButton draws everything centred
 * on the animated button rect.
 */
using UnityEngine;

public class slotItem_DSList_btn : btn_nextFrameFlash
{
    public Texture _questionTexture;

    public bundleEleName _questionTextureName;

    public float _itemY;
    public float _itemY2;

    public float _textY;
    public float _textY2;

    public float _dayY;
    public float _dayY2;

    public float _speed = 1;
    public float _itemScale = 0.5f;
    public float _itemScale2 = 0.5f;
    public int _fontSize = 22;
    public float _itemInterval = 15;
    public float _textInterval = 20;

    public Color _textColor;
    public Color _dayBGColor;

    int _stat;

    slotItem_DSList _parent;
    Rect _btnPS;

    protoRItem _itemReward;
    protoItem _protoItem;
    bool _qm;
    
                    // 메세지 표시용 랜더텍스쳐
    bool _wasCreated;
    /// <summary>
    /// Index 0 is the reward text and index 1 is the level label; the array is null until
    /// LateUpdate builds it and again after Destroy.
    /// </summary>
    TextEffectEleRT[] _msgRT;

    public void Destroy()
    {
        if (_msgRT != null)
        {
            foreach (var rt in _msgRT)
            { rt.Destroy(); }
        }

        // While this is null, DrawButton draws no text or item. LateUpdate rebuilds it only when
        // _wasCreated is false.
        _msgRT = null;
    }

    public override bool Close(bool sort)
    {
        // Render textures are released before the base close runs.
        Destroy();
        return base.Close(sort);
    }

    void Awake()
    {
        InitFlash();
        _showSpeed = 8;
    }

    void Start()
    {
        // The question texture is loaded by name when bundle loading is on or none was assigned,
        // and only if the name is valid.
        if (_isBundleLoad || _questionTexture == null)
        {
            if (_questionTextureName != null && _questionTextureName.IsValid())
            { _questionTexture = (Texture)wwwManager.Load(_questionTextureName.GetBundle(_defBundle), _questionTextureName._name, wwwLoadType.Texture); }
        }

        Init_BtnLobbyBaseAnim();
        _orgNextFrameType = _nextFrameType;

        _parent = (slotItem_DSList)_Parent;

        // Offsets and intervals are multiplied by _s1 and passed through GetUIScale, and item
        // scales are multiplied by _CurUIScale. This happens once, in Start.
        if (SetCurUIScale() || _s1 != 1f)
        {
            _itemScale *= _CurUIScale;
            _itemScale2 *= _CurUIScale;

            _itemY = GetUIScale(_itemY * _s1);
            _itemY2 = GetUIScale(_itemY2 * _s1);

            _textY = GetUIScale(_textY * _s1);
            _textY2 = GetUIScale(_textY2 * _s1);

            _dayY = GetUIScale(_dayY * _s1);
            _dayY2 = GetUIScale(_dayY2 * _s1);

            _itemInterval = GetUIScale(_itemInterval * _s1);
            _textInterval = GetUIScale(_textInterval * _s1);
        }

        // With _ds_cur 2 the level is 3: child IDs 1 and 2 are passed, 3 is current, and 4 and
        // above are future.
        var level = netPeer._this.GetCurCharData()._ds_cur + 1;

        if (_parent.GetChildID() < level)
        {
            // In a passed slot, every button texture becomes _Texture3. LateUpdate then keeps it
            // in state P2, while _stat 1 keeps future slots in state D.
            _stat = -1;

            _Color = gu._colorGray;
            _Texture1 = _Texture2 = _Texture4 = _Texture3;
        }
        else if (_parent.GetChildID() > level)
        { _stat = 1; }
        else
        {
            // 자리한 위치까지 BG Scroll
            var adv = _parent._PosSize.x + _parent._Viewport.x + _parent._PosSize.width * 0.5f;
            // adv is the distance from the list parent's centre to this slot's centre, viewport
            // offset included. For example, a slot centre of 900 and a list centre of 400 give
            // 500.
            adv -= _parent._parent._PosSize.x + _parent._parent._PosSize.width * 0.5f;

            // The offset is capped at _LimitScrollH.
            if (adv > _parent._parent._LimitScrollH)
            { adv = _parent._parent._LimitScrollH; }

            // The negated offset is written to the saved scroll, smooth position and smooth scroll
            // together so all three start at this slot.
            _parent._parent._saveScroll = -adv;
            _parent._parent._SmoothPosSize.x = _parent._parent._SmoothScrollH = -adv;
        }
    }

    public void LateUpdate()
    {
        // After a device reset, the render textures are released and rebuilt below in the same
        // call.
        if (uim._resetDependentDevice)
        {
            _wasCreated = false;
            Destroy();
        }

        // A level without rewards never creates _msgRT; DrawButton then draws no name or item.
        if (!_wasCreated && _parent._itemDS._level10.Length > 0)
        {
            // With more than one reward, only the first is shown, overlaid with the question mark.
            _qm = _parent._itemDS._level10.Length > 1 ? true : false;

            _itemReward = _parent._itemDS._level10[0];

            // 아이템 이름 rendertexture 생성.
            _wasCreated = true;
            _msgRT = new TextEffectEleRT[2];

            _protoItem = gProto._this.GetProtoItem(_itemReward._itemID);
            _protoItem.LoadImage();

            _msgRT[0] = new TextEffectEleRT();
            _msgRT[0]._fontShadow = fontShadow.Glow;
            // Honor, gold, cash and skill point rewards show amount plus unit string; any other
            // type shows the localized name keyed by its proto ID.
            if (_protoItem._rewardType == itemRewardType.honor)
            { _msgRT[0]._text = _itemReward._itemNum + UIManagerGame._this._s_honor2; }
            else if (_protoItem._rewardType == itemRewardType.gold)
            { _msgRT[0]._text = _itemReward._itemNum + UIManagerGame._this._s_gold; }
            else if (_protoItem._rewardType == itemRewardType.cash)
            { _msgRT[0]._text = _itemReward._itemNum + UIManagerGame._this._s_cash; }
            else if (_protoItem._rewardType == itemRewardType.skillPoint)
            { _msgRT[0]._text = _itemReward._itemNum + UIManagerGame._this._s_skillPoint; }
            else
            { _msgRT[0]._text = LanguageManager.getText(_protoItem._protoID.ToString(), true); }

            // Text containing a line break gets half the font size, and single-line text gets
            // about 5/8. With 22 these are 11 and 11+2=13.
            var isMessageBox = false;
            if (_msgRT[0]._text.IndexOf('\n') != -1)
            { isMessageBox = true; }

            _msgRT[0]._fontSize = isMessageBox ? (int)(_fontSize * 0.5f) : (int)(_fontSize * 0.5f) + (int)(_fontSize * 0.125f);
            _msgRT[0]._fgColor = _textColor;
            _msgRT[0]._bgColor = _dayBGColor;
            makeTextEffect.Make(gameObject, _msgRT[0]);

            var msg = new TextEffectEleRT();
            msg._fontShadow = fontShadow.Glow;
            msg._fontSize = 17;
            // The label fills the localized template with this slot's child ID at a fixed size of
            // 17.
            msg._text = string.Format(LanguageManager.getText("14_gameDS_level", true), _parent.GetChildID());
            msg._fgColor = _textColor;
            msg._bgColor = _dayBGColor;
            makeTextEffect.Make(gameObject, msg);
            _msgRT[1] = msg;
        }
    
        if (_stat == -1)
        {
            // Passed levels stay in P2 at full press depth with the flash effect off.
            SetCoStat(BtnStat.BtnStat_P2);
            _press = _pressDepth;
            _effEnable = false;
        }
        else if (_stat == 1)
        {
            SetCoStat(BtnStat.BtnStat_D);
            _effEnable = false;
        }
        else if (_lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
        {
            // 서버에 보상 요청
            netPeer._this._resultRewardCount = 1;
            // This runs only for the current level, in state R1, when the lock is not already this
            // button. The first reward is queued as the single expected result, then the lock is
            // taken before the reward window opens so later frames skip this branch.
            netPeer._this._resultRewardItem.Add(new itemData(0, 0, (short)_itemReward._itemID, (short)_itemReward._itemNum));

            _lockButton = this;     // wait 1depth
            scene_lobby._this.CreateWin_DSReward(this, (int)_parent.GetChildID());
        }

        if (_showDir != 2 && _frame.IsShow() > 0)   // 윈도우가 열린상태라면 || 윈도우가 열렸다면 // 프로그램 초기화 발생시 모든 영역에 택스쳐 설정하므로 _showDir == 2 예외 포함
        {
            // While the frame is shown, a missing texture is restored and a disabled effect is
            // rewound. Pressed states freeze the flash loop at 0, and others restore _saveLoop.
            _showDir = 1;
            _setHide = false;

            // scene 전환시 텍스쳐 리셋된거 리로드
            if (_material.mainTexture == null || uim._resetDependentDevice)
            { _material.mainTexture = _Texture1; }

            if (!_effMtrl.enabled)
            { _effMtrl.Rewind(_stTime); }

            if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2)
            { _effMtrl._loop = 0.0f; }
            else
            { _effMtrl._loop = _saveLoop; }
        }
        else if (_frame.IsShow() == 0)              // 윈도우가 닫힌상태
        {
            // On a closed frame, show progress is reset and the effect is disabled and its texture
            // dropped once.
            _showDir = 0;
            _showAdv = 0;
            _setHide = true;

            if (_effMtrl.enabled)
            {
                _effMtrl.enabled = false;
                _material.mainTexture = null;       // hide 상태일 경우 텍스쳐 반환
            }
        }

        if (_lockButton == this)    // lock: true 이면 무조건 최종 스탯형태로 계속 그림
        { _effMtrl._loop = 0.0f; }
    }

    public override bool DrawButtonSt() { return true; }
    public override void DrawButtonEd() { }

    public override void DrawButton()
    {
        // A zero width returns early, which also keeps the scale below from dividing by zero.
        if (_PosSize.width == 0)
        { return; }

        DrawBtnBasePressAnim();

        // _btnPS takes gu.ps_ right after DrawBtnBasePressAnim. scale is its width over
        // _CurPS.width, so 180 over 200 gives 0.9.
        _btnPS = gu.ps_;

        // _curColor is brightened 25 percent before being multiplied into every draw below.
        _curColor.r *= 1.25f;
        _curColor.g *= 1.25f;
        _curColor.b *= 1.25f;

        // 스케일 된 그림 중앙 기준으로 출력
        var scale = _btnPS.width / _CurPS.width;

        var cx = Mathf.Round(_CurPS.width * 0.5f);
        var cy = Mathf.Round(_CurPS.height * 0.5f);

        float x, y;

        var py = 0.0f;

        // Text and image are drawn only after LateUpdate built the textures and the proto item.
        if (_msgRT != null && _protoItem != null)
        {
            x = gu.ScaleAxis(_CurPS.x, cx, cx, scale);
            // Past a 0.3 press ratio, the text uses the second Y offsets at 85 percent scale. The
            // level label is drawn _textInterval below the name.
            if (_pressRatio > 0.3f)
            { gu.DrawTextureC(_msgRT[0]._rt, x, _CurPS.y + _textY2 + py, scale * 0.85f, _curColor * _CurColor, true, _UsingViewport, true); }
            else
            { gu.DrawTextureC(_msgRT[0]._rt, x, _CurPS.y + _textY + py, scale, _curColor * _CurColor, true, _UsingViewport, true); }
            py += _textInterval;

            if (_pressRatio > 0.3f)
            { gu.DrawTextureC(_msgRT[1]._rt, x, _CurPS.y + _dayY2 + py, scale * 0.85f, _curColor * _CurColor, true, _UsingViewport, true); }
            else
            { gu.DrawTextureC(_msgRT[1]._rt, x, _CurPS.y + _dayY + py, scale, _curColor * _CurColor, true, _UsingViewport, true); }

            // 아이템 이미지
            gu._setMtrlUI = null;

            // The item Y is scaled about cy, the button's half height, so the image moves with the
            // shrinking button. The question mark uses the same point and scale.
            x = gu.ScaleAxis(_CurPS.x, cx, cx, scale);
            if (_pressRatio > 0.3f)
            {
                y = gu.ScaleAxis(_CurPS.y, _itemY2, cy, scale);
                gu.DrawTextureC(_protoItem._img, x, y, scale * _itemScale2, _curColor * _CurColor, true, _UsingViewport, true);

                if (_qm)
                {
                    var adv = scale * _itemScale2;
                    gu.DrawTextureC(_questionTexture, x, y, adv, _curColor * _CurColor, true, _UsingViewport, true);
                }
            }
            else
            {
                y = gu.ScaleAxis(_CurPS.y, _itemY, cy, scale);
                gu.DrawTextureC(_protoItem._img, x, y, scale * _itemScale, _curColor * _CurColor, true, _UsingViewport, true);
            
                if (_qm)
                {
                    var adv = scale * _itemScale;
                    gu.DrawTextureC(_questionTexture, x, y, adv, _curColor * _CurColor, true, _UsingViewport, true);
                }
            }
        }

        if (_effEnable)
        {
            // With _ignPress set, any pressed state hides the flash. It sets showDir 2 when
            // _saveLoop is 0, and otherwise disables the effect.
            if (_ignPress)
            {
                if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_P3)
                {
                    _curColor.a = 0;
                    if (_saveLoop == 0)
                    { _showDir = 2; }
                    else
                    { _effMtrl.enabled = false; }
                }
            }

            // The flash overlay is drawn only while effect time is under 1 and the combined alpha
            // reaches 1/255.
            if (_showDir != 2 && _effMtrl._advTime < 1.0f)
            {
                gu._tmpC = _CurColor * _curColor * _effMtrl._curColor;
                if (gu._tmpC.a >= 0.5f / 127.5f)
                {
                    _material.SetVector(_effMtrl._colorName, gu._tmpC);
                    gu.drawTexture(_material.mainTexture, _btnPS, _material);
                }
            }
        }
    }
}
