/*
 * Draws one mission entry in a mission list, with its press feedback and its completion effect.
 * SetItem takes a missionData, reads the current character's progress on that mission and builds a
 * reward preview itemData from the prototype's reward type and the character's class. Each frame,
 * LateUpdate loads the localized strings, eases the press offset and tint, and advances two
 * looping completion-effect timers. DrawItem then combines those fields with layout values read
 * from the owning mission_win. Start sets _root and _parent, so it must run before LateUpdate or
 * DrawItem, and SetItem must run before LateUpdate reads _item.
 */
using UnityEngine;

using System;
using SmoothMoves;

public class mission_slot_item : ItemBtnBase
{
  /// <summary>
  /// _isComplete selects the look: 0 means in progress, 2 is drawn greyed with no effect, -1 gets
  /// the fast effect and its own layout, and any other nonzero value gets the slow effect.
  /// </summary>
  [NonSerialized] public missionData	_item;
  /// <summary>
  /// Reward preview. It stays null until SetItem builds one, and an exp reward leaves it untouched.
  /// </summary>
  public itemData	_rItem;
  /// <summary>
  /// Press offset in pixels, kept within 0.._pressDepth by LateUpdate and added to every draw
  /// position, so the whole entry shifts while held.
  /// </summary>
  [NonSerialized] public float		_px;
  [NonSerialized] public float		_py;
  [NonSerialized] public mission_win	_root;
  [NonSerialized] public mission_slot	_parent;

  public float		_pressDepth = 2.0f;
  public Color		_defColor = gu._colorWhite;
  public Color		_pressColor = gu._colorGray;
  public float		_animSpeed = 1.0f;
  private float		_indicatorY = 30.0f; //progressлқјмқ” Y мң„м№ҳ.
  private float		_numSpace = 6.0f; //мҲ«мһҗ к°„кІ©.
  [NonSerialized] public Color		_curColor = gu._colorWhite;
  /// <summary>
  /// Character's current progress toward _proto._requireValue2, used as the progress bar fraction.
  /// </summary>
  private int		_curV;
  /// <summary>
  /// Two effect layers, each with a timer running 0..1 that wraps and its own random rotation that
  /// is re-rolled on each wrap.
  /// </summary>
  private float		_completeAdvTime1;
  private float		_completeAdvTime2;
  private float		_completeRot1;
  private float		_completeRot2;

  private bool		_loadString;
  private string	_s_item_name;
  private string	_s_item_desc;
  private string	_s_time_1;
  private string	_s_time_2;
  private string	_s_time_22;
  private string	_strTime;
  private string	_strTime2;

  public override void Start()
  {
    // The flag makes repeated Start calls do nothing, so the UI-scale multiplication below is
    // never applied twice.
    if(_initItemBtnBase) return;
    _initItemBtnBase = true;
    Init_ItemBtnBase(false);
    _btnType = btnType.mission_slot_item;
    _root = (mission_win)GetRoot();
    _parent = (mission_slot)_Parent;

    if(SetCurUIScale()){
      // мӣҗ : 720x1280 мқҙкі , лҚ”лё”мқҙл©ҙ л¬ҙмЎ°кұҙ 3.0... 4к°Җ лҗ©лӢҲлӢӨ.
      _pressDepth = GetUIScale(_pressDepth);
      _animSpeed	= GetUIScale(_animSpeed);
      _indicatorY	= GetUIScale(_indicatorY);
      _numSpace = GetUIScale(_numSpace);
    }

    // The second layer starts half a cycle after the first so the layers alternate, e.g. 0.3 and
    // 0.8.
    _completeAdvTime1 = UnityEngine.Random.value * 0.5f;
    _completeAdvTime2 = _completeAdvTime1 + 0.5f;
    _completeRot1 = UnityEngine.Random.Range(0,360);
    _completeRot2 = UnityEngine.Random.Range(0,360);
  }

  public override void SetItem(object obj)
  {
    _item = (missionData)obj;
    _item.LoadImage();

    charData chr = netPeer._this.GetCurCharData();
    // Without character data it returns before _curV and _rItem are touched, so they keep the
    // values from any earlier item.
    if(chr == null) return;

    int toolIdx = chr.GetEmptyMissionIdx(_item._missionID);
    _curV = 0;
    // An index of -1 means the character has no progress entry for this mission, so progress stays
    // 0.
    if(toolIdx != -1)
    {
      _curV = chr._mission_curV[toolIdx];
      // A stored zero is replaced by the prototype's _startValue2.
      if(_curV == 0) _curV = _item._proto._startValue2;
    }

    int classIdx = netPeer._this.GetCurCharData()._class;
    // Class 1, and any class other than 2 to 4, falls back to _rewardClass1.
    int val = _item._proto._rewardClass1;
    if(classIdx == 2) val = _item._proto._rewardClass2;
    if(classIdx == 3) val = _item._proto._rewardClass3;
    if(classIdx == 4) val = _item._proto._rewardClass4;

    if(_item._proto._rewardType == itemRewardType.gold){
      // The reward amount goes in through a (short) cast, which keeps only the low 16 bits of val.
      _rItem = new itemData(0L, 0L, 5010, (short)val, (byte)0, (byte)0, (short)0, 0f,0f,0f, (byte)0, 0f, false);
      _rItem._itemName = " ";
    }
    else if(_item._proto._rewardType == itemRewardType.cash){
      _rItem = new itemData(0L, 0L, 5011, (short)val, (byte)0, (byte)0, (short)0, 0f,0f,0f, (byte)0, 0f, false);
      _rItem._itemName = " ";
    }
    else if(_item._proto._rewardType == itemRewardType.coin){
      _rItem = new itemData(0L, 0L, 5012, (short)val, (byte)0, (byte)0, (short)0, 0f,0f,0f, (byte)0, 0f, false);
      _rItem._itemName = " ";
    }
    else if(_item._proto._rewardType == itemRewardType.exp){
    }
    else if(_item._proto._rewardType == itemRewardType.intoDS){
      _rItem = new itemData(0L, 0L, 5014, (short)val, (byte)0, (byte)0, (short)0, 0f,0f,0f, (byte)0, 0f, false);
      _rItem._itemName = " ";
    }
    else if(_item._proto._rewardType == itemRewardType.intoIW){
      _rItem = new itemData(0L, 0L, 5015, (short)val, (byte)0, (byte)0, (short)0, 0f,0f,0f, (byte)0, 0f, false);
      _rItem._itemName = " ";
    }
    else if(_item._proto._rewardType == itemRewardType.skillPoint){
      _rItem = new itemData(0L, 0L, 8000, (short)val, (byte)0, (byte)0, (short)0, 0f,0f,0f, (byte)0, 0f, false);
    }
    else if(_item._proto._rewardType == itemRewardType.honor){
      _rItem = new itemData(0L, 0L, 5013, (short)val, (byte)0, (byte)0, (short)0, 0f,0f,0f, (byte)0, 0f, false);
    }
    else if(_item._proto._rewardType == itemRewardType.item){
      // For an item reward, val is the item id itself and the count is 1.
      _rItem = new itemData(0L, 0L, (short)val, 1, (byte)0, (byte)0, (short)0, 0f,0f,0f, (byte)0, 0f, false);
    }
    if(_rItem != null) _rItem.LoadImage();

    //м„ңлІ„м—җм„ң м—…лҚ°мқҙнҠёл°ӣмқҖ м•„мқҙн…ңмқҙлқј -1лҸ„ мІҙнҒ¬н•ҙлҙ…лӢҲлӢӨ.
    if(_item._isComplete == -1 && _rItem != null){
      // The creation time is set a full day (86400 s) past the current UI time.
      _rItem._recvCreate = gu._uiTime + 86400.0f; //л¬ҙмЎ°кұҙ мғҗмңјлЎң н‘ңмӢң.
      _rItem._updateAlpha = 1.0f;
      // Same half-cycle phasing as the completion effect in Start, applied to the reward icon's
      // highlight.
      _rItem._newAdvTime1 = UnityEngine.Random.value * 0.5f;
      _rItem._newAdvTime2 = _rItem._newAdvTime1 + 0.5f;
      _rItem._newRot1 = UnityEngine.Random.Range(0,360);
      _rItem._newRot2 = UnityEngine.Random.Range(0,360);
      _rItem.Update();
    }
  }

  public void LateUpdate()
  {
    // Strings load on the first frame and again whenever uim._resetDependentDevice is set. This
    // runs before the deferred-draw return below, so DrawItem always has them.
    if(!_loadString || uim._resetDependentDevice)
    {
      _loadString	= true;
      _s_item_name = LanguageManager.getText("m" + _item._protoID, true); //мқҙлҰ„.
      _s_item_desc = LanguageManager.getText("m" + _item._protoID + "_desc", true); //м„ӨлӘ….
      _s_time_1 = LanguageManager.getText("mission_lefttime1", true);
      _s_time_2 = LanguageManager.getText("mission_lefttime2", true);
      _s_time_22 = LanguageManager.getText("mission_lefttime22", true);
    }

    if(_deferredDrawCount > 0) return;
    // A released R1 state while another button holds the lock clears this item's state in the
    // parent slot.
    if(BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1 && _parent) _parent.ClearCoStat_Item(this);

    // The speed is frame-rate independent. At 60 fps with _animSpeed 1, the step is about 0.0167 *
    // 25 = 0.42 px, so a depth of 2 is reached in about 5 frames.
    float delta = gu._uiDeltaTime * _animSpeed * 25.0f;
    if(GetDrawBtnStat() == BtnStat.BtnStat_P1 || GetDrawBtnStat() == BtnStat.BtnStat_P2)
    {
      _px += delta; if(_px > _pressDepth) _px = _pressDepth;
      _py += delta; if(_py > _pressDepth) _py = _pressDepth;

      // The color snaps to the exact end color at the clamp, and otherwise lerps by the pressed
      // fraction. The snap also keeps a zero _pressDepth from being used as a divisor.
      if(_px == _pressDepth) _curColor = _pressColor;
      else _curColor = Color.Lerp(_defColor, _pressColor, _px/_pressDepth);
    }
    else
    {
      _px -= delta; if(_px < 0f) _px = 0f;
      _py -= delta; if(_py < 0f) _py = 0f;

      if(_px == 0f) _curColor = _defColor;
      else _curColor = Color.Lerp(_pressColor, _defColor, 1.0f - (_px/_pressDepth));
    }

    _chkParentOutScreen = true;

    //мҷ„лЈҢлҗҳлҜҖлЎң м—„мІӯлӮң л°©лІ•мңјлЎң мқҙнҢ©нҠё!!
    if(_item._isComplete != 0 && _item._isComplete != 2)
    {
      // Only -1 and other nonzero values other than 2 animate. -1 runs at full effect speed and
      // also updates the reward icon, while the rest run at a quarter of that speed.
      if(_item._isComplete == -1){ //м„ңлІ„м—җм„ң м—…лҚ°мқҙнҠё л°ӣмқҖ м•„мқҙн…ңмқҙлқј мӢңк°„мқҙ лӢӨлҰ…лӢҲлӢӨ.
        _completeAdvTime1 += gu._uiDeltaTime * _root._effectComplete._speed;
        _completeAdvTime2 += gu._uiDeltaTime * _root._effectComplete._speed;
        if(_rItem != null) _rItem.Update();
      }
      else{
        _completeAdvTime1 += gu._uiDeltaTime * _root._effectComplete._speed * 0.25f;
        _completeAdvTime2 += gu._uiDeltaTime * _root._effectComplete._speed * 0.25f;
      }
      // Subtracting 1 rather than zeroing keeps the overshoot, so the cycle length stays even
      // under uneven frame times.
      if(_completeAdvTime1 > 1.0f){
        _completeAdvTime1 -= 1.0f;
        _completeRot1 = UnityEngine.Random.Range(0,360);
      }
      if(_completeAdvTime2 > 1.0f){
        _completeAdvTime2 -= 1.0f;
        _completeRot2 = UnityEngine.Random.Range(0,360);
      }
    }
  }

  /// <summary>
  /// t is the filled fraction 0..1. The grey back bar is skipped when full, since the green bar
  /// then covers it. With setMtrlUI false, the material set by the caller stays on for the green
  /// bar. The number is placed at x + w - x2, y - y2.
  /// </summary>
  private void DrawProgress(float x, float y, float w, float t, int cur, int max,
                            float x2, float y2, float scale, bool drawNumber, bool setMtrlUI = true)
  {
    UIManagerGame uim = UIManagerGame._this;

    //line.
    if(t < 1.0f) uim.DrawIndicator(uim._barB, x, y + _indicatorY, 1.0f, w, _CurColor, _UsingViewport);
    if(setMtrlUI) gu._setMtrlUI = null;
    uim.DrawIndicator(uim._barG, x, y + _indicatorY, t, w, _CurColor, _UsingViewport);

    if(drawNumber) uim.DrawNumber(uim._num01, gu.NumToStr(cur, max, true),
                          x + w - x2, y - y2, uim._num01ax, _numSpace, scale,
                          -1, _CurColor, _UsingViewport, false);
  }

  public override void DrawItem(bool Draw)
  {
    if(!Draw || _item == null) return;

    UIManagerGame uim = UIManagerGame._this;
    int	fsize1;
    int fsize2;
    float px, py, pscale, ix, iouterSize;
    float lx, ly, lx2;
    float ix1, iy1;
    float ix2, iy2;
    float ix3, iy3;
    float lx3, ly3;
    float itx,ity;

    // Two layout sets are read from _root: the "2" set for server-updated entries, and the _11/_12
    // set otherwise.
    if(_item._isComplete == -1){ //м„ңлІ„м—җм„ң м—…лҚ°мқҙнҠё л°ӣмқҖ м•„мқҙн…ңмқҙлқј нҠ№лі„н•ҙ.
      _texLightMap = _root._texLightMap2;
      fsize1 = _root._fontSize_1;
      fsize2 = _root._fontSize_2;
      px = _px + _root._iconAX2;
      py = _py + _root._iconAY2;
      pscale = _root._iconScale2;
      ix = pscale * _CurUIScale;
      iouterSize = _root._itemBGOuter2;
      ix1 = _root._x1;
      iy1 = _root._y1;
      ix2 = _root._x2;
      iy2 = _root._y2;
      lx = _root._x3;
			lx2 = _root._x3r;
      ly = _root._y3;
      lx3 = _root._x5;
      ly3 = _root._y5;
      ix3 = _root._x6;
      iy3 = _root._y6;
      itx = _root._iconTX;
      ity = _root._iconTY;
    }
    else
    {
      // State 2 also uses the second light map.
      if(_item._isComplete == 2) _texLightMap = _root._texLightMap2;

      fsize1 = _root._fontSize_11;
      fsize2 = _root._fontSize_12;
      px = _px + _root._iconAX;
      py = _py + _root._iconAY;
      pscale = _root._iconScale;
      ix = pscale * _CurUIScale;
      iouterSize = _root._itemBGOuter;
      ix1 = _root._x1;
      iy1 = _root._y11;
      ix2 = _root._x2;
      iy2 = _root._y12;
      lx = _root._x3;
			lx2 = _root._x3r;
      ly = _root._y13;
      lx3 = _root._x5;
      ly3 = _root._y15;
      ix3 = _root._x6;
      iy3 = _root._y16;
      itx = _root._iconTX1;
      ity = _root._iconTY1;
    }

    if(Draw && _blendType != uiBlendType.None){
      if(_blendType == uiBlendType.Detail || _blendType == uiBlendType.LightDetail){
        if(_detailSpdX != 0) _detailTileX -= gu._uiDeltaTime * _detailSpdX;
        if(_detailSpdY != 0) _detailTileY += gu._uiDeltaTime * _detailSpdY;
      }

      // The blend origin moves with the press offset, with x subtracted and y added, matching how
      // the entry shifts.
      gu.SetUIBlendType(_blendType, _texBlend, _texLightMap, _texDetailMap,
        _CurPS.x - _px, _CurPS.y + _py, _detailTileS, _detailTileX, _detailTileY);
    }
    gu.DrawTexture(this, _root._solidBG, _px, _py, _CurPS.width, _CurPS.height, _curColor, false, _UsingViewport);
    gu.DrawTexture(this, _root._iconBG, px - iouterSize, py - iouterSize, ix, gu._colorWhite, true, _UsingViewport, true);

    // A bar is drawn only for missions needing more than one step. A completed entry shows it
    // full, and state 2 shows it in monotone without the count.
    if(_item._isComplete != 0){
      if(_item._proto._requireValue2 > 1){
        if(_item._isComplete == 2){ //мқҙлҜё мҷ„лЈҢн•ң м•„мқҙн…ңмқ„ мһ¬нҷ•мқё. м—…лҚ°мқҙнҠён•ҳл©ҙ 0лҗЁ.
          gu._setMtrlUI = gu._mtrlUI_Monotone;
          gu._setMtrlUI.SetFloat("_Monotone", 0.75f);
          gu._setMtrlUI.SetFloat("_Luminosity", 1.0f);
          // Bar width is the panel width minus the left inset (x plus lx) and the right inset lx2.
          DrawProgress(_CurPS.x + _px + lx, _CurPS.y + _py + ly, _CurPS.width - (_CurPS.x + lx + lx2), 1.0f,
            _item._proto._requireValue2, _item._proto._requireValue2,
            lx3, ly3, pscale * 1.2f, false, false);
          gu._setMtrlUI = null;
        }
        else{
          DrawProgress(_CurPS.x + _px + lx, _CurPS.y + _py + ly, _CurPS.width - (_CurPS.x + lx + lx2), 1.0f,
            _item._proto._requireValue2, _item._proto._requireValue2,
            lx3, ly3, pscale * 1.2f, true, true);
        }
      }
    }
    else if(_item._proto._requireValue2 > 1){
      // In-progress fraction, e.g. _curV 3 of 10 gives 0.3, with "3/10"-style text from NumToStr.
      DrawProgress(_CurPS.x + _px + lx, _CurPS.y + _py + ly, _CurPS.width - (_CurPS.x + lx + lx2), (float)_curV / (float)_item._proto._requireValue2,
        _curV, _item._proto._requireValue2,
        lx3, ly3, pscale * 1.2f, true, true);
    }

    if(_item._isComplete != 0 && _item._isComplete != 2){
      Color c1 = gu._colorWhite;
      effectIconBG eff = _root._effectComplete;
      // Each layer takes its alpha and scale from the effect's curves at its own timer.
      // Server-updated entries use _tex1 and the rest use _tex2.
      c1.a = eff._alpha.Evaluate(_completeAdvTime1);
      gu._mtrlUI_IconEffect.SetColor ("_EffectColor1", c1);
      gu._mtrlUI_IconEffect.SetTexture("_EffectTex1", _item._isComplete == -1 ? eff._tex1 : eff._tex2);
      gu._mtrlUI_IconEffect.SetFloat("_EffectTexScale1", eff._scale.Evaluate(_completeAdvTime1));
      gu._mtrlUI_IconEffect.SetFloat("_EffectTexRot1", _completeRot1);

      c1.a = eff._alpha.Evaluate(_completeAdvTime2);
      gu._mtrlUI_IconEffect.SetColor ("_EffectColor2", c1);
      gu._mtrlUI_IconEffect.SetTexture("_EffectTex2", _item._isComplete == -1 ? eff._tex1 : eff._tex2);
      gu._mtrlUI_IconEffect.SetFloat("_EffectTexScale2", eff._scale.Evaluate(_completeAdvTime2));
      gu._mtrlUI_IconEffect.SetFloat("_EffectTexRot2", _completeRot2);

      gu._mtrlUI_IconEffect.SetFloat("_rW", 1.0f);
      gu._setMtrlUI = gu._mtrlUI_IconEffect;
      gu.DrawTexture(this, _root._completeEffBG, px, py, ix, _curColor, true, _UsingViewport, false);
      // The material override is cleared on both branches so the icon below draws with the default
      // material.
      gu._setMtrlUI = null;
    }
    else{
      gu._setMtrlUI = null;
    }
    if(_item._proto._img != null){
      gu.DrawTexture(this, _item._proto._img, px, py, ix, _curColor, true, _UsingViewport, true);

      float scaleValue = pscale * _item._proto._valueScale;
      // The prototype's value string is drawn above the icon's anchor point, lifted by the scaled
      // glyph height of the first number sprite.
      if(_item._proto._value.Length > 0) uim.DrawNumber(uim._num04, _item._proto._value,
                            _CurPS.x + px + itx, _CurPS.y + py + ity - (scaleValue*uim._num04[0]._th),
                            uim._num04ax, 0, scaleValue, -1, _item._proto._valueColor * _CurColor, _UsingViewport, false);
    }

    // Only ids 1000 to 1040 in steps of 10 get a timer. Other ids in the range keep dT at 0, show
    // no countdown, and still get the _textC3/_textC4 colors.
    if(_item._protoID >= 1000 && _item._protoID < 2000) //мқјмқј лҜём…ҳмқҳ мӢңк°„ н‘ңмӢң~
    {
      int dT = 0;
      int dL = 0;
      if(_item._protoID == 1000){
        dT = netPeer._daily1Time;
        // Timer length in milliseconds: 6 hours for the first daily mission and 24 hours for the
        // others.
        dL = 6 * 3600 * 1000;
      }
      else if(_item._protoID == 1010){
        dT = netPeer._daily2Time;
        dL = 24 * 3600 * 1000;
      }
      else if(_item._protoID == 1020){
        dT = netPeer._daily3Time;
        dL = 24 * 3600 * 1000;
      }
      else if(_item._protoID == 1030){
        dT = netPeer._daily4Time;
        dL = 24 * 3600 * 1000;
      }
      else if(_item._protoID == 1040){
        dT = netPeer._daily5Time;
        dL = 24 * 3600 * 1000;
      }

      if(dT != 0 && _item._isComplete != -1)
      {
        int leftT; //лӮҳлЁём§Җ мһҗмқҙмҠӨн…ңнҢ©. л°ҖлҰ¬м„ём»Ё.
        if(dT != 0){
          // Remaining milliseconds are clamped below the timer length, then turned into seconds,
          // with a floor of 0. E.g. 7,500,000 ms gives 7500 s, which shows as "02h05m".
          leftT = dT - netPeer._sysTickCount;
          if(leftT >= dL) leftT = dL - 1;
          leftT /= 1000;
          if(leftT < 0) leftT = 0;
        }
        else{
          leftT = 0;
        }

        if(leftT > 0)
        {
          // Under an hour it shows minutes and seconds, e.g. 125 s gives "02m05s". With zero
          // minutes, the seconds-only format string is used.
          if(leftT < 3600){
            int min = leftT / 60;
            int sec = leftT % 60;
            _strTime = string.Format("{0:00}m{1:00}s", min, sec);
            _strTime2 = (min > 0 ? string.Format(_s_time_2, min, sec) : string.Format(_s_time_22, sec));
          }
          else{
            int hour	= leftT / 3600;
            int min		= leftT / 60 % 60;
            _strTime = string.Format("{0:00}h{1:00}m", hour, min);
            _strTime2 = string.Format(_s_time_1, hour, min);
          }
        }

        if(leftT > 0)
        {
          float scaleValue = pscale * _item._proto._valueScale;
          uim.DrawNumber(uim._num04, _strTime,
                                _CurPS.x + px + itx, _CurPS.y + py + ity - (scaleValue*uim._num04[0]._th),
                                uim._num04ax, 0, scaleValue, -1, _item._proto._valueColor * _CurColor, _UsingViewport, true);
          gu.DrawTextShadow(_strTime2, gu._rectZero, _CurPS.x + _px + ix3, _CurPS.y + _py + iy3, fsize1, TextAnchor.UpperRight, _root._textC1, false, false, false, FontStyle.Italic);
        }
        else{
          // An expired timer resets a completed daily entry, including state 2, to 0 so it shows
          // as available again.
          if(_item._isComplete > 0) _item._isComplete = 0;
        }
      }

      DrawTextShadow(_s_item_name, _px + ix1, _py + iy1, fsize1, TextAnchor.UpperLeft, _root._textC3, false, false);
      DrawTextShadow(_s_item_desc, _px + ix2, _py + iy2, fsize2, TextAnchor.UpperLeft, _root._textC4, false, false);
    }
    else{
      DrawTextShadow(_s_item_name, _px + ix1, _py + iy1, fsize1, TextAnchor.UpperLeft, _root._textC1, false, false);
      DrawTextShadow(_s_item_desc, _px + ix2, _py + iy2, fsize2, TextAnchor.UpperLeft, _root._textC2, false, false);
    }

    // The draw state is set at the end of each draw, P2 while this item holds the lock and N
    // otherwise. LateUpdate reads it to drive the press animation.
    SetDrawBtnStat(_lockButton == this ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_N);
  }
}
