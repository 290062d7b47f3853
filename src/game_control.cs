/*
 * Keeps the HUD singleton: Start creates the status panel (only when an app manager exists), the
 * chat window and the chat button, and lets the chat button and the move pad be pressed together.
 * Update moves two hide progress values toward 1 or 0 at 2.5 per second, and derives pixel offsets
 * from the first one; game_condition reads _HideAdv and _HideAdvY1 to fade and slide.
 */
using UnityEngine;

public class game_control : MonoBehaviour
{
  public static game_control _this;
  public game_condition _prefabCondition;
  public chat_win _prefabChatWin;
	public btn_chat _prefabChatBtn;
  private bool _SetHide;
  private bool _SetHide2;
  [System.NonSerialized]
  public float _HideAdv;
  [System.NonSerialized]
  public float _HideAdv2;
  [System.NonSerialized]
  public float _HideAdvY1;
  [System.NonSerialized]
  public float _HideAdvY2;
  [System.NonSerialized]
  public game_condition _condition;
  [System.NonSerialized]
  public chat_win _chatWin;
  [System.NonSerialized]
  public btn_chat _chatBtn;
  public void SetHide(bool hide, bool hide2)
  {
    _SetHide = hide;
    _SetHide2 = hide2;
    // Showing the HUD again also resets stat_win's display state.
    if(!hide) { stat_win._statObjShowAdv = 1.0f; stat_win._pileUp = false; }
  }
  public void SetHide2(bool hide2)
  {
    _SetHide2 = hide2;
  }
  public bool GetHide() { return _SetHide; }
  /// <summary>
  /// Still counts as hidden while the fade-in is less than half done.
  /// </summary>
  public bool IsHide() { if(_SetHide || _HideAdv > 0.5f) return true; return false; }
  void Awake()
  {
    _this = this;
  }
  void OnDestroy()
  {
    // An older instance being destroyed does not clear a newer singleton.
    if(_this != this) return;
    _this = null;
  }
  void Start()
  {
    if(SceneGame._game._appManager != null)
    {
      _condition = (game_condition)Instantiate(_prefabCondition);
      _condition.Init(gameObject, SceneGame._game._appManager._myPlayer);
    }
    _chatWin = (chat_win)Instantiate(_prefabChatWin);
    _chatWin.Init(gameObject);
    _chatBtn = (btn_chat)Instantiate(_prefabChatBtn);
    _chatBtn.Init(gameObject, _chatWin);
    BtnBase.AddAllowBtn(_chatBtn, SceneGame._game._moveControl._movePad);
    BtnBase.AddAllowBtn(SceneGame._game._moveControl._movePad, _chatBtn);
  }
  void Update()
  {
    if(_SetHide)
    {
      _HideAdv += gu._uiDeltaTime * 2.5f;
      if(_HideAdv > 1.0f) _HideAdv = 1.0f;
      // Offsets are truncated to whole pixels; progress 0.5 gives -30 and 60, and full hide gives
      // -60 and 120.
      _HideAdvY1 = (int)(-_HideAdv * 60);
      _HideAdvY2 = (int)(_HideAdv * 120);
    }
    else
    {
      if(_HideAdv > 0)
      {
        _HideAdv -= gu._uiDeltaTime * 2.5f;
        if(_HideAdv < 0.0f) _HideAdv = 0;
        _HideAdvY1 = (int)(-_HideAdv * 60);
        _HideAdvY2 = (int)(_HideAdv * 120);
      }
    }
    if(_SetHide2)
    {
      _HideAdv2 += gu._uiDeltaTime * 2.5f;
      if(_HideAdv2 > 1.0f) _HideAdv2 = 1.0f;
    }
    else
    {
      if(_HideAdv2 > 0)
      {
        _HideAdv2 -= gu._uiDeltaTime * 2.5f;
        if(_HideAdv2 < 0.0f) _HideAdv2 = 0;
      }
    }
  }
}
