/*
 * Draws the player's status panel each frame: HP and MP bars with a lagging trail and a fading
 * heal overlay, a flashing low-HP warning tint, a pulsing _rec sprite, an experience bar clipped
 * by UV, and the level number. Start resolves the atlas entries, scales positions to the UI and
 * creates a fixed pool of sprite objects. Update hides the whole pool, then hands sprites out in
 * order through the _curSpr counter to RegIndicator, SetPS and DrawNumberLevel, and finishes with
 * UpdateMeshSprite. The panel fades and slides with game_control._this's hide progress, and the
 * character data is fetched again from netPeer until it exists.
 */
using UnityEngine;

public class game_condition : BtnBaseMeshSprite
{
  const float _alertCrit = 0.3f;      //피 부족시 경고 표시
  /// <summary>
  /// SetDmgEffect lifts _curRatioHP up to this 0.04 floor and asks the warning flash to restart.
  /// </summary>
  const float _someRatioHP = 0.04f;
  /// <summary>
  /// Passed to GetSmoothHP only while _curAniHPType is 1; other HP types pass 0.4.
  /// </summary>
  const float _decSpeedHP = 0.12f;    //피감소 speed
  const float _decSpeedMP = 0.1f;     //물감소 speed
  public atlasResType[] _bg_resType2;                 //status창 배경; 캐릭터 class별
  public atlasResType _rec_info;                      //망토
  public atlasResType _exp_info;                      //경험치바
  public float _recX, _recY;
  public float _expX, _expY, _expW;
  public float _levelX, _levelY;
  public atlasResType[] _hpF_info, _hpB_info;         //hp image
  public atlasResType[] _hpFs_info, _hpBs_info;       //hp sub image
  public float _hpX, _hpY, _hpW;
  public Color _colorHealingHP;
  public atlasResType[] _mpF_info, _mpB_info;         //mp image
  public atlasResType[] _mpFs_info, _mpBs_info;       //mp sub image
  public float _mpX, _mpY, _mpW;
  public Color _colorHealingMP;
///////////////////////////////////////////////////////////////////////////////
  SpriteGameObject[] _sprObj = new SpriteGameObject[27];
  /// <summary>
  /// Position captured after Init; Update adds the hide offset to this copy each frame, so offsets
  /// never accumulate in _PosSize.
  /// </summary>
  Rect _orgPosSize;

  AtlasSpriteEle _rec_atlas;
  AtlasSpriteEle _exp_atlas;
  AtlasSpriteEle[] _hpF_atlas, _hpB_atlas;
  AtlasSpriteEle[] _hpFs_atlas, _hpBs_atlas;
  AtlasSpriteEle[] _mpF_atlas, _mpB_atlas;
  AtlasSpriteEle[] _mpFs_atlas, _mpBs_atlas;
  /// <summary>
  /// -2 never draws the _rec sprite; -1 draws it idle; -0.9 up to 0 is a start delay; 0..1 is the
  /// pulse phase. Example: MP falls under 99%, -1 becomes -0.9, rising 0.5 per second it reaches 0
  /// after 1.8 s, then each pulse lasts 2 s.
  /// </summary>
  float _recC = -2;
  float _expC = -1;
  /// <summary>
  /// -1 never equals a clamped ratio, so the first frame always builds the exp UVs.
  /// </summary>
  float _oldExpRatio = -1;
  /// <summary>
  /// Exp bar quad UVs: corners 0 and 2 are set once in Start, corners 1 and 3 are stretched to the
  /// current ratio.
  /// </summary>
  Vector2[] _uv = new Vector2[4];

  bool _alertReset;
  /// <summary>
  /// _alertDir is 0 with no warning, 1 while fading down and -1 while fading back up; _curSpr is
  /// the next free pool slot.
  /// </summary>
  int _alertDir, _curSpr;
  /// <summary>
  /// HP animation type saved before the warning forces type 1, restored when the warning ends.
  /// </summary>
  int _preAlertHPType;
  float _alertAdv;
  float _alertSpeed;
  Color _alertColor;

  /// <summary>
  /// Heal overlay progress, set to 1 by AniHealingHP/MP and drained at 3 per second, so a flash
  /// lasts about a third of a second.
  /// </summary>
  float _advHealingHP, _advHealingMP;

  charBase _obj = null;
  charData _c = null;


  public void AniHealingHP() { _advHealingHP = 1.0f; }
  public void AniHealingMP() { _advHealingMP = 1.0f; }

  public void Init(GameObject gameObj, charBase obj)
  {
    transform.parent = gameObj.transform;
    _obj = obj;
    // _c may stay null here; Update keeps asking netPeer until data arrives.
    _c = netPeer._this ? netPeer._this.GetCurCharData() : null;
  }
  /// <summary>
  /// Restarts the warning state for a new character; unlike Init this needs netPeer._this to exist.
  /// </summary>
  public void SetChar(charBase obj)
  {
    _obj = obj;
    _alertDir = 0;
    _alertAdv = 0;
    _c = netPeer._this.GetCurCharData();
  }
  public void SetDmgEffect(charBase obj)
  {
    // Raises a very low HP ratio to the floor and makes the next low-HP frame restart the flash
    // from full.
    if(obj._stat1._curRatioHP < _someRatioHP)
    {
      obj._stat1._curRatioHP = _someRatioHP;
      _alertReset = true;
    }
  }
///////////////////////////////////////////////////////////////////////////////
  void OnDestroy()
  {
    // Pool sprites are separate game objects made in Start, so they are destroyed here along with
    // the panel.
    foreach(SpriteGameObject o in _sprObj)
      if(o != null) DestroyImmediate(o.gameObject);

    _sprObj = null;
  }
  public void Start()
  {
    AtlasName.Init(_rec_info, ref _rec_atlas);
    AtlasName.Init(_exp_info, ref _exp_atlas);
    AtlasName.Init(_hpF_info, ref _hpF_atlas); AtlasName.Init(_hpB_info, ref _hpB_atlas);
    AtlasName.Init(_hpFs_info, ref _hpFs_atlas); AtlasName.Init(_hpBs_info, ref _hpBs_atlas);
    AtlasName.Init(_mpF_info, ref _mpF_atlas); AtlasName.Init(_mpB_info, ref _mpB_atlas);
    AtlasName.Init(_mpFs_info, ref _mpFs_atlas); AtlasName.Init(_mpBs_info, ref _mpBs_atlas);

    // Scaling happens before Init_BtnBaseMeshSprite so that _orgPosSize captures the scaled
    // position.
    if(SetCurUIScale())
    {
      _PosSize.x = GetUIScale(_PosSize.x); _PosSize.y = GetUIScale(_PosSize.y);
      _recX = GetUIScale(_recX); _recY = GetUIScale(_recY);
      _expX = GetUIScale(_expX); _expY = GetUIScale(_expY); _expW = GetUIScale(_expW);
      _levelX = GetUIScale(_levelX); _levelY = GetUIScale(_levelY);
      _hpX = GetUIScale(_hpX); _hpY = GetUIScale(_hpY); _hpW = GetUIScale(_hpW);
      _mpX = GetUIScale(_mpX); _mpY = GetUIScale(_mpY); _mpW = GetUIScale(_mpW);
    }
    for(int i = 0, size = _sprObj.Length; i < size; ++i)
    {
      GameObject aObj = new GameObject("C");
      _sprObj[i] = aObj.AddComponent<SpriteGameObject>();
      _sprObj[i].Init(SceneBase._base._dummyObj.transform);
    }
    // Background follows the class: _class 1 selects entry 0; with no character data entry 0 is
    // used, so _bg_resType2 needs an entry for each class value.
    int level = netPeer._this != null && netPeer._this.GetCurCharData() != null ? netPeer._this.GetCurCharData()._class - 1 : 0;
    _bg_resType = new atlasResType[1]; _bg_resType[0] = _bg_resType2[level];

    if(netPeer._this != null)
    {
      if(netPeer._this._curZoneProtoID != 0)
      {
        protoZone protoZone = gProto._this.GetProtoZone(netPeer._this._curZoneProtoID);
        if(protoZone != null)
        {
          // The _rec sprite is enabled (from -2 to -1) only inside DS or IW zones.
          if(protoZone._zoneType == zoneType.DS ||
             protoZone._zoneType == zoneType.IW)
            _recC = -1;
        }
      }
    }

    Init_BtnBaseMeshSprite(false);
    _orgPosSize = _PosSize;

    // Heal colors start invisible, so the overlay bars stay hidden until AniHealingHP/MP is
    // called.
    _colorHealingHP.a = 0; _colorHealingMP.a = 0;
    _uv[0] = _exp_atlas._tex[0]; _uv[2] = _exp_atlas._tex[2];
  }
  void Update()
  {
    _curSpr = 0;
    // Only sprites registered again below are visible this frame.
    foreach(SpriteGameObject o in _sprObj)
      o.SetActive(false);

    //상태창 감추기 효과
    _CurColor.a *= (1.0f - game_control._this._HideAdv);
    _PosSize.y = _orgPosSize.y + game_control._this._HideAdvY1;
    SetCurPS(ref _CurPS, _PosSize);
    _ignUpdateCurPS = true;
    // The panel stops taking input once the hide fade drops its alpha below half.
    if(_CurColor.a < 0.5f) _Enable = false;
    else _Enable = true;

    if(_obj != null && _obj._stat1 != null)
    {
      stat_1 stat = _obj._stat1;
      if(_advHealingHP > 0.0f)
      {
        _advHealingHP -= gu._uiDeltaTime * 3.0f; if(_advHealingHP < 0) _advHealingHP = 0;
        _colorHealingHP.a = _advHealingHP;
      }
      if(_advHealingMP > 0.0f)
      {
        _advHealingMP -= gu._uiDeltaTime * 3.0f; if(_advHealingMP < 0) _advHealingMP = 0;
        _colorHealingMP.a = _advHealingMP;
      }
      bool alert = false;
      // Only 1 is forced below, so a 0 seen during the warning was set by stat_1 (a heal or a small
      // hit) and replaces the saved type.
      if(_alertDir == 0 || stat._curAniHPType == 0) _preAlertHPType = stat._curAniHPType;
      // Warning when HP is under 30% of max; the HP type is forced to 1 every such frame.
      if(stat._curHP < stat._maxHP * _alertCrit) 
      { 
        alert = true; 
        stat._curAniHPType = 1;
        if(_alertDir == 0 || _alertReset) 
        { 
          _alertReset = false;
          _alertDir = 1; 
          _alertAdv = 1; 
        }
        // Lower HP flashes faster, for example with max 1000 a current HP of 150 gives 300/150.075
        // ≈ 2.0, 290 gives about 1.03, and 50 gives about 6, clamped to 2.5; the 0.075 avoids
        // dividing by zero at 0 HP.
        _alertSpeed = (stat._maxHP * _alertCrit) / (stat._curHP + 0.075f); 
        if(_alertSpeed < 1.0f) _alertSpeed = 1.0f; else if(_alertSpeed > 2.5f) _alertSpeed = 2.5f;
      }
      _alertColor = _CurColor;
      // One cycle fades progress from 1 to 0, then back up past 1.1; it repeats while HP is still
      // low, otherwise the saved HP type returns.
      if(_alertDir != 0)
      {
        if(_alertDir == 1)
        {
          _alertAdv -= gu._uiDeltaTime * _alertSpeed;
          if(_alertAdv < 0.0f) { _alertAdv = 0; _alertDir = -1; }
        }
        else if(_alertDir == -1)
        {
          _alertAdv += gu._uiDeltaTime * _alertSpeed;
          if(_alertAdv > 1.1f) 
          {
            if(alert) _alertDir = 1;
            else { stat._curAniHPType = _preAlertHPType; _alertDir = 0; _alertAdv = 0; }
          }
        }
        if(_alertDir != 0)
        {
          float c0 = gu.LerpSin(_alertAdv);
          // Green and blue follow the LerpSin curve, and red stays 0.1 higher (capped at 1), so
          // the front bar tints toward red.
          _alertColor.b = _alertColor.g = c0; _alertColor.r = c0 + _decSpeedMP;
          if(_alertColor.r > 1.0f) _alertColor.r = 1.0f;
        }
      }

      // A true result means the HP display moved this frame; _showCurDmg is then set to 1 to show
      // the trail outside the warning.
      bool animated = stat.GetSmoothHP(_obj.getDeltaTime(), stat._curAniHPType == 1 ? _decSpeedHP : 0.4f);
      if(animated)
        _obj._showCurDmg = 1.0f;

      if(stat._curAniHPType == 1)
      {
        // The trail at _curAniHP1 is drawn when it differs from the front value or is near zero;
        // it is shifted 1 unit right and narrowed, except near zero.
        if(stat._curAniHP1 < 0.001f || stat._curAniHP1 != stat._curAniHP2)
        {
          float advX = 1.0f; if(stat._curAniHP1 < 0.001f) advX = 0.0f;
          UIManagerGame._this.RegIndicator(_sprObj, _hpB_atlas, _hpBs_atlas, GetCurLayerMesh() + 1, 
            _CurPS.x + _hpX + advX, _CurPS.y + _hpY, stat._curAniHP1, _hpW - advX, _CurColor, ref _curSpr);
        }
      }
      else
      {
        if(_obj._showCurDmg > 0.0f)
        {
          float a = _CurColor.a;
          // The trail alpha follows _showCurDmg, which drains at 3 per second, and the panel alpha
          // is restored right after.
          _CurColor.a *= _obj._showCurDmg < 1.0f ? _obj._showCurDmg : 1.0f;
          UIManagerGame._this.RegIndicator(_sprObj, _hpB_atlas, _hpBs_atlas, GetCurLayerMesh() + 1, 
            _CurPS.x + _hpX + 1, _CurPS.y + _hpY, stat._curAniHP3, _hpW - 1, _CurColor, ref _curSpr);

          _obj._showCurDmg -= _obj.getDeltaTime() * 3;
          if(_obj._showCurDmg < 0.0f) _obj._showCurDmg = 0;
          _CurColor.a = a;
        }
      }
      // The front bar uses the warning tint and is skipped only while the heal overlay is fully
      // opaque; the overlay sits one layer higher.
      if(_colorHealingHP.a < 1.0f)
        UIManagerGame._this.RegIndicator(_sprObj, _hpF_atlas, _hpFs_atlas, GetCurLayerMesh() + 2,
          _CurPS.x + _hpX, _CurPS.y + _hpY, stat._curAniHP2, _hpW, _alertColor, ref _curSpr);
      if(_colorHealingHP.a >= 1.0f / 255.0f)
        UIManagerGame._this.RegIndicator(_sprObj, _hpB_atlas, _hpBs_atlas, GetCurLayerMesh() + 3,
          _CurPS.x + _hpX, _CurPS.y + _hpY, stat._curAniHP2, _hpW, _colorHealingHP, ref _curSpr);

      // MP uses the same trail, front and overlay scheme, without a warning.
      stat.GetSmoothMP(_obj.getDeltaTime(), _decSpeedMP);
      if(stat._curAniMP1 < 0.001f || stat._curAniMP1 != stat._curAniMP2)
      {
        float advX = 1.0f; if(stat._curAniMP1 < 0.001f) advX = 0.0f;
        UIManagerGame._this.RegIndicator(_sprObj, _mpB_atlas, _mpBs_atlas, GetCurLayerMesh() + 1, 
          _CurPS.x + _mpX + advX, _CurPS.y + _mpY, stat._curAniMP1, _mpW - advX, _CurColor, ref _curSpr);
      }
      if(_colorHealingMP.a < 1.0f)
        UIManagerGame._this.RegIndicator(_sprObj, _mpF_atlas, _mpFs_atlas, GetCurLayerMesh() + 2,
          _CurPS.x + _mpX, _CurPS.y + _mpY, stat._curAniMP2, _mpW, _CurColor, ref _curSpr);
      if(_colorHealingMP.a >= 1.0f / 255.0f)
        UIManagerGame._this.RegIndicator(_sprObj, _mpB_atlas, _mpBs_atlas, GetCurLayerMesh() + 3,
          _CurPS.x + _mpX, _CurPS.y + _mpY, stat._curAniMP2, _mpW, _colorHealingMP, ref _curSpr);
    }

    if(_c != null)
    {
      if(_obj != null && _recC != -2)
      {
        if(_obj._stat1._curRatioMP < 0.99f) { if(_recC == -1) _recC = -0.9f; }
        else { if(_recC == 0) _recC = -1; }

        if(_recC != -1)
        {
          _recC += gu._uiDeltaTime * 0.5f;
          if(_recC > 1.0f) _recC = 0;
          if(_recC >= 0.0f)
          {
            // Pulse brightness: with phase 0.25, sin gives 0.707, times 1.5 is 1.06, capped to 1,
            // which gives full white; with phase 0.05 t is about 0.23, which is mostly gray. The
            // sprite is gray only near the ends of each cycle.
            float t = Mathf.Sin(_recC * Mathf.PI) * 1.5f; if(t > 1.0f) t = 1.0f;
            gu._tmpC = Color.Lerp(gu._colorWhite, gu._colorGray, 1.0f - t);
            gu._tmpC.a = _CurColor.a;
          }
          else
          {
            gu._tmpC = _CurColor;
          }
        }
        else
        {
          gu._tmpC = _CurColor;
        }
        _rec_atlas.SetPS(_sprObj[_curSpr++], GetCurLayerMesh() + 3, _CurPS.x + _recX, _CurPS.y + _recY, gu._tmpC, false);
      }

      // Progress within the level, for example with start 1000, need 500 and exp 1200 the ratio is
      // 0.4, clamped to 0..1.
      float ep = (float)(_c._exp - _c._protoExp._stExp) / (float)_c._protoExp._needExp;
      if(ep > 1.0f) ep = 1.0f; else if(ep < 0.0f) ep = 0.0f;
      // The bar pulses above 95%, or above 85% at level 2 or below; when the bar falls back below
      // these, the phase resets to -1.
      if(ep > 0.95f || (_c._level <= 2 && ep > 0.85f)) { if(_expC == -1.0f) _expC = 0.0f; }
      else { if(_expC != -1.0f) _expC = -1.0f; }
      if(_expC != -1.0f)
      {
        _expC += gu._uiDeltaTime * 0.5f;
        if(_expC > 1.0f) _expC = 0;
        {
          float t = Mathf.Sin(_expC * Mathf.PI) * 1.5f; if(t > 1.0f) t = 1.0f;
          gu._tmpC = Color.Lerp(gu._colorWhite, gu._colorGray, 1.0f - t);
          gu._tmpC.a = _CurColor.a;
        }
      }
      else
      {
        gu._tmpC = _CurColor;
      }

      bool expChanged = false;
      if(_oldExpRatio != ep) 
      { 
        _oldExpRatio = ep;
        expChanged = true;
        // For ratio 0.4 the right-hand u coordinates move to 40% of the way across, so the texture
        // is cropped to match the 0.4 × _expW width instead of being squeezed.
        _uv[1] = _exp_atlas._tex[1]; _uv[3] = _exp_atlas._tex[3];
        _uv[1].x = _uv[0].x + (_uv[1].x - _uv[0].x) * ep;
        _uv[3].x = _uv[2].x + (_uv[3].x - _uv[2].x) * ep;
      }
      _exp_atlas.SetPS(_sprObj[_curSpr++], GetCurLayerMesh() + 3, _CurPS.x + _expX, _CurPS.y + _expY, _expW * ep, _exp_atlas._height, gu._tmpC, true, _uv, expChanged);

      UIManagerGame._this.DrawNumberLevel(_sprObj, ref _curSpr, GetCurLayerMesh() + 3,
        _c._level.ToString(), _CurPS.x + _levelX, _CurPS.y + _levelY, 0.9f, _CurColor, 0, false);
    }
    else
    {
      // Without character data the _rec sprite, exp bar and level are skipped for this frame.
      _c = netPeer._this != null ? netPeer._this.GetCurCharData() : null;
    }

    UpdateMeshSprite();
  }
}
