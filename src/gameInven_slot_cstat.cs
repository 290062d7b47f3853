/*
 * Shows the current character's stat panel inside the inventory window. Awake loads the two
 * background textures and rescales the layout constants. OnEnable and LateUpdate fetch the
 * character and its equipment-adjusted stats through GetCharAbility. While the slot is shown,
 * LateUpdate builds the label and value text elements once, guarded by _wasCreated, and destroys
 * them when the slot is hidden, closed or disabled, or when uim._resetDependentDevice is set.
 * DrawItem then draws the backgrounds and the animated level, HP, MP and exp bars. When
 * _prevShowStat2 is set, it also draws a second section listing each stat with icons of the items
 * that contribute to it.
 */
using System;
using UnityEngine;

// item slot control
public class gameInven_slot_cstat : gameInven_slot_item
{
    /// <summary>
    /// Background for the top section, drawn at _root._chatStatHeight1; _bgStat2 is drawn below it
    /// only when _prevShowStat2 is set.
    /// </summary>
    public Texture _bgStat1;
    public Texture _bgStat2;

    /// <summary>
    /// Awake uses these to load the textures from a bundle when bundle loading is on or the texture
    /// was left unassigned.
    /// </summary>
    public bundleEleName _bgStat1Name;
    public bundleEleName _bgStat2Name;

    [NonSerialized]
    public bool _prevShowStat2;

    /// <summary>
    /// Animation progress for the level, exp, HP and MP bars, carried across frames; each Draw*
    /// method adds a step per frame, and OnEnable zeroes them so the bars fill again each time the
    /// panel is enabled.
    /// </summary>
    private float _advLev;
    private float _advExp;
    private float _advHP;
    private float _advMP;

    private float _physical;    // 힘
    private float _mental;      // 마력
    private float _attPoint;    // 공격력
    private float _dex;  // 민첩성
    private float _moveSpeed;   // 이동속도
    private float _attSpeed;    // 공격속도
    private float _critical;    // 크리티컬
    private float _accuracy;    // 명중
    private float _freeze;      // 빙결
    private float _infection;   // 감염
    private float _luck;    // 행운
    /// <summary>
    /// Filled by ref from itemData.SetAbility together with the stats above.
    /// </summary>
    private int _caLevel;       // 결투장 레벨

    /// <summary>
    /// Base attack for the attack row: the class proto's _attackWeight times the level proto's
    /// _baseStr, computed in GetCharAbility.
    /// </summary>
    private float _curStr;

    /// <summary>
    /// Makes LateUpdate call GetCharAbility at most once for this component, and only once the root
    /// is the inventory scene.
    /// </summary>
    private bool _getCharAbility = false;
    /// <summary>
    /// Current character, its level proto and its class proto; DrawItem draws nothing while _c or
    /// _l is null.
    /// </summary>
    private charData _c;
    private protoLevel _l;
    private protoMob _m;
    /// <summary>
    /// Vertical scale for the second background, computed on the first draw with _prevShowStat2
    /// set; zero means not yet computed.
    /// </summary>
    private float _s;

    /// <summary>
    /// Icon draw scale, set in Awake to 0.38 times the current UI scale.
    /// </summary>
    private float _itemScale;
    /// <summary>
    /// Awake replaces this with GetUIScale(4 * 0.38), that is GetUIScale(1.52), so the frame
    /// padding shrinks with the icon scale.
    /// </summary>
    private float _itemBGOuter = 4.0f; // 88 = 80 + 4 + 4;

    /// <summary>
    /// True while the text render targets exist, so they are built once per show rather than every
    /// frame, and are not destroyed twice.
    /// </summary>
    private bool _wasCreated = false;

    /// <summary>
    /// Text elements built in LateUpdate and released in DestroyRT; the 1xx set labels the top
    /// section and the 2xx set the stat rows, where each *_1 entry holds the base value beside its
    /// total.
    /// </summary>
    public TextEffectEleRT _nameRT;
    public TextEffectEleRT _itemRT101;
    public TextEffectEleRT _itemRT102;
    public TextEffectEleRT _itemRT103;
    public TextEffectEleRT _itemRT104;
    public TextEffectEleRT _itemRT105;
    public TextEffectEleRT _itemRT106;

    public TextEffectEleRT _itemRT201;
    public TextEffectEleRT _itemRT201_1;
    public TextEffectEleRT _itemRT202;
    public TextEffectEleRT _itemRT202_1;
    public TextEffectEleRT _itemRT211;
    public TextEffectEleRT _itemRT211_1;
    public TextEffectEleRT _itemRT203;
    public TextEffectEleRT _itemRT203_1;
    public TextEffectEleRT _itemRT203_2;
    public TextEffectEleRT _itemRT204;
    public TextEffectEleRT _itemRT205;
    public TextEffectEleRT _itemRT206;
    public TextEffectEleRT _itemRT207;
    public TextEffectEleRT _itemRT208;
    public TextEffectEleRT _itemRT209;
    public TextEffectEleRT _itemRT210;

    /// <summary>
    /// Layout offsets in unscaled UI units, rescaled once in Awake when SetCurUIScale returns true.
    /// </summary>
    private float _statX = 15;
    private float _statNameY = 50;
    private float _statLevelY = 100;
    private float _statLevelNumY = 7;
    private float _statHP = 200;
    private float _statMP = 300;
    private float _statExpY = 400;
    private float _statSkillPointY = 497;
    private float _statSHonorY = 590;

    /// <summary>
    /// Spacing values named after their unscaled number; after Awake rescales them, _84, for
    /// example, holds GetUIScale(84) and is the width of one icon slot.
    /// </summary>
    private float _3 = 3;
    private float _15 = 15;
    private float _20 = 20;
    private float _22 = 22;
    private float _24 = 24;
    private float _26 = 26;
    private float _29 = 29;
    private float _30 = 30;
    private float _32 = 32;
    private float _34 = 34;
    private float _80 = 80;
    private float _84 = 84;
    private float _96 = 96;
    private float _105 = 105;
    private float _120 = 120;

    /// <summary>
    /// Releases every text element that LateUpdate can build; an element added there needs a
    /// matching line here, or it is left undestroyed when the slot hides.
    /// </summary>
    private void DestroyRT()
    {
        _nameRT.Destroy();
        _itemRT101.Destroy();
        _itemRT102.Destroy();
        _itemRT103.Destroy();
        _itemRT104.Destroy();
        _itemRT105.Destroy();
        _itemRT106.Destroy();

        _itemRT201.Destroy();
        _itemRT201_1.Destroy();
        _itemRT202.Destroy();
        _itemRT202_1.Destroy();
        _itemRT211.Destroy();
        _itemRT211_1.Destroy();
        _itemRT203.Destroy();
        _itemRT203_1.Destroy();
        _itemRT203_2.Destroy();
        _itemRT204.Destroy();
        _itemRT205.Destroy();
        _itemRT206.Destroy();
        _itemRT207.Destroy();
        _itemRT208.Destroy();
        _itemRT209.Destroy();
        _itemRT210.Destroy();
    }

    public override bool Close(bool sort)
    {
        // Runs whether or not the elements were created, before the base close.
        DestroyRT();

        return base.Close(sort);        // ItemBtn
    }

    private void Awake()
    {
        // A texture is loaded when bundle loading is on, replacing any inspector value, or when
        // nothing was assigned; an invalid or missing name leaves it as is.
        if (_isBundleLoad || _bgStat1 == null)
        {
            if (_bgStat1Name != null && _bgStat1Name.IsValid())
            {
                _bgStat1 = (Texture)wwwManager.Load(_bgStat1Name.GetBundle(_defBundle), _bgStat1Name._name, wwwLoadType.Texture);
            }
        }

        if (_isBundleLoad || _bgStat2 == null)
        {
            if (_bgStat2Name != null && _bgStat2Name.IsValid())
            {
                _bgStat2 = (Texture)wwwManager.Load(_bgStat2Name.GetBundle(_defBundle), _bgStat2Name._name, wwwLoadType.Texture);
            }
        }

        // Only when SetCurUIScale returns true are the offsets converted; otherwise they keep
        // their unscaled values.
        if (SetCurUIScale())
        {
            _statX = GetUIScale(_statX);
            _statNameY = GetUIScale(_statNameY);
            _statLevelY = GetUIScale(_statLevelY);
            _statLevelNumY = GetUIScale(_statLevelNumY);
            _statHP = GetUIScale(_statHP);
            _statMP = GetUIScale(_statMP);
            _statExpY = GetUIScale(_statExpY);
            _statSkillPointY = GetUIScale(_statSkillPointY);
            _statSHonorY = GetUIScale(_statSHonorY);

            _3 = GetUIScale(_3);
            _15 = GetUIScale(_15);
            _20 = GetUIScale(_20);
            _22 = GetUIScale(_22);
            _24 = GetUIScale(_24);
            _26 = GetUIScale(_26);
            _29 = GetUIScale(_29);
            _30 = GetUIScale(_30);
            _32 = GetUIScale(_32);
            _34 = GetUIScale(_34);
            _80 = GetUIScale(_80);
            _84 = GetUIScale(_84);
            _96 = GetUIScale(_96);
            _105 = GetUIScale(_105);
            _120 = GetUIScale(_120);
        }

        // Computed on every Awake, independent of the scaling branch above.
        _itemScale = _CurUIScale * 0.38f;
        _itemBGOuter = GetUIScale(_itemBGOuter * 0.38f);
    }

    private void OnEnable()
    {
        // Zeroing the progress makes each bar grow from empty again on every enable.
        _advLev = 0;
        _advExp = 0;
        _advHP = 0;
        _advMP = 0;

        // _root may still be null on the first enable, so the fetch is then left to LateUpdate.
        if (_root!=null && _root._sceneInven)
        {
            GetCharAbility();
            
        }
    }

    private void OnDisable()
    {
        if (_wasCreated)
        {
            _wasCreated = false;
            DestroyRT();
        }
    }

    /// <summary>
    /// Reads the current character, and SetAbility fills the stat fields by ref from its class,
    /// level and equipped part ids. A true result raises netPeer's _statUpdate flag. If there is no
    /// character, the fields keep their previous values and _l can stay null, which keeps DrawItem
    /// from drawing.
    /// </summary>
    private void GetCharAbility()
    {
        _c = netPeer._this.GetCurCharData();
        if (_c != null)
        {
            // 착용중인 아이템으로 적용
            if (itemData.SetAbility((int)_c._class, (int)_c._level, SceneControl._control._myEquipAvatarParts,
                ref _physical, ref _mental, ref _attPoint, ref _dex, ref _moveSpeed, ref _attSpeed, ref _critical, ref _accuracy,
                ref _freeze, ref _infection, ref _luck, ref _caLevel))
            {
                // 자신의 능력치 변경 천신호 호출
                netPeer._this._statUpdate = true;
            }

            // The class proto and the level proto give the base attack used in the attack row.
            _m = gProto._this.GetProtoMob(_c._class);
            _l = _c._protoLevel;
            _curStr = _m._attackWeight * _l._baseStr;
        }
    }

    private void LateUpdate()
    {
        // Unlike OnEnable, this reads _root without a null check.
        if (!_getCharAbility && _root._sceneInven)
        {
            _getCharAbility = true;
            GetCharAbility();
        }

        // Parsed as (!_Show && _wasCreated) || reset, so a device reset destroys the elements even
        // while shown; _wasCreated becomes false and the next block rebuilds them in the same
        // frame.
        if (!_Show && _wasCreated || uim._resetDependentDevice)
        {
            _wasCreated = false;
            DestroyRT();
        }

        // Built once per show; if _c is still null, creation waits for a later frame.
        if (_Show && !_wasCreated && _c != null)
        {
            _wasCreated = true;

            _nameRT._text = _c._name;
            makeTextEffect.Make(gameObject, _nameRT);

            _itemRT101._text = LanguageManager.getText("inven_info_101");
            // With option_win._typeTextRT2 set, only _text is assigned and no render target is
            // made, and DrawText then draws the plain text when _rt is null.
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT101);
            _itemRT102._text = LanguageManager.getText("inven_info_102");
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT102);
            _itemRT103._text = LanguageManager.getText("inven_info_103");
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT103);
            _itemRT104._text = LanguageManager.getText("inven_info_104");
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT104);
            _itemRT105._text = LanguageManager.getText("inven_info_105");
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT105);
            _itemRT106._text = LanguageManager.getText("inven_info_106");
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT106);

            // Totals add the equipment bonus to the level base and truncate to int, e.g. _baseHP
            // 500 with _physical 120.7 shows 620, while the *_1 row shows 500.
            _itemRT201._text = string.Format(LanguageManager.getText("inven_info_201"), (int)(_l._baseHP + _physical));
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT201);
            _itemRT201_1._text = string.Format(LanguageManager.getText("inven_info_201_1"), (int)_l._baseHP);
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT201_1);
            _itemRT202._text = string.Format(LanguageManager.getText("inven_info_202"), (int)(_l._baseMP + _mental));
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT202);
            _itemRT202_1._text = string.Format(LanguageManager.getText("inven_info_202_1"), (int)_l._baseMP);
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT202_1);
            _itemRT211._text = string.Format(LanguageManager.getText("inven_info_211"), (int)(_l._baseDex + _dex));
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT211);
            _itemRT211_1._text = string.Format(LanguageManager.getText("inven_info_211_1"), (int)_l._baseDex);
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT211_1);
            // Attack total is the base attack from GetCharAbility plus the equipment attack
            // points.
            _itemRT203._text = string.Format(LanguageManager.getText("inven_info_203"), (int)(_curStr + _attPoint));
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT203);
            _itemRT203_1._text = string.Format(LanguageManager.getText("inven_info_203_1"), (int)_curStr);
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT203_1);
            _itemRT203_2._text = LanguageManager.getText("inven_info_203_2");
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT203_2);

            // These rows pass the raw summed values to gu.ItemNumToStr with their stat type, which
            // does the formatting.
            _itemRT204._text = gu.ItemNumToStr(statType.critical, LanguageManager.getText("inven_info_204"), _critical);
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT204);
            _itemRT205._text = gu.ItemNumToStr(statType.attAccuracy, LanguageManager.getText("inven_info_205"), _accuracy);
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT205);
            _itemRT206._text = gu.ItemNumToStr(statType.attSpeed, LanguageManager.getText("inven_info_206"), _attSpeed);
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT206);
            _itemRT207._text = gu.ItemNumToStr(statType.moveSpeed, LanguageManager.getText("inven_info_207"), _moveSpeed);
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT207);
            // Infection, freeze and luck pass the value minus 1, so 1 is shown as 0 and 1.15 is
            // passed as 0.15.
            _itemRT208._text = gu.ItemNumToStr(statType.infection, LanguageManager.getText("inven_info_208"), _infection - 1);
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT208);
            _itemRT209._text = gu.ItemNumToStr(statType.freeze, LanguageManager.getText("inven_info_209"), _freeze - 1);
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT209);
            _itemRT210._text = gu.ItemNumToStr(statType.luck, LanguageManager.getText("inven_info_210"), _luck - 1);
            if (!option_win._typeTextRT2)
                makeTextEffect.Make(gameObject, _itemRT210);
        }

        // The base update runs after the text elements for this frame are ready.
        base.LateUpdate();
    }

    /// <summary>
    /// Walks the equipped part ids and takes the first item of the given type that fits the
    /// character. An item fits when its class is 0 or matches, and when its _charID is 0 or
    /// matches. If that item has an ability for the stat, x moves left one slot and its icon is
    /// drawn there. Because x is passed by ref, successive calls pack icons right to left.
    /// </summary>
    private void DrawIcon1(itemType type, statType stat, ref float x, float y)
    {
        charData charData = netPeer._this.GetCurCharData();
        if (charData == null)
            return;

        for (int j = 0, cj = SceneControl._control._myEquipAvatarParts.Length; j < cj; j++)
        {
            // Zero marks an empty equipment slot.
            if (SceneControl._control._myEquipAvatarParts[j] == 0)
                continue;

            itemData tmpItemData = netPeer._this.GetItem(SceneControl._control._myEquipAvatarParts[j]);
            if (tmpItemData == null)
                continue;
            if (tmpItemData._proto._class != 0 && tmpItemData._proto._class != charData._class)
                continue;
            if (tmpItemData._charID != 0 && tmpItemData._charID != charData._id)
                continue;

            if (tmpItemData._proto._itemType == type)
            {
                float abilityVal = 0;
                float abilityPerVal = 0;

                if (itemData.GetItemAbility(tmpItemData, stat, ref abilityVal, ref abilityPerVal))
                {
                    x -= _84;
                    gu._v1 = abilityVal;
                    gu._v2 = abilityPerVal;

                    gu.DrawGameItem(itemDrawType.Stat, stat, tmpItemData, x, y, _itemScale, _curColor, true, _UsingViewport, true, false);
                }
                // Stops at the first item of the type even when it has no ability for this stat,
                // so each call draws at most one icon.
                break;
            }
        }
    }
    /// <summary>
    /// Scans every item the player holds, not only the equipped ones, with the same class and
    /// character filters. There is no break, so each matching item with an ability for the stat
    /// adds its own icon, moving x left by one slot each time.
    /// </summary>
    private void DrawIcon2(itemType type, statType stat, ref float x, float y)
    {
        charData charData = netPeer._this.GetCurCharData();
        if (charData == null)
            return;

        foreach (itemData it in netPeer._this._listItemData)
        {
            if (it._proto._itemType == type)
            {
                if (it._proto._class != 0 && it._proto._class != charData._class)
                    continue;
                if (it._charID != 0 && it._charID != charData._id)
                    continue;
                // Skill items count only when their id is one of the three saved skill slot ids.
                if (type == itemType.skill) // 스킬 착용 테스트
                {
                    if (it._itemID != SaveData._SKILL01_id && it._itemID != SaveData._SKILL02_id && it._itemID != SaveData._SKILL03_id)
                        continue;
                }

                float abilityVal = 0;
                float abilityPerVal = 0;

                if (itemData.GetItemAbility(it, stat, ref abilityVal, ref abilityPerVal))
                {
                    x -= _84;
                    gu._v1 = abilityVal;
                    gu._v2 = abilityPerVal;

                    gu.DrawGameItem(itemDrawType.Stat, stat, it, x, y, _itemScale, _curColor, true, _UsingViewport, true, false);
                }
            }
        }
    }

    /// <summary>
    /// Draws bgCount empty frames to the left of x, one slot apart. It then draws avatar icons over
    /// them in a fixed type order, so the first matching type takes the rightmost slot. E.g. x 500,
    /// _84 84, bgCount 4 puts frames at 416, 332, 248 and 164 (each minus _itemBGOuter), and the
    /// first icon lands at 416.
    /// </summary>
    private void DrawIcon1A(statType stat, ref float x, float y, int bgCount)
    {
        for (int i = 1; i <= bgCount; i++)
        {
            gu.DrawTexture(_root._iconBG1, x - _itemBGOuter - _84 * i, y - _itemBGOuter, _itemScale, gu._colorWhite, true, _UsingViewport, true);
        }
        DrawIcon1(itemType.avatarCot, stat, ref x, y);
        DrawIcon1(itemType.avatarPan, stat, ref x, y);
        DrawIcon1(itemType.avatarFot, stat, ref x, y);
        DrawIcon1(itemType.avatarGlv, stat, ref x, y);
        DrawIcon1(itemType.avatarRing, stat, ref x, y);
        DrawIcon1(itemType.avatarHar, stat, ref x, y);
        DrawIcon1(itemType.avatarWep, stat, ref x, y);
    }
    /// <summary>
    /// Same frame layout as DrawIcon1A, but for the five passive types; each type may add several
    /// icons.
    /// </summary>
    private void DrawIcon2A(statType stat, ref float x, float y, int bgCount)
    {
        for (int i = 1; i <= bgCount; i++)
        {
            gu.DrawTexture(_root._iconBG1, x - _itemBGOuter - _84 * i, y - _itemBGOuter, _itemScale, gu._colorWhite, true, _UsingViewport, true);
        }
        DrawIcon2(itemType.passive1, stat, ref x, y);
        DrawIcon2(itemType.passive2, stat, ref x, y);
        DrawIcon2(itemType.passive3, stat, ref x, y);
        DrawIcon2(itemType.passive4, stat, ref x, y);
        DrawIcon2(itemType.passive5, stat, ref x, y);
    }

    /// <summary>
    /// The step t * maxLevel / curLevel fills low levels faster, e.g. maxLevel 50, curLevel 10, t
    /// 0.0032 gives 0.016 per frame; LerpSin then eases the progress.
    /// </summary>
    private void DrawLevel(float x, float y, float w, float t, int curLevel, int maxLevel)
    {
        var um = UIManagerGame._this;

        _advLev += t * maxLevel / curLevel;
        float advVal = gu.LerpSin(_advLev);

        // Leaves room at the right for the level number: 80 units below level 10, 105 for levels
        // 10 to 19 and 120 from level 20.
        float nw = w;
        if (curLevel >= 20)
        {
            nw -= _120;
        }
        else if (curLevel >= 10)
        {
            nw -= _105;
        }
        else
        {
            nw -= _80;
        }

        um.DrawIndicator(um._barB, x, y + _30, 1, nw, _CurColor, _UsingViewport);
        // The green bar's full length is curLevel / maxLevel of the shortened width, and the
        // number counts up as advVal * curLevel.
        um.DrawIndicator(um._barG, x, y + _30, advVal, (int)((float)curLevel / maxLevel * nw), _CurColor, _UsingViewport);

        um.DrawNumber(um._num02, gu.NumToStr((int)(advVal * curLevel)), x + w, y + _statLevelNumY, um._num02ax, 10, -1, _CurColor, _UsingViewport, false);
    }

    private void DrawExp(float x, float y, float w, float t, charData charData)
    {
        var um = UIManagerGame._this;

        // Exp earned within the current level, e.g. _exp 1600 with _stExp 1000 gives 600; with
        // _needExp 2000 the green bar spans 0.3 of w - 1.
        long exp = charData._exp - charData._protoExp._stExp;
        _advExp += t * charData._protoExp._needExp / exp;
        float advVal = gu.LerpSin(_advExp);

        um.DrawIndicator(um._barB, x, y + _22, 1, w, _CurColor, _UsingViewport);
        um.DrawIndicator(um._barG, x, y + _22, advVal, (int)((float)exp / charData._protoExp._needExp * (w - 1)), _CurColor, _UsingViewport);

        // The count-up applies to the total exp, shown against the level's _totalExp.
        um.DrawNumber(um._num01, gu.NumToStr((long)(advVal * charData._exp), charData._protoExp._totalExp, true), x + w, y, um._num01ax, 10, 0.7f, -1, _CurColor, _UsingViewport, true);
    }

    private void DrawHP(float x, float y, float w, float t, float curHP, float maxHP, int addHP)
    {
        var um = UIManagerGame._this;

        // The step t * maxHP / curHP is clamped to 0..1 for the bar. When curHP is 0, float
        // division makes the step infinite, the clamp holds it at 1, and the green bar is skipped.
        _advHP += t * maxHP / curHP;
        float advVal = _advHP;
        if (advVal < 0)
        {
            advVal = 0;
        }
        else if (advVal > 1)
        {
            advVal = 1;
        }

        um.DrawIndicator(um._barB, x, y + _26, 1, w, _CurColor, _UsingViewport);
        if (curHP > 0)
        {
            um.DrawIndicator(um._barG, x, y + _26, advVal, (int)(curHP / maxHP * w), _CurColor, _UsingViewport);
        }

        // Eased for the number only, which counts up to maxHP; a positive equipment bonus is
        // appended, e.g. maxHP 620 and addHP 120 end as "620 (+120)".
        advVal = gu.LerpSin(advVal);
        string str = gu.NumToStr((int)(maxHP * advVal), true);
        if (addHP > 0)
        {
            str += " (+" + ((int)(addHP * advVal)).ToString() + ")";
        }
        um.DrawNumber(um._num01, str, x + w, y, um._num01ax, 10, 0.86f, -1, _CurColor, _UsingViewport, false);
    }

    /// <summary>
    /// Same scheme as DrawHP, applied to MP and the _mental bonus.
    /// </summary>
    private void DrawMP(float x, float y, float w, float t, float curMP, float maxMP, int addMP)
    {
        var um = UIManagerGame._this;

        _advMP += t * maxMP / curMP;
        float advVal = _advMP;
        if (advVal < 0)
        {
            advVal = 0;
        }
        else if (advVal > 1)
        {
            advVal = 1;
        }

        um.DrawIndicator(um._barB, x, y + _26, 1, w, _CurColor, _UsingViewport);
        if (curMP > 0)
        {
            um.DrawIndicator(um._barG, x, y + _26, advVal, (int)(curMP / maxMP * w), _CurColor, _UsingViewport);
        }

        advVal = gu.LerpSin(advVal);
        string str = gu.NumToStr((int)(maxMP * advVal), true);
        if (addMP > 0)
        {
            str += " (+" + ((int)(addMP * advVal)).ToString() + ")";
        }
        um.DrawNumber(um._num01, str, x + w, y, um._num01ax, 10, 0.86f, -1, _CurColor, _UsingViewport, false);
    }

    public override void DrawItem(bool Draw)
    {
        if (!Draw)
            return;

        // Nothing is drawn until GetCharAbility has found a character and its level proto.
        if (_l == null || _c == null)
            return;

        gu.DrawTexture(this, _bgStat1, 0, 0, _PosSize.width, _root._chatStatHeight1, _curColor, false, _UsingViewport);
        if (_prevShowStat2)
        {
            // The scale is fixed from the first draw, so later changes to _chatStatHeight2 do not
            // resize this background.
            if (_s == 0)
                _s = (float)_root._chatStatHeight2 / _bgStat2.height;
            gu.DrawTexture(this, _bgStat2, 0, _root._chatStatHeight1, _PosSize.width, _s * _bgStat2.height, _curColor, false, _UsingViewport);
        }

        gu._setMtrlUI.SetTexture("_AlphaTex", null); // 알파 텍스처 초기화

        var um = UIManagerGame._this;

        // px and py are offsets within the slot, and cx and cy add the slot's screen position.
        // Bars, icons and numbers use the screen values, while text and textures drawn with this
        // as owner use the slot offsets.
        float px = _px;
        float py = _py;
        float cdw = _px + _CurPS.width * 0.5f;
        float cx = _CurPS.x + px;
        float cy = _CurPS.y + py;
        float dt = gu._uiDeltaTime;

        float curHP = 0, curMP = 0;
        float maxHP = _l._baseHP + _physical;
        float maxMP = _l._baseMP + _mental;
        // Outside the _inGame2 status the bars show full; in game they read the local player's
        // character, and stay at 0 when it is missing or dead.
        if (netPeer._status != ClientStatus._inGame2)
        {
            curHP = maxHP;
            curMP = maxMP;
        }
        else
        {
            charBase charBase = SceneGame.GetChar(netPeer._localPlayer._id);
            if (charBase != null && !charBase._isDeath)
            {
                curHP = charBase._stat1._curHP;
                curMP = charBase._stat1._curMP;
            }
        }

        // The bar spans the slot width minus a _statX margin on each side; sx and tx are its right
        // edge in screen and slot coordinates, where labels and numbers are right-aligned.
        float barWidth = _PosSize.width - _statX - _statX;
        float sx = cx + _statX + barWidth;
        float tx = px + _statX + barWidth;

        gu.DrawTextureC(this, _nameRT._rt, cdw, py + _statNameY, 1, _curColor, true, _UsingViewport, true);

        // Level and exp bars advance at 0.2 of the frame time, and HP and MP at 0.6, so HP and MP
        // fill three times faster.
        DrawLevel(cx + _statX, cy + _statLevelY, barWidth, dt * 0.2f, _c._level, gProto._this._maxLevel);
        DrawText(_itemRT101, tx, py + _statLevelY - _20, 1, _curColor, true, _UsingViewport, true);

        DrawHP(cx + _statX, cy + _statHP, barWidth, dt * 0.6f, curHP, maxHP, (int)_physical);
        DrawText(_itemRT102, tx, py + _statHP - _26, 1, _curColor, true, _UsingViewport, true);
        DrawMP(cx + _statX, cy + _statMP, barWidth, dt * 0.6f, curMP, maxMP, (int)_mental);
        DrawText(_itemRT103, tx, py + _statMP - _26, 1, _curColor, true, _UsingViewport, true);
        DrawExp(cx + _statX, cy + _statExpY, barWidth, dt * 0.2f, _c);
        DrawText(_itemRT104, tx, py + _statExpY - _26, 1, _curColor, true, _UsingViewport, true);


        DrawText(_itemRT105, tx, py + _statSkillPointY - _26, 1, _curColor, true, _UsingViewport, true);
        um.DrawNumber(um._num04, gu.NumToStr(_c._skillPoint, true), cx + _statX + _3 + barWidth, cy + _statSkillPointY, um._num04ax, 10, 1f, -1, _CurColor, _UsingViewport, false);

        DrawText(_itemRT106, tx, py + _statSHonorY - _26, 1, _curColor, true, _UsingViewport, true);
        um.DrawNumber(um._num04, gu.NumToStr(_c._honor, true), cx + _statX + _3 + barWidth, cy + _statSHonorY, um._num04ax, 10, 0.7f, -1, _CurColor, _UsingViewport, false);

        // ty (screen, for icons) and py (slot, for text) advance by the same amounts, so icons
        // keep their place below their labels; a new row must add to both.
        if (_prevShowStat2)
        {
            float ty = cy + _root._chatStatHeight1 + _32;
            py = py + _root._chatStatHeight1 + _29;
            DrawText(_itemRT201, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _29;
            py += _29;
            DrawText(_itemRT201_1, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _26;
            py += _26;
            // xx is reset to the right edge before each icon row, because the icon methods move it
            // left by one slot per icon drawn.
            float xx = sx + _15;
            // The last argument is the number of empty frames behind the row; it can differ from
            // the number of icons actually drawn.
            DrawIcon1A(statType.physical, ref xx, ty, 4);
            ty += _96;
            py += _96;
            DrawText(_itemRT202, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _29;
            py += _29;
            DrawText(_itemRT202_1, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _26;
            py += _26;
            xx = sx + _15;
            DrawIcon1A(statType.mental, ref xx, ty, 3);
            ty += _84;
            py += _84;
            xx = sx + _15;
            DrawIcon2A(statType.mentalMul, ref xx, ty, 1);
            ty += _96;
            py += _96;
            DrawText(_itemRT211, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _29;
            py += _29;
            DrawText(_itemRT211_1, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _26;
            py += _26;
            xx = sx + _15;
            DrawIcon1A(statType.dex, ref xx, ty, 4);
            ty += _96;
            py += _96;
            DrawText(_itemRT203, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _29;
            py += _29;
            DrawText(_itemRT203_1, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _26;
            py += _26;
            xx = sx + _15;
            DrawIcon1A(statType.attPoint, ref xx, ty, 2);
            ty += _84;
            py += _84;
            xx = sx + _15;
            DrawIcon2A(statType.attPointMul, ref xx, ty, 1);

            ty += _84;
            py += _84;
            xx = sx + _15;
            DrawText(_itemRT203_2, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _26;
            py += _26;
            xx = sx + _15;
            // The skill row draws its three frames inline and fills them from owned skill items
            // limited to the three saved skill ids.
            for (int i = 1; i <= 3; i++)
            {
                gu.DrawTexture(_root._iconBG1, xx - _itemBGOuter - _84 * i, ty - _itemBGOuter, _itemScale, gu._colorWhite, true, _UsingViewport, true);
            }
            DrawIcon2(itemType.skill, statType.attPointMul, ref xx, ty);

            ty += _96;
            py += _96;
            DrawText(_itemRT206, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _34;
            py += _34;
            xx = sx + _15;
            DrawIcon1A(statType.attSpeed, ref xx, ty, 2);
            ty += _84;
            py += _84;
            xx = sx + _15;
            DrawIcon2A(statType.attSpeed, ref xx, ty, 1);
            ty += _96;
            py += _96;
            DrawText(_itemRT207, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _34;
            py += _34;
            xx = sx + _15;
            DrawIcon1A(statType.moveSpeed, ref xx, ty, 2);
            ty += _84;
            py += _84;
            xx = sx + _15;
            DrawIcon2A(statType.moveSpeed, ref xx, ty, 1);
            ty += _96;
            py += _96;
            DrawText(_itemRT204, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _34;
            py += _34;
            xx = sx + _15;
            DrawIcon1A(statType.critical, ref xx, ty, 1);
            ty += _84;
            py += _84;
            xx = sx + _15;
            DrawIcon2A(statType.critical, ref xx, ty, 1);
            ty += _96;
            py += _96;
            DrawText(_itemRT205, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _34;
            py += _34;
            xx = sx + _15;
            DrawIcon1A(statType.attAccuracy, ref xx, ty, 1);
            ty += _84;
            py += _84;
            xx = sx + _15;
            DrawIcon2A(statType.attAccuracy, ref xx, ty, 1);

            ty += _96;
            py += _96;
            // Infection and freeze rows show only passive items, with no avatar row.
            DrawText(_itemRT208, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _34;
            py += _34;
            xx = sx + _15;
            DrawIcon2A(statType.infection, ref xx, ty, 1);
            ty += _96;
            py += _96;
            DrawText(_itemRT209, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _34;
            py += _34;
            xx = sx + _15;
            DrawIcon2A(statType.freeze, ref xx, ty, 1);
            ty += _96;
            py += _96;
            DrawText(_itemRT210, tx, py, 1, _curColor, true, _UsingViewport, true);
            ty += _34;
            py += _34;
            xx = sx + _15;
            DrawIcon1A(statType.luck, ref xx, ty, 1);
            ty += _84;
            py += _84;
            xx = sx + _15;
            DrawIcon2A(statType.luck, ref xx, ty, 1);
            ty += _96;
            py += _96;
        }
    }

    /// <summary>
    /// With a render target, its right edge is placed at x. Without one, the text is drawn with a
    /// shadow at the slot's screen position plus x. In that case the size is _fontSize times
    /// UIElement._UIscale, y moves down half a font size, and alignment comes from rt._textAlign.
    /// </summary>
    private void DrawText(TextEffectEleRT rt, float x, float y, float s, Color color, bool alpha, bool viewport, bool corr = false)
    {
        if (rt._rt != null)
            gu.DrawTexture(this, rt._rt, x - rt._rt.width, y, s, color, alpha, viewport, corr);
        else
        {
            float fontSize = rt._fontSize * UIElement._UIscale;
            gu.DrawTextShadow(rt._text, gu._rectZero, _CurPS.x + x, _CurPS.y + y + fontSize * 0.5f, (int)fontSize,
                rt._textAlign, color * rt._fgColor, false, corr, false, FontStyle.Normal);
        }
    }
}
