/*
 * Runs one scrolling lobby list whose layout, source data and item prefab depend on _type, and
 * which fills and empties itself as its bound frame is shown or hidden. Awake sizes the list from
 * the screen, and Start binds _frame and the scroll bar. Each Update reads the sign of
 * _frame.IsShow(): zero queues a full clear for the next Update, and a nonzero value after a
 * hidden state rebuilds through ItemCreate. ItemCreate either drains the data source at once or,
 * when _deferredLoad is set, adds _loadingCount items per frame through CreateItem, with
 * _loadItemCount as the shared cursor. Removals queued by ItemDelete slide out in LateUpdate, and
 * the user-list methods order in-game player rows by netPeer._userIdx.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Photon;

public class lobby_slot : WinBase {

/// <summary>
/// Chooses which scene_lobby frame Start binds to _frame; ZoneSelect, ZoneSelectRaid and
/// ZoneSelectPvP all bind the same zone select frame.
/// </summary>
public frameType _frameType;
[NonSerialized]
public HorizontalFrame _frame;
[NonSerialized]
public float _saveScroll;
/// <summary>
/// When true, items are built in batches of _loadingCount, one batch per frame, instead of all in
/// one call. The add methods then also skip their per-item child-array refresh.
/// </summary>
public bool _deferredLoad;
public bool _setUnderWindow = true;
/// <summary>
/// Selects the screen layout in Awake, the visibility branch in Update and the data source in
/// CreateItem.
/// </summary>
public lobbySlotType _type;
public ItemBtnBase _prefabItem;
private ScrollBarBase _scrollBase;
/// <summary>
/// Gap placed after each item; ItemDelete also adds it to an item's slide-out distance so the gap
/// closes along with the item.
/// </summary>
public float _space = 5f; // 간격.
/// <summary>
/// Passed by ref to every CreateItemBtnH/V call and reset to 1 by ItemDeleteAll.
/// </summary>
private uint _itemID = 1;

/// <summary>
/// Running layout offset passed by ref to the create calls, so each new item lands after the
/// previous one. ItemDeleteUpdate and AddItemChat3 pull it back when rows go away, and it is never
/// allowed below 0 after a slide.
/// </summary>
private float _cur;
private float _itemX;
private float _itemY;
/// <summary>
/// Awake clears this unless the viewport is in use, so DisappDisableViewPort only acts on lists
/// that have a viewport.
/// </summary>
public bool _DisappDisableViewPort;
/// <summary>
/// Holds the position from before DisappDisableViewPort shifted it; only x and y are restored from
/// it.
/// </summary>
private Rect _savePosSize;

// Fix. 최초 Show시 Layer가 Self._Layer로 적용되므로 문제 발생.
private int _slotFirstUpdate = 0;

/// <summary>
/// Queued rows that are sliding out. Entries are paired by index with _deletePos.
/// </summary>
private List<slotItemBase> _deleteBtn = new List<slotItemBase>();
/// <summary>
/// Remaining slide distance for the _deleteBtn entry at the same index. An entry leaves both lists
/// once this value reaches 0 or below.
/// </summary>
private List<float> _deletePos = new List<float>();
/// <summary>
/// Set by UpdateList. It makes the next LateUpdate run BtnBase.AButtonUpdate both before and after
/// the delete slide.
/// </summary>
private bool _firstFrameCorrect;

// === 자식수가 많을때 최초 자식수 제한해서 로딩 ===
public const float _loadingInterval = 0f;
/// <summary>
/// Items created per deferred batch, and also the threshold used by IsDeferredModeSmallcount.
/// </summary>
public const int _loadingCount = 5;
/// <summary>
/// While _Show is false, deferred batches continue only until this many items exist.
/// </summary>
public const int _hideTabLoadCount = 10;
public const int _gapH = 1;
[NonSerialized]
public bool _loadComplete = false;
/// <summary>
/// Index of the next source entry CreateItem reads; it advances only when an item is actually
/// added. ItemDeleteAll resets it to 0.
/// </summary>
private int _loadItemCount = 0;
/// <summary>
/// Accumulates Time.deltaTime between deferred batches.
/// </summary>
private float _loadUpdateTime;

/// <summary>
/// False only until the first Update has passed the per-type branches.
/// </summary>
private bool _skipFirstUpdate;
/// <summary>
/// Set when a shown list's frame reports 0. The clear then happens at the start of the next Update,
/// not in the frame that hid it.
/// </summary>
private bool _setDeleteAll;

// === 자식수가 많을때 최초 자식수 제한해서 로딩 ===
public bool IsDeferredModeSmallcount()
{
    if(!_deferredLoad || _loadItemCount <= _loadingCount)
        return true;
    return false;
}

public void SetItemCenter()
{
    // Stopping the inertia keeps a running fling from moving the list away from the position just
    // set.
    _SmoothPosSize.x = _saveScroll;
    if(_moveInertia != null)
        _moveInertia.StopInertia();
}
////////////////////////////////////////////////////////////////////////////
///	방생상세형.
////////////////////////////////////////////////////////////////////////////
void Awake()
{
    // Without a viewport, the shift-and-restore in DisappDisableViewPort would have no _Viewport
    // offset to apply.
    if(_DisappDisableViewPort && !_UsingViewport)
        _DisappDisableViewPort = false;
    
    // All four rectangle fields are scaled before the per-type code below uses them as margins.
    if(SetCurUIScale())
    {
        _PosSize.x = GetUIScale( _PosSize.x );
        _PosSize.y = GetUIScale( _PosSize.y );
        _PosSize.width = GetUIScale( _PosSize.width );
        _PosSize.height = GetUIScale( _PosSize.height );
    }
    // For Chat, the inspector x is a gap from the screen centre and height is a bottom margin. The
    // list then fills the right half: with _screenCX 640 and x 20, width becomes 619 and x becomes
    // 641. With _screenH 720, y 60 and height 100, the height becomes 560.
    if(_type == lobbySlotType.Chat)
    {
        _PosSize.width = UIElement._screenCX - _PosSize.x - 1;
        _PosSize.x = UIElement._screenCX + 1;
        
        _PosSize.height = UIElement._screenH - _PosSize.height - _PosSize.y;
        
        _ScrollIntervalV = GetUIScale(_ScrollIntervalV);
    }
    else if(_type == lobbySlotType.GameList)
    {
        // Same as Chat but x is kept, so the list fills the left half from x to one pixel short of
        // the centre.
        _PosSize.width = UIElement._screenCX - _PosSize.x - 1;
        
        _PosSize.height = UIElement._screenH - _PosSize.height - _PosSize.y;
        
        _ScrollIntervalV = GetUIScale(_ScrollIntervalV);
    }
    else if(_type == lobbySlotType.InGameRoom)
    {
        _PosSize.width = UIElement._screenCX - _PosSize.x - 1;
        
        _PosSize.height = UIElement._screenH - _PosSize.height - _PosSize.y;
        
        _ScrollIntervalV = GetUIScale(_ScrollIntervalV);
    }
    else if(_type == lobbySlotType.DailyNotice)
    {
        // Inspector width acts as a right margin. With _screenW 1280, x 40 and width 40, the width
        // becomes 1200.
        _PosSize.width = UIElement._screenW - _PosSize.width - _PosSize.x;
        
        _PosSize.height = UIElement._screenH - _PosSize.height - _PosSize.y;

        // At exactly 1280x720 both ratios stay 1. Otherwise, a landscape screen at or above
        // _tabletUIRatio uses 0.82, a ratio of 0.65625 or more uses 0.90, and anything else uses
        // 1. For example, ratio 0.75 outside the tablet case gives ratioW 0.90 and ratioH 0.75 /
        // 0.5625 * 0.90 = 1.2.
        float ratioW = 1.0f, ratioH = 1.0f;
        if(UIElement._screenW != 1280 || UIElement._screenH != 720)
        {
            if(!UIElement._isPortrait && UIElement._screenRatio >= _tabletUIRatio)
                ratioW = 0.82f;
            else if(UIElement._screenRatio >= 0.65625f)
                ratioW = 0.90f;

            ratioH = (UIElement._screenRatio / 0.5625f) * ratioW;
        }
        // Scales the horizontal item width by ratioH before UI scaling; the int cast drops the
        // fraction.
        _ScrollIntervalH = (int)GetUIScale( ratioH * _ScrollIntervalH );
    }
    else if(_type == lobbySlotType.GameDS)
    {
        _PosSize.width = UIElement._screenW - _PosSize.width - _PosSize.x;

        // Unlike the ratioW choice, this test ignores portrait. It widens the bottom margin by 30
        // per 480 pixels of height (for example, 60 at _screenH 960) and fixes the base interval
        // at 120 before the ratio scaling below.
        if(UIElement._screenRatio >= _tabletUIRatio)
        {
            _PosSize.height += 30 * (UIElement._screenH / 480.0f);
            _ScrollIntervalH = 120;
        }

        _PosSize.height = UIElement._screenH - _PosSize.height - _PosSize.y;

        float ratioW = 1.0f, ratioH = 1.0f;
        if(UIElement._screenW != 1280 || UIElement._screenH != 720)
        {
            if(!UIElement._isPortrait && UIElement._screenRatio >= _tabletUIRatio)
                ratioW = 0.82f;
            else if(UIElement._screenRatio >= 0.65625f)
                ratioW = 0.90f;

            ratioH = (UIElement._screenRatio / 0.5625f) * ratioW;
        }
        _ScrollIntervalH = (int)GetUIScale( ratioH * _ScrollIntervalH );
    }
    else if(_type == lobbySlotType.GameIW)
    {
        _PosSize.width = UIElement._screenCX - _PosSize.x - 1;
        
        _PosSize.height = UIElement._screenH - _PosSize.height - _PosSize.y;

        _ScrollIntervalV = GetUIScale(_ScrollIntervalV);
    }
}
////////////////////////////////////////////////////////////////////////////
///	종료시!.
////////////////////////////////////////////////////////////////////////////
void OnDestroy()
{
    // Drops the queued slide-outs so no references to their rows stay behind.
    _deleteBtn.Clear();
    _deletePos.Clear();
}
////////////////////////////////////////////////////////////////////////////
///	인게임 InGame Item Update 개념!
//	1. 만들기전 먼져 지워라 Delete!
//	2. 만들어! Create It All!
//	
////////////////////////////////////////////////////////////////////////////
void Start()
{
    Init_WinBase(false, true);
    
    _underWindow = _setUnderWindow;
    
    // Frame types not matched here leave _frame unassigned, and Update reads _frame on every
    // frame.
    if(_frameType == frameType.Connect)
        _frame = scene_lobby._this._connect;
    else if(_frameType == frameType.Login)
        _frame = scene_lobby._this._login;
    else if(_frameType == frameType.Account)
        _frame = scene_lobby._this._account;
    else if(_frameType == frameType.DailyNotice)
        _frame = scene_lobby._this._dailyNotice;
    else if(_frameType == frameType.CharCreate)
        _frame = scene_lobby._this._charCreate;
    else if(_frameType == frameType.CharChoose)
        _frame = scene_lobby._this._charChoose;
    else if(_frameType == frameType.GameList)
        _frame = scene_lobby._this._gameList;
    else if(_frameType == frameType.InGameRoom)
        _frame = scene_lobby._this._inGameRoom;
    else if(_frameType == frameType.SingleGameType)
        _frame = scene_lobby._this._singleGameType;
    else if(_frameType == frameType.GameDS)
        _frame = scene_lobby._this._gameDS;
    else if(_frameType == frameType.GameIW)
        _frame = scene_lobby._this._gameIW;
    else if(_frameType == frameType.GameCreate)
        _frame = scene_lobby._this._gameCreate;
    else if(_frameType == frameType.GameCreate2)
        _frame = scene_lobby._this._gameCreate2;
    else if(_frameType == frameType.GameTypeSelect)
        _frame = scene_lobby._this._gameTypeSelect;
    else if(_frameType == frameType.ZoneSelect)
        _frame = scene_lobby._this._zoneSelect;
    else if(_frameType == frameType.ZoneSelectRaid)
        _frame = scene_lobby._this._zoneSelect;		// 동일.
    else if(_frameType == frameType.ZoneSelectPvP)
        _frame = scene_lobby._this._zoneSelect;		// 동일.

    // Slot은 자기스크롤바 가지고 있음!
    _scrollBase = gameObject.GetComponent<ScrollBarBase>();
    
    // The child scroll layer gets the same under-window flag that was just copied from
    // _setUnderWindow.
    BtnScrollLayer levelScrollLayer = gameObject.GetComponentInChildren<BtnScrollLayer>();

    levelScrollLayer._underWindow = _underWindow;
    
    // Builds the child arrays before any items exist.
    ItemUpdate();
}
////////////////////////////////////////////////////////////////////////////
///	생활상세형.
////////////////////////////////////////////////////////////////////////////
public void ItemCreate(bool delete, bool gameList)
{
    // Clearing first resets _cur and _loadItemCount to 0. Without it, new rows would follow the
    // old ones and CreateItem would resume mid-source.
    if(delete)
        ItemDeleteAll();

    // GameList first adds a row with a null room, which AddItemGameRoom sizes with
    // _matchingGameBarH instead of the normal row height.
    if(gameList)
        AddItemGameRoom(null, _deferredLoad);

    // The deferred path builds only the first 5 items here; Update adds the rest one batch per
    // frame.
    if(!_deferredLoad)
        CreateItemAll();
    else
        CreateItemCount();

    ItemUpdate();
}
////////////////////////////////////////////////////////////////////////////
///	한개씩 지우자!
////////////////////////////////////////////////////////////////////////////
public void ItemDelete(slotItemBase del)
{
    // The row is only queued here; LateUpdate slides it out and closes it.
    if(del == null)
        return;

    _deleteBtn.Add(del);
    
    // The slide distance is the row's extent along the scroll axis plus the gap, so later rows
    // close up completely. If neither scroll flag is set, no distance is queued.
    if(_UsingScrollH)
        _deletePos.Add( del._PosSize.width + _space );
    else if(_UsingScrollV)
        _deletePos.Add( del._PosSize.height + _space );
}
////////////////////////////////////////////////////////////////////////////
///	삭제 슬라이드 갱신.
////////////////////////////////////////////////////////////////////////////
public bool ItemDeleteUpdate()
{
    // Sums how far rows moved back this frame; the scroll limits and _cur shrink by this total
    // afterwards.
    float ScrollValue = 0.0f;

    for(int i = 0, imax = _deletePos.Count; i < imax; i++)
    {
        slotItemBase del = _deleteBtn[i];
        
        // move
        float dis = del._deleteSlideSpeed * gu._uiDeltaTime;
        
        // Caps the per-frame slide at one scroll interval, so a long frame cannot move rows
        // further than that.
        if(_UsingScrollH)
        {
            if(dis > _ScrollIntervalH)
                dis = _ScrollIntervalH;
        }
        else
        {
            if(dis > _ScrollIntervalV)
                dis = _ScrollIntervalV;
        }
        
        _deletePos[i] -= dis;
        
        // On overshoot, the step is cut back so the total movement equals the original distance.
        // For example, with 3 remaining and a step of 5, the remainder becomes -2 and the step
        // becomes 3.
        if(_deletePos[i] <= 0)
            dis += _deletePos[i];
        
        ScrollValue += dis;

        // update scissors
        del.SetCurPS(ref del._CurPS, del._PosSize);

        // The row's clip rectangle is its current rect plus its viewport origin, narrowed to the
        // remaining distance minus 2 and floored at 0, so the row visually shrinks. Zeroing _CurPS
        // on that axis keeps its content fixed while the clip narrows.
        Rect scissors = del._CurPS;
        
        scissors.x += del._CurVP.x;
        scissors.y += del._CurVP.y;
        
        if(_UsingScrollH)
        {
            scissors.width = _deletePos[i] - 2;
            
            if(scissors.width < 0)
                scissors.width = 0;
            
            del._CurVP = scissors;
            // _CurPS를 고정시켜!
            del._CurPS.x = 0;
        }
        else if(_UsingScrollV)
        {
            scissors.height = _deletePos[i] - 2;
            
            if(scissors.height < 0)
                scissors.height = 0;
            
            del._CurVP = scissors;
            
            del._CurPS.y = 0;
        }
        
        // Only rows beyond the deleted one move back by the step; rows before it stay put. Every
        // row's current rect is refreshed either way.
        foreach(ItemBtnBase it in _listItemBtn)
        {
            if(it == del)
                continue;
            
            if(_UsingScrollH)
            {
                if(it._PosSize.x > del._PosSize.x)
                    it._PosSize.x -= dis;
            }
            else if(_UsingScrollV)
            {
                if(it._PosSize.y > del._PosSize.y)
                    it._PosSize.y -= dis;
            }
            
            it.SetCurPS(ref it._CurPS, it._PosSize);
        }

        // A finished row leaves _listItemBtn, is closed, and is removed from both queues. The
        // index steps back so the entry that shifted into slot i is not skipped.
        if(_deletePos[i] <= 0)
        {
            foreach(ItemBtnBase it in _listItemBtn)
            {
                if(it == del)
                {
                    _listItemBtn.Remove(it);
                    break;
                }
            }

            del.Close(false);

            _deleteBtn.RemoveAt(i);
            _deletePos.RemoveAt(i);
            i--; imax--;

            // Lobby Layer!
            ItemUpdate();
        }
    }
    
    // Lowers the scroll limit and the layout offset by the total slide, so scrolling stops at the
    // new end and the next created row fills the freed space. Both are floored at 0.
    if(ScrollValue != 0.0f)
    {
        if(_UsingScrollH)
        {
            _LimitScrollH -= ScrollValue;
            
            if(_LimitScrollH < 0)
                _LimitScrollH = 0;
            
            _cur -= ScrollValue;
            if(_cur < 0)
                _cur = 0;
        }
        else if(_UsingScrollV)
        {
            _LimitScrollV -= ScrollValue;
            
            if(_LimitScrollV < 0)
                _LimitScrollV = 0;
            
            _cur -= ScrollValue;
            if(_cur < 0)
                _cur = 0;
        }
    }
    
    // LateUpdate uses a false result to refresh every row's current rect itself.
    if(ScrollValue != 0.0f)
        return true;
    return false;
}
////////////////////////////////////////////////////////////////////////////
///	상세형.
////////////////////////////////////////////////////////////////////////////
public void ItemDeleteAll()
{
    // Closes every row and resets layout, loading, scroll and pending-delete state, so the next
    // CreateItem starts at source index 0 with _cur 0.
    foreach(ItemBtnBase it in _listItemBtn)
    {
        it.Close(false);
    }
    
    _LimitScrollH = 0;
    _LimitScrollV = 0;
    _itemID = 1;
    _itemX = 0;
    _itemY = 0;
    _cur = 0;
    
    _loadItemCount = 0;
    _loadComplete = false;
    
    _listItemBtn.Clear();
    
    _SmoothScrollH = 0;
    _SmoothScrollV = 0;
    
    _SmoothPosSize.x = 0;
    _SmoothPosSize.y = 0;
    
    _deleteBtn.Clear();
    _deletePos.Clear();
    
    // Lobby Layer!
    ItemUpdate();
}
////////////////////////////////////////////////////////////////////////////
///	상세형.
////////////////////////////////////////////////////////////////////////////
void ItemUpdate()
{
    // Rebuilds the child arrays of this list and its parent. Relayering only happens while the
    // list is shown.
    MakeChildArray(false);
    _Parent.MakeChildArray(false);
    
    if(_Show)
        BtnBase.AButtonSetLayerAndSort();
}
////////////////////////////////////////////////////////////////////////////
///  View정보를 제외시키자!
////////////////////////////////////////////////////////////////////////////
public void DisappDisableViewPort(bool restore)
{
    // Disabling turns the viewport off and adds its origin to the position, so the content stays
    // where it was drawn. Restoring turns it back on and puts back only the saved x and y.
    if(!_DisappDisableViewPort)
        return;
    
    // 초기화!
    if(!restore)
    {
        if(_UsingViewport)
        {
            _UsingViewport = false;
            _savePosSize = _PosSize;
            
            _PosSize.x += _Viewport.x;
            _PosSize.y += _Viewport.y;
        }
    }
    else
    {
        if(!_UsingViewport)
        {
            _UsingViewport = true;
            
            _PosSize.x = _savePosSize.x;
            _PosSize.y = _savePosSize.y;
        }
    }
}
////////////////////////////////////////////////////////////////////////////
///	상세형.
////////////////////////////////////////////////////////////////////////////
void Update()
{
    // Clears the rows one Update after the frame hid, then relayers all buttons.
    if(_setDeleteAll)
    {
        _setDeleteAll = false;
        
        ItemDeleteAll();
        BtnBase.AButtonSetLayerAndSort();
    }

    // 이런.. 처리가 모두 다르네!
    if(_frame.IsShow() > 0)
        DisappDisableViewPort(true);

    // A positive IsShow value restores the viewport and a negative one removes it; zero leaves it
    // unchanged.
    if(_frame.IsShow() < 0)
        DisappDisableViewPort(false);

    // Every type branch follows the same pattern. A zero IsShow marks a shown list for clearing,
    // sets _Show false and returns before loading and alpha work. A nonzero value rebuilds the
    // items once, when the list was not yet shown.
    if(_type == lobbySlotType.Chat)
    {
        if(_frame.IsShow() != 0 && _slotFirstUpdate <= 0)
            _slotFirstUpdate = 1;
        
        if(_frame.IsShow() == 0)
        {
            if(_Show)
                _setDeleteAll = true;

            _Show = false;
            _slotFirstUpdate = -1;
            return;
        }
        
        if(!_Show)
            ItemCreate(true, false);
        
        _Show = true;
    }
    else if(_type == lobbySlotType.GameList)
    {
        if(_frame.IsShow() != 0 && _slotFirstUpdate <= 0)
            _slotFirstUpdate = 1;
        
        if(_frame.IsShow() == 0)
        {
            if(_Show)
                _setDeleteAll = true;

            _Show = false;
            _slotFirstUpdate = -1;
            return;
        }
        
        if(!_Show)
            ItemCreate(true, true);
        
        _Show = true;
    }
    else if(_type == lobbySlotType.InGameRoom)
    {
        // Waits until there is one row per in-game actor, so SetFirstUserSlot reorders a complete
        // list. With only one actor, no reorder is done.
        if(_frame.IsShow() != 0 && _slotFirstUpdate <= 0
           && netPeer._this._actorIdInGame.Length > 0 && netPeer._this._actorIdInGame.Length == _listItemBtn.Count)
        {
            // 첫번째에 안넣는 이유는 ForceDisplayList.. / ListItemBtn 의 길이등이 달라서 InGame Room 과는 차이나기때문에.
            if(netPeer._this._actorIdInGame.Length > 1)
                SetFirstUserSlot();

            _slotFirstUpdate = 1;
        }
        
        if(_frame.IsShow() == 0)
        {
            if(_Show)
                _setDeleteAll = true;

            _Show = false;
            _slotFirstUpdate = -1;
            return;
        }
        
        if(!_Show)
            ItemCreate(true, false);
        
        _Show = true;
    }
    else if(_type == lobbySlotType.DailyNotice)
    {
        if(_frame.IsShow() != 0 && _slotFirstUpdate <= 0)
            _slotFirstUpdate = 1;
        
        if(_frame.IsShow() == 0)
        {
            if(_Show)
                _setDeleteAll = true;

            _Show = false;
            _slotFirstUpdate = -1;
            return;
        }
        
        if(!_Show)
            ItemCreate(true, false);
        
        _Show = true;
    }
    else if(_type == lobbySlotType.GameDS)
    {
        if(_frame.IsShow() != 0 && _slotFirstUpdate <= 0)
            _slotFirstUpdate = 1;
        
        if(_frame.IsShow() == 0)
        {
            if(_Show)
                _setDeleteAll = true;

            _Show = false;
            _slotFirstUpdate = -1;
            return;
        }
        
        if(!_Show)
            ItemCreate(true, false);
        
        _Show = true;
    }
    else if(_type == lobbySlotType.GameIW)
    {
        if(_frame.IsShow() != 0 && _slotFirstUpdate <= 0)
            _slotFirstUpdate = 1;
        
        if(_frame.IsShow() == 0)
        {
            if(_Show)
                _setDeleteAll = true;

            _Show = false;
            _slotFirstUpdate = -1;
            return;
        }
        
        if(!_Show)
            ItemCreate(true, false);
        
        _Show = true;
    }

    // On the very first Update, a list that is not shown stops here.
    if(!_skipFirstUpdate)
    {
        _skipFirstUpdate = true;

        if(!_Show)	// Called FirstWindowCreate() same.
            return;
    }

    // 자식 수가 많을때 최초는 약간만 출력하자.
    if(_deferredLoad && !_loadComplete)
        if(_Show || _loadItemCount < _hideTabLoadCount)
        {
        // The deferred batch runs when the list is shown, or while a hidden list has fewer than
        // _hideTabLoadCount items.
        _loadUpdateTime += Time.deltaTime;
        if(_loadUpdateTime > _loadingInterval)
            {
            _loadUpdateTime = 0;
            CreateItemCount();
            ItemUpdate();
        }
    }

    // The scroll bar alpha is reset each frame and then taken from the frame's fade value for a
    // positive or negative IsShow.
    _scrollBase._AlphaEx = 0;
    if(_frame.IsShow() > 0)
        _scrollBase._AlphaEx = HorizontalFrame._fadeAdv1;
    if(_frame.IsShow() < 0)
        _scrollBase._AlphaEx = HorizontalFrame._fadeAdv3;
}
////////////////////////////////////////////////////////////////////////////
///	상세형.
////////////////////////////////////////////////////////////////////////////
void LateUpdate()
{
    // After UpdateList, buttons update both before and after the delete slide, as the comment
    // below notes.
    if(_firstFrameCorrect)
        BtnBase.AButtonUpdate(false);

    // When nothing slid this frame, every row's current rect is rebuilt from its layout rect.
    if(!ItemDeleteUpdate())
    {
        // tmp code
        foreach(ItemBtnBase it in _listItemBtn)
        {
            it.SetCurPS(ref it._CurPS, it._PosSize);
        }
    }

    if(_firstFrameCorrect)
    {
        _firstFrameCorrect = false;			// 왜 2번? 이면 리스트 옮겨다닐때 한프레임 점프후 스크롤이 잘못됨.
        BtnBase.AButtonUpdate(false);		// 멈춤 현상이 없어짐.
    }
}
////////////////////////////////////////////////////////////////////////////
///	상세형.
////////////////////////////////////////////////////////////////////////////
void UpdateList(bool endScroll)
{
    // Chat, DailyNotice and GameDS pass true and jump to the end. The flag makes the next
    // LateUpdate update the buttons twice.
    _Parent.MakeChildArray(false);
    MakeChildArray(false);
    
    if(endScroll)
        SetEndScrollView(false);

    _firstFrameCorrect = true;
}
////////////////////////////////////////////////////////////////////////////
///	상세형.
////////////////////////////////////////////////////////////////////////////
void CreateItem()
{
    // Adds at most one item per call, read from its type's source at _loadItemCount. Reaching the
    // source length, or finding the source empty, sets _loadComplete; a non-deferred list then
    // finishes with UpdateList.
    if(_type == lobbySlotType.Chat)
    {
        if(netPeer._listChat.Count > 0)
        {
            // Chat asks for a per-item refresh only when not deferred. The count advances only
            // when AddItemChat2 returns a row.
            if(AddItemChat2(netPeer._listChat[_loadItemCount], !_deferredLoad) != null)
                _loadItemCount++;
            
            if(netPeer._listChat.Count == _loadItemCount)
            {
                _loadComplete = true;

                if(!_deferredLoad)
                    UpdateList(true);
            }
        }
        else
            _loadComplete = true;
    }
    else if(_type == lobbySlotType.GameList)
    {
        if(netPeer._this._gameRoomList.Count > 0)
        {
            // GameList, InGameRoom and the null bar row pass _deferredLoad itself as the refresh
            // flag.
            if(AddItemGameRoom(netPeer._this._gameRoomList[_loadItemCount], _deferredLoad))
                _loadItemCount++;
            
            if(netPeer._this._gameRoomList.Count == _loadItemCount)
            {
                _loadComplete = true;

                if(!_deferredLoad)
                    UpdateList(false);
            }
        }
        else
            _loadComplete = true;
    }
    else if(_type == lobbySlotType.InGameRoom)
    {
        if(netPeer._this._players.Count > 0 && netPeer._this._actorIdInGame.Length > 0)
        {
            // Players are looked up by the actor ids in _actorIdInGame, in array order.
            if(AddItemGameUser(netPeer._this._players[netPeer._this._actorIdInGame[_loadItemCount]], _deferredLoad))
                _loadItemCount++;
            
            if(netPeer._this._actorIdInGame.Length == _loadItemCount)
            {
                _loadComplete = true;

                if(!_deferredLoad)
                    UpdateList(false);
            }
        }
        else
            _loadComplete = true;
    }
    else if(_type == lobbySlotType.DailyNotice)
    {
        if(gProto._this._protoDailyGift.Length > 0)
        {
            if(AddItemDailyGift(gProto._this._protoDailyGift[_loadItemCount], !_deferredLoad))
                _loadItemCount++;
            
            if(gProto._this._protoDailyGift.Length == _loadItemCount)
            {
                _loadComplete = true;

                if(!_deferredLoad)
                    UpdateList(true);
            }
        }
        else
            _loadComplete = true;
    }
    else if(_type == lobbySlotType.GameDS)
    {
        // The reward table for the current character's class is fetched again on every call.
        protoRewardDS[] ds = gProto._this.GetProtoDS(netPeer._this.GetCurCharData()._class);
        if(ds.Length > 0)
        {
            if(AddItemRewardDS(ds[_loadItemCount], !_deferredLoad))
                _loadItemCount++;
            
            if(ds.Length == _loadItemCount)
            {
                _loadComplete = true;

                if(!_deferredLoad)
                    UpdateList(true);
            }
        }
        else
            _loadComplete = true;
    }
    else if(_type == lobbySlotType.GameIW)
    {
        // GameIW adds nothing and marks loading complete at once.
        _loadComplete = true;
    }
}
////////////////////////////////////////////////////////////////////////////
///	상세형.
////////////////////////////////////////////////////////////////////////////
void CreateItemCount()
{
    // Stops early when the source runs out, so the last batch can be shorter than 5.
    for(int i = 0; i < _loadingCount; i++)
    {
        if(_loadComplete)
            break;

        CreateItem();
    }
}
////////////////////////////////////////////////////////////////////////////
///	상세형.
////////////////////////////////////////////////////////////////////////////
void CreateItemAll()
{
    // Ends only once CreateItem sets _loadComplete.
    while(!_loadComplete)
        CreateItem();
}
////////////////////////////////////////////////////////////////////////////
///  상세형. Create Item 공통형. 편한..
////////////////////////////////////////////////////////////////////////////
public bool AddItemChar(charData obj, bool Update)
{
    // Lays the item out horizontally: each item is _ScrollIntervalH wide and as tall as the list.
    CreateItemBtnH(this, _prefabItem, obj, _ScrollIntervalH, _PosSize.height, ref _cur, _space, 0, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);
    
    if(Update)
    {
        _Parent.MakeChildArray(false);
        MakeChildArray(false);
    }

    return true;
}
////////////////////////////////////////////////////////////////////////////
///  상세형. Create Item 공통형. 편한..
////////////////////////////////////////////////////////////////////////////
public slotItem_gameChat AddItemChat(string obj, chatData data, Color color, bool Update)
{
    // Each chat row spans the list width and is _ScrollIntervalV tall. The cast requires
    // _prefabItem to be a slotItem_gameChat.
    slotItem_gameChat item = (slotItem_gameChat)
        CreateItemBtnV(this, _prefabItem, obj, _PosSize.width, _ScrollIntervalV, ref _cur, 0, _space, ref _itemID, _itemX, _itemY, color, ref _listItemBtn);

    item._chatData = data;
    // Lerp at 0.2 gives a colour that is 80 percent gray and 20 percent of the row colour.
    item._grayColor = Color.Lerp(gu._colorBGray, color, 0.2f);
    
    if(Update)
    {
        _Parent.MakeChildArray(false);
        MakeChildArray(false);
        
        SetEndScrollView(true);
    }
    
    return item;
}
////////////////////////////////////////////////////////////////////////////
///  상세형. Create Item 공통형. 편한..
////////////////////////////////////////////////////////////////////////////
public slotItem_gameChat AddItemChat2(chatData cData, bool update)
{
    slotItem_gameChat it = null;
    
    // Wraps one chat message into several rows. Each row takes characters until the estimated
    // width passes the list width minus half a font size. A character below 128 counts as half the
    // font size and any other character as a full font size.
    char[] chatChar = cData._chat.ToCharArray(); int chatSta = 0;
    
    while(true)
    {
        /////////////////////////////////////////////////
        int fin = chatChar.Length;
        int chatN = fin - chatSta;
        
        // Only continuation rows drop leading spaces; the first row keeps them.
        if(chatSta > 0)	// 스페이스류 spaceLike.
        {
            for(int i = chatSta; i < fin; i++)
                if(chatChar[i] == ' ')
                {
                    chatSta++; chatN--;
                }
                else
                    break;
        }
        
        if(chatN <= 0)
            break;
        
        /////////////////////////////////////////////////
        int nn = 0;
        
        float nnn = 0.0f;
        
        // The shift halves the integer font size before float conversion, so a font size of 21
        // gives 10.
        float chatH = UIManagerGame._this._fontSizeChat >> 1;

        float chatSizeW = _PosSize.width - chatH;
        
        // The character that crosses the limit is still counted. With font 20 and width 300, the
        // limit is 290: the 30th ASCII character brings the total to 300, so the row holds 30
        // characters and fits the full width.
        for(int i = chatSta; i < fin; i++)
        {
            nn++;
            
            if(chatChar[i] < 128)
                nnn += chatH;
            else
                nnn += UIManagerGame._this._fontSizeChat;
            
            if(nnn > chatSizeW)
                break;
        }
        
        if(chatN > nn)
            chatN = nn;
        
        if(chatN <= 0)
            break;
        
        if(chatSta > 0)	// 스페이스류 spaceLike.
        {
            for(int i = chatSta; i < fin; i++)
                if(chatChar[i] == ' ')
                {
                    chatSta++; chatN--;
                }
                else
                    break;
        }
        
        if(chatN <= 0)
            break;
        
        /////////////////////////////////////////////////
        string str = new string(chatChar, chatSta, chatN);
        
        // The row colour goes into the shared gu._tmpC according to the chat type.
        if(cData._type == chatType.Default)
            gu._tmpC = gu._colorWhite;
        else if(cData._type == chatType.System1)
            gu._tmpC = gu._colorChat10;
        else if(cData._type == chatType.System2)
            gu._tmpC = gu._colorGreen;
        else if(cData._type == chatType.System3)
            gu._tmpC = gu._colorRed;
        else if(cData._type == chatType.SystemEquip)
            gu._tmpC = gu._colorAzure;
        else if(cData._type == chatType.All)
            gu._tmpC = gu._colorChat20;
        
        // Rows are added without refresh; one refresh follows at the end when requested. The last
        // row is returned, or null if no row was made.
        it = AddItemChat(str, cData, gu._tmpC, false);
        
        // Advances by the measured count nn, which starts after any skipped spaces.
        chatSta += nn;
    }
    
    if(update)
    {
        _Parent.MakeChildArray(false);
        MakeChildArray(false);
        
        SetEndScrollView(true);
    }
    
    return it;
}
////////////////////////////////////////////////////////////////////////////
///	상세형. ChatData는 최종노드이다.
////////////////////////////////////////////////////////////////////////////
public void AddItemChat3(chatData chat)
{
    // Keeps at most 50 chat rows by closing the oldest row at index 0. For example, 52 rows means
    // two passes of the loop.
    AddItemChat2(chat, true);
    
    while(_listItemBtn.Count - 50 > 0)
    {
        slotItem_gameChat item = (slotItem_gameChat)_listItemBtn[0];
        item.Close(false);

        foreach(ItemBtnBase it in _listItemBtn)
        {
            if(it == item)
            {
                _listItemBtn.Remove(it);
                break;
            }
        }

        // The remaining rows move up one interval plus the space, and the smooth scroll values move by the same
        // amount in the other direction, so the visible text does not jump.
        foreach(ItemBtnBase it in _listItemBtn)
        {
            it._PosSize.y -= _ScrollIntervalV + _space;
        }
        
        _LimitScrollV -= _ScrollIntervalV + _space;
        _SmoothScrollV += _ScrollIntervalV + _space;
        
        _SmoothPosSize.y += _ScrollIntervalV + _space;
        
        // Also pulls back the layout offset, so the next row follows the last remaining one.
        _cur -= _ScrollIntervalV + _space;
    }
    
    // Rebuilds children and relayers before the immediate button update below.
    ItemUpdate();

    //스크롤 슬라이드를 없애기 위해.
    BtnBase.AButtonUpdate(false);
}
////////////////////////////////////////////////////////////////////////////
///  상세형. Create Item 공통형. 편한..
////////////////////////////////////////////////////////////////////////////
public bool AddItemGameRoom(gameRoomStat obj, bool Update = true)
{
    // A null room is the bar row with _matchingGameBarH height; rooms use the normal interval.
    CreateItemBtnV(this, _prefabItem, obj, _PosSize.width, ((obj != null) ? _ScrollIntervalV : scene_lobby._this._matchingGameBarH), ref _cur, 0, _space, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);
    
    if(Update)
    {
        _Parent.MakeChildArray(true);
        MakeChildArray(false);
    }
    
    return true;
}
////////////////////////////////////////////////////////////////////////////
///  상세형. Create Item 공통형. 편한..
////////////////////////////////////////////////////////////////////////////
public bool AddItemGameUser(netPlayer obj, bool Update = true)
{
    CreateItemBtnV(this, _prefabItem, obj, _PosSize.width, _ScrollIntervalV, ref _cur, 0, _space, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);
    
    if(Update)
    {
        _Parent.MakeChildArray(true);
        MakeChildArray(false);
    }
    
    return true;
}
////////////////////////////////////////////////////////////////////////////
///  상세형. Create Item 공통형. 편한..
////////////////////////////////////////////////////////////////////////////
public bool AddItemDailyGift(protoDailyGift gift, bool Update)
{
    CreateItemBtnH(this, _prefabItem, gift, _ScrollIntervalH, _PosSize.height, ref _cur, 0, _space, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);
    
    if(Update)
    {
        _Parent.MakeChildArray(true);
        MakeChildArray(false);
    }
    
    return true;
}
////////////////////////////////////////////////////////////////////////////
///  상세형. Create Item 공통형. 편한..
////////////////////////////////////////////////////////////////////////////
public bool AddItemRewardDS(protoRewardDS ds, bool Update)
{
    CreateItemBtnH(this, _prefabItem, ds, _ScrollIntervalH, _PosSize.height, ref _cur, 0, _space, ref _itemID, _itemX, _itemY, gu._colorWhite, ref _listItemBtn);
    
    if(Update)
    {
        _Parent.MakeChildArray(true);
        MakeChildArray(false);
    }
    
    return true;
}
////////////////////////////////////////////////////////////////////////////
///   UserList Sort 순차대로 매긴다.
////////////////////////////////////////////////////////////////////////////
int UserListSort(ItemBtnBase a, ItemBtnBase b)
{
    // Orders rows by ascending y, so list order matches top-to-bottom screen order.
    if(a._PosSize.y > b._PosSize.y)
        return 1;
    else if(a._PosSize.y < b._PosSize.y)
        return -1;

    return 0;
}
////////////////////////////////////////////////////////////////////////////
///   UserList TeamBtn Check.
////////////////////////////////////////////////////////////////////////////
public void SetTeamButtons(slotItem_userList set, bool refresh)
{
    // Acts only in zones carrying the PVP_5C5 flag. Position i in netPeer._userIdx decides the
    // team: below half of _maxUser is team 1, up to _maxUser is team 2, and beyond that is 0. With
    // _maxUser 10, indices 0 to 4 are team 1, 5 to 9 are team 2, and 10 and up are 0.
    scene_lobby._this._protoZoneInGame = gProto._this.GetProtoZone(netPeer._this._curZoneProtoID);
    if(scene_lobby._this._protoZoneInGame == null)
        return;

    // 난 싫어 ~! 시간없어서 ,,,
    if((scene_lobby._this._protoZoneInGame._zoneType & zoneType.PVP_5C5) == zoneType.none)
        return;

    int halfMax = scene_lobby._this._protoZoneInGame._maxUser >> 1;

    // The loop bound comes from the row count, so netPeer._userIdx needs at least as many entries
    // as there are rows.
    for(int i = 0, imax = _listItemBtn.Count; i < imax; i++)
    {
        if(set != null)
        {
            // With a given row, only that player's team button is set. Otherwise every row is
            // matched against each _userIdx position.
            if(netPeer._userIdx[i] == set._player._id)
            {
                set._pvp.SetTeamBtn((i < scene_lobby._this._protoZoneInGame._maxUser) ? ((i < halfMax) ? 1 : 2) : 0, refresh);
                break;
            }
        }
        else
        {
            for(int j = 0; j < imax; j++)
            {
                slotItem_userList item = (slotItem_userList)_listItemBtn[j];
                
                if(netPeer._userIdx[i] == item._player._id)
                {
                    item._pvp.SetTeamBtn((i < scene_lobby._this._protoZoneInGame._maxUser) ? ((i < halfMax) ? 1 : 2) : 0, refresh);
                    break;
                }
            }
        }
    }
}
////////////////////////////////////////////////////////////////////////////
///   Set Default Slot 처음에 Not Ready가 윗줄로가게.
////////////////////////////////////////////////////////////////////////////
public void SetFirstUserSlot()
{
    // Places each user row at y = -_PosSize.y + _ScrollIntervalV * i, where i is its position in
    // netPeer._userIdx. It runs when _slotFirstUpdate is -1 or the zone has the PVP_5C5 flag, and
    // each row in the list is cast to slotItem_userList.
    scene_lobby._this._protoZoneInGame = gProto._this.GetProtoZone(netPeer._this._curZoneProtoID);
    
    if(scene_lobby._this._protoZoneInGame == null) return;
    
    // 입장상태에서는 Raid만 다른 Slot 작동한다. 나머지는 무시한다.
    if(_slotFirstUpdate != -1 && (scene_lobby._this._protoZoneInGame._zoneType & zoneType.PVP_5C5) == zoneType.none)
        return;
    
    for(int i = 0, imax = netPeer._userIdx.Length; i < imax; i++)
    {
        foreach(slotItem_userList user in _listItemBtn)
        {
            if(user._player._id == netPeer._userIdx[i])
            {
                user._PosSize.y = -_PosSize.y + _ScrollIntervalV * i;
            }
        }
        
        // Child rects are refreshed once per _userIdx entry, inside the outer loop.
        foreach(ItemBtnBase item in _listItemBtn)
        {
            foreach(BtnBase it in item._child)
            {
                it.SetCurPS(ref it._CurPS, it._PosSize);
            }
        }
    }
}
////////////////////////////////////////////////////////////////////////////
///   User Slot Change!  HOST만 가능함.
////////////////////////////////////////////////////////////////////////////
public bool SwapUserSlot(int setIdx, int curIdx)
{
    // Uses the zone already cached on scene_lobby instead of fetching it again. It returns false
    // outside PVP_5C5 zones or when both indices are the same.
    if(scene_lobby._this._protoZoneInGame == null)
        return false;
    
    // 난 싫어 ~! 시간없어서 ,,,
    if((scene_lobby._this._protoZoneInGame._zoneType & zoneType.PVP_5C5) == zoneType.none)
        return false;

    if(setIdx == curIdx)
        return false;

    // Swaps the two rows' layout rects, then sorts by y, so list order and _userIdx follow the new
    // screen order.
    slotItem_userList curUsr = (slotItem_userList)_listItemBtn[curIdx];
    
    Rect tmp = curUsr._PosSize;
    curUsr._PosSize = _listItemBtn[setIdx]._PosSize;
    _listItemBtn[setIdx]._PosSize = tmp;
    
    _listItemBtn.Sort(UserListSort);
    
    // save List
    for(int i = 0, imax = _listItemBtn.Count; i < imax; i++)
    {
        slotItem_userList item = (slotItem_userList)_listItemBtn[i];
        
        netPeer._userIdx[i] = (short)item._player._id;
    }

    // Zero alpha makes the moved row's PvP element fully transparent.
    curUsr._pvp._popSpeed = 0.5f;
    curUsr._pvp._alpha = 0.0f;
    curUsr._pvp._CurColor.a *= curUsr._pvp._alpha;

    foreach(ItemBtnBase item in _listItemBtn)
    {
        foreach(BtnBase it in item._child)
        {
            it.SetCurPS(ref it._CurPS, it._PosSize);
        }
    }

    // Team buttons are recomputed from the new order, and the order is then sent over the network.
    SetTeamButtons(null, false);
    netPeer._this.SendCharSlot();

    return true;
}
////////////////////////////////////////////////////////////////////////////
///   User Slot Change!  Recv From Network. Change Not Ready Value. ID A, B
////////////////////////////////////////////////////////////////////////////
public void RecvCharSlot(int sA, int sB)
{
    // Rebuilds row positions from the received _userIdx order, starting at -_PosSize.y and
    // stepping one interval. With _PosSize.y 10 and interval 40, the rows sit at -10, 30 and 70.
    scene_lobby._this._protoZoneInGame = gProto._this.GetProtoZone(netPeer._this._curZoneProtoID);
    if(scene_lobby._this._protoZoneInGame == null)
        return;
    
    // 난 싫어 ~! 시간없어서 ,,,
    if((scene_lobby._this._protoZoneInGame._zoneType & zoneType.PVP_5C5) == zoneType.none)
        return;
    
    float curPosY = -_PosSize.y;
    
    for(int idx = 0, imax = _listItemBtn.Count; idx < imax; idx++)
    {
        for(int j = 0; j < imax; j++)
        {
            slotItem_userList item = (slotItem_userList)_listItemBtn[j];
            
            if(netPeer._userIdx[idx] == item._player._id)
            {
                item._PosSize.y = curPosY;
                curPosY += _ScrollIntervalV;
                break;
            }
        }
    }
    
    // Sorting after repositioning keeps the list indices equal to the _userIdx positions that
    // SetTeamButtons reads.
    _listItemBtn.Sort(UserListSort);

    SetTeamButtons(null, false);

    for(int i = 0, imax = _listItemBtn.Count; i < imax; i++)
    {
        slotItem_userList item = (slotItem_userList)_listItemBtn[i];
        
        // Only the two swapped players' PvP elements are made transparent.
        if(sA == item._player._id || sB == item._player._id)
        {
            item._pvp._alpha = 0.0f;
        }
    }
    
    foreach(ItemBtnBase item in _listItemBtn)
    {
        foreach(BtnBase it in item._child)
        {
            it.SetCurPS(ref it._CurPS, it._PosSize);
        }
    }
}
}

/// <summary>
/// A mesh button for the object edit window that closes that window when released.
/// </summary>
public class objEdit_btn2 : BtnBaseMesh
{
public btnType _type;

bool _press;

void Start()
{
    // Sets the mesh up with the scene's pixel scale and camera rotation.
    Init_BtnBaseMeshEx(SceneControl._control._pixelScale, SceneControl._control._camRot);
}
public override void ButtonUpdateEd()
{
    // While pressed, clears the camera's range-ignore time. A move threshold of 2 turns the press
    // into release state R1 and sets _press; any other value clears _press.
    if(_BtnStat == BtnStat.BtnStat_P1 
        || _BtnStat == BtnStat.BtnStat_P2)
    {
        // 클릭 범위일때.
        SceneControl._control._CamMoveZoom.ClrRangeIgnTime();
        if(SceneControl._control._CamMoveZoom._MoveThreshold == 2)
        {
            _press = true;
            _BtnStat = BtnStat.BtnStat_R1;
        }
        else//  영역 밖이면 취소.
            _press = false;
    }
    
    // On a release not marked by _press, sell and ok buttons are drawn in the P2 state.
    if(_BtnStat == BtnStat.BtnStat_R1 && !_press)
    {
        if(_type == btnType.edit_sell || _type == btnType.edit_ok)
            SetDrawBtnStat(BtnStat.BtnStat_P2);
    }
}
void LateUpdate()
{
    // Keeps the mesh at the transform position facing the camera rotation every frame.
    UpdateMeshPos(transform.position, SceneControl._control._camRot);
    
    // A release not marked by _press closes the edit window for cancel, ok and create buttons
    // alike.
    if(_BtnStat == BtnStat.BtnStat_R1 && !_press)
    {
        if(_type == btnType.edit_cancel)
        {
            objEdit_win2._this.CloseWin();
        }
        else if(_type == btnType.edit_ok || _type == btnType.edit_create)
        {
            objEdit_win2._this.CloseWin();
        }
    }
}
}
