/*
 * Turns touches into button states for UI elements that act as buttons, draggable windows or
 * scroll windows, keeping every registered BtnBase in the static _AllButton list.
 * AButtonSetLayerAndSort fills and sorts that list, and a button is not updated until it is in it.
 * Each AButtonUpdate walks the list in order, where ButtonUpdate calls Button and then
 * SetButtonStat to get a BtnStat, moves dragged windows, and scrolls or cancels child presses. It
 * then walks the list in reverse to ease positions, compute colours and push scroll values into
 * children. A press is owned through _pressID and _fingerID, and the static _AlreadyOver lets one
 * button take the hover or release-inside state per pass. Drawing runs separately through
 * DrawBtnGUI, Draw_BtnBase and DrawButton, which picks one of four textures by state.
 */
using UnityEngine;

public class BtnBase : UIElement
{
    /// <summary>
    /// The three delegate types share one signature; when called through DrawBtnGUI the bool is
    /// true only on a Repaint event.
    /// </summary>
    public delegate void DrawFunc(bool Draw);
    public delegate void DrawStFunc(bool Draw);
    public delegate void InputFunc(bool Draw);

    [System.NonSerialized]
    public btnType	_btnType		= btnType.TYPE_BUTTON;
    /// <summary>
    /// When true, Init_TexResolution reloads every slot that has a valid bundle name and replaces
    /// any texture already assigned; when false, a slot is loaded by name only while it is still
    /// null.
    /// </summary>
    public bool		_isBundleLoad;
    /// <summary>
    /// Passed to each bundleEleName's GetBundle when Init_TexResolution loads a texture by name.
    /// </summary>
    public string	_defBundle;
    /// <summary>
    /// When this array has entries, IsInside hit-tests with a physics raycast against these objects
    /// instead of a rectangle, and SetButtonStat's release check takes the same path; its Length is
    /// read directly, so it must be assigned, at least as an empty array.
    /// </summary>
    public GameObject[] _ColliderObj;	// collider object for item icon click detection
    /// <summary>
    /// Transparent buttons are skipped by AButtonFocus and AButtonInside, do not count as another
    /// running press in SetButtonStat, and never set _AlreadyOver.
    /// </summary>
    public bool	_Transp;	// transparent button (for unpress, focus or over)
    /// <summary>
    /// Buttons with this set cannot be picked by AButtonFocus.
    /// </summary>
    public bool	_noFocus;	// false = focus on press
    /// <summary>
    /// A nonzero value makes IsInside accept points within half the width plus this value from the
    /// centre of _CurPS; a positive value also skips the rectangle bound test, so the circle may
    /// reach past the rect. Init_BtnBase multiplies it by _screenRatioW on first init.
    /// </summary>
    public float	_Circle;	// circle width. 0 = ignore circle
    /// <summary>
    /// Added to the touch point before the hit tests, moving the test centre; scaled together with
    /// _Circle.
    /// </summary>
    public float	_CircleX;	// circle central X offset (iphone 2X), const value
    public float	_CircleY;	// circle central Y offset (iphone 2X), const value
    /// <summary>
    /// Widens the rectangle test by this amount on each side; Init_BtnBase scales it by
    /// _screenRatioW only when _Circle is nonzero.
    /// </summary>
    public float	_insideB;	// margin outside, extend collider size or window size (rect)
    public bool	_Alphablend;	// alphablend
    /// <summary>
    /// DrawButton picks by state: texture 1 for E and R2, 2 for O, R1 and P3, 3 for P1 and P2, 4
    /// for D; a state whose texture is null draws nothing.
    /// </summary>
    public Texture	_Texture1;	// push release texture
    public Texture	_Texture2;	// over texture
    public Texture	_Texture3;	// press texture
    public Texture	_Texture4;	// disable texture
    /// <summary>
    /// Bundle names for the four button textures, loaded by Init_TexResolution.
    /// </summary>
    public bundleEleName _Texture1Name;
    public bundleEleName _Texture2Name;
    public bundleEleName _Texture3Name;
    public bundleEleName _Texture4Name;
    /// <summary>
    /// Zero means not yet computed; SetCurUIScale fills it and both GetUIScale overloads multiply
    /// by it.
    /// </summary>
    protected float	_CurUIScale;	// update on first Init_BtnBase call
    /// <summary>
    /// Toggled by ShowBtnTexture; the base DrawButton draws no texture while false, but _DrawFunc
    /// still runs.
    /// </summary>
    protected bool	_DrawBtnTexture = true;
    /// <summary>
    /// Passed to the texResolution overload of SetOrgPS in Init_TexResolution.
    /// </summary>
    public bool	_ignPosScale;
    // texture resolution
    public texResType _texResType1;
    /// <summary>
    /// If any of the four is not none, Init_TexResolution fetches all four entries into _texR1 to
    /// _texR4 and replaces each texture whose entry is not null.
    /// </summary>
    public texResType _texResType2;
    public texResType _texResType3;
    public texResType _texResType4;
    /// <summary>
    /// Filled in Init_TexResolution from TextureResolutionManager.GetTexRes; a null entry leaves
    /// the matching texture as it was.
    /// </summary>
    [System.NonSerialized]
    public texResolution _texR1;
    [System.NonSerialized]
    public texResolution _texR2;
    [System.NonSerialized]
    public texResolution _texR3;
    [System.NonSerialized]
    public texResolution _texR4;
    /// <summary>
    /// Set on the first Init_TexResolution call so loading and resolution sizing run once per
    /// object, even when Init_BtnBase runs again.
    /// </summary>
    protected bool	_initTexRes;

    // user call function
    [System.NonSerialized]
    public DrawFunc		_DrawFunc;
    /// <summary>
    /// Caller hooks: Draw_BtnBase calls _DrawStFunc first, even for hidden buttons, _DrawFunc after
    /// the texture (inside the viewport area when clipping), and _InputFunc last; DrawBtnGUI also
    /// calls _InputFunc alone for events other than Layout and Repaint.
    /// </summary>
    [System.NonSerialized]
    public DrawStFunc	_DrawStFunc;
    [System.NonSerialized]
    public InputFunc	_InputFunc;

    /// <summary>
    /// Touch id that began the current press; Button and SetButtonStat let only that touch id
    /// continue it.
    /// </summary>
    [System.NonSerialized]
    public int _fingerID;
    /// <summary>
    /// Nonzero while this button owns a press and holds the id GenPressID gave at press start.
    /// SetChildButtonUpdate copies a parent's id into a child so both share one press, and
    /// ClearPressID zeroes the id of every button that does not match.
    /// </summary>
    [System.NonSerialized]
    public uint _pressID;

    // BtnStat
    static uint _genPressID;
    /// <summary>
    /// Recomputed by Button on each ButtonUpdate with input. From SetButtonStat, P1 means the press
    /// began inside, P2 held inside or dragging, P3 held but outside, R1 released inside, R2
    /// released elsewhere or cancelled by scrolling, O hover, D disabled and E idle.
    /// </summary>
    [System.NonSerialized]
    public BtnStat	_BtnStat = BtnStat.BtnStat_E;	// current button status
    /// <summary>
    /// When not N, SetButtonStat returns this value and drops the press; set through SetCoStat.
    /// </summary>
    [System.NonSerialized]
    public BtnStat	_CoStat;		// coersive button stat
    /// <summary>
    /// When not N, DrawButton and GetDrawBtnStat use it in place of _BtnStat.
    /// </summary>
    protected BtnStat	_DrawBtnStat;	// coersive button stat for Draw
    /// <summary>
    /// Static: the first non-transparent button to report hover or release-inside sets it, and
    /// later buttons then fail the hover and release rectangle or circle tests in SetButtonStat
    /// until ClearAlreadyOver resets it.
    /// </summary>
    static bool _AlreadyOver;
    /// <summary>
    /// While true, SetButtonStat turns P1 into P2 and R1 into O and returns early, so a closing
    /// window can neither start nor finish a click; LockWin and UnLockWin also read it.
    /// </summary>
    [System.NonSerialized]
    public bool	_IsStClose;
    /// <summary>
    /// Guards Close so its work is done at most once.
    /// </summary>
    protected bool	_IsClose;
    /// <summary>
    /// These flags are cleared at the start of every Button call and set from the new state, so
    /// each describes the current frame only.
    /// </summary>
    [System.NonSerialized]
    public bool	_IsPress;		// button is pressed
    [System.NonSerialized]
    public bool	_PressSt;		// button pressed (first frame)
    [System.NonSerialized]
    public bool	_PressEd;		// button released (first frame)
    /// <summary>
    /// Set to the touch position on the frame the internal press starts.
    /// </summary>
    [System.NonSerialized]
    public Vector2 _TouchStPos;	// touch start position
    [System.NonSerialized]
    public Vector2 _TouchPos;		// current touch position
    /// <summary>
    /// Last touch point read in Button; the movable and scroll code use it as the drag position,
    /// and busy inertia overwrites it with _TouchPos.
    /// </summary>
    [System.NonSerialized]
    public Vector2 _InternalPos;	// internal touch point
    /// <summary>
    /// Latched when a press starts and cleared on its release, so it carries across frames; Button
    /// uses it to drop a repeated press start, ignore a release with no press, and force a release
    /// once the state leaves P1 and P2.
    /// </summary>
    [System.NonSerialized]
    public bool	_IsInternalPress;	// internal press status
    [System.NonSerialized]
    public bool	_InternalPressEd;	// internal release

    // all buttons, sorted by layer
    public static BtnBase[] _AllButton;
    /// <summary>
    /// Loops other than FindButton's run to this count; AButtonSetLayerAndSort sets it together
    /// with _AllButton, filled from index 0 in sorted order.
    /// </summary>
    public static int _numAllButton;
    // pending size scale for texture resolution
    public static float _scale;
    // ray test for collider buttons
    public static Ray _Ray;
    /// <summary>
    /// Scratch ray and hit shared by all buttons and overwritten by each collider hit test in
    /// IsInside.
    /// </summary>
    public static RaycastHit _RayHit;

    // unique button options
    [System.NonSerialized]
    public bool	_useMoveThreshold = true;	// true == if move distance less than some pixel, when button press, don't move window
    /// <summary>
    /// When set, Button skips any touch whose tapCount is above 1.
    /// </summary>
    [System.NonSerialized]
    public bool	_onlyFirstTap = false;	// only first tap
    /// <summary>
    /// Passed to the SmoothVector4 built in Init_BtnBase.
    /// </summary>
    public const float _SmoothMovementValue	= 15f;		// slide & scroll limit value by smooth
    const float _circle_R1 = 30f;	// burst from rect to circle
    const float _rectX_R1 = 30f;
    const float _rectY_R1 = 30f;
    const float _rectW_R1 = 60f;
    const float _rectH_R1 = 60f;
    /// <summary>
    /// Drag threshold before _screenRatioW. Init_BtnBase triples it when _useMoveThreshold is set,
    /// so 15 becomes 45; a movable window then moves once the touch travels more than 45 *
    /// _screenRatioW * 0.5, i.e. 22.5 pixels at ratio 1, and a held child in a scroll parent is
    /// released after 45 pixels of scroll.
    /// </summary>
    float _Scroll_IgnChildBtn	= 15f;	// button release if scroll move starts
    /// <summary>
    /// Target written by drags: position and size for a movable window, scroll offsets in x and y
    /// for a scroll window; ButtonUpdate_PosColor eases _PosSize or _SmoothScrollH/V toward it.
    /// </summary>
    [System.NonSerialized]
    public Rect _SmoothPosSize;					// Smooth movement Pos & Size
    /// <summary>
    /// Created in Init_BtnBase; when null, ButtonUpdate_PosColor jumps straight to the target.
    /// </summary>
    protected SmoothVector4 _SmoothMovementTran;	// Smooth movement Translation
    // Scroll
    public int _ScrollItemRange;		// scroll item range
    public int _ScrollIntervalH;			// scroll view interval for fast scroll slow scroll, also set for align,   HORIZONTAL
    public int _ScrollIntervalV;			// scroll view interval for fast scroll slow scroll, also set for scroll, VERTICAL
    /// <summary>
    /// True while a drag is scrolling or a start/end jump was applied; reset at each scroll-window
    /// update and by StopHide.
    /// </summary>
    [System.NonSerialized]
    public bool	_IsScrollUpdate;		// scroll view update, by scroll value or parent window moved
    /// <summary>
    /// Pending jump from SetStartScrollView or SetEndScrollView: 0 none, 1 jump at once, -1 move
    /// only the target so the change is eased; consumed by the next unpressed scroll update.
    /// </summary>
    protected int _StartScrollView = 0;	// to scroll begin position
    protected int _EndScrollView = 0;		// to scroll end position
    /// <summary>
    /// Becomes true once a press on this window has moved past the threshold; children of a scroll
    /// parent read it to give up their press. Reset whenever the state is neither P1 nor P2.
    /// </summary>
    protected bool _ScrollMoveSt;			// scroll view move starts
    /// <summary>
    /// Set on a child whose press was cancelled because its scroll parent started moving.
    /// </summary>
    protected bool _ScrollBtnUnpress;		// scroll view move mode. top button release
    /// <summary>
    /// Offset from the window position to the touch at press start, so the grabbed point stays
    /// under the finger: target = touch - offset.
    /// </summary>
    protected Vector2 _MoveStartPos;		// touch start position
    /// <summary>
    /// Scroll values at press start, passed to children through SetParentStat.
    /// </summary>
    protected float _StartScrollH;		// scroll value H when scroll view move start
    protected float	_StartScrollV;		// scroll value V when scroll view move start
    /// <summary>
    /// Displayed scroll offsets, eased toward _SmoothPosSize.x and .y by ButtonUpdate_PosColor.
    /// </summary>
    [System.NonSerialized]
    public float _SmoothScrollH;			// scroll value H smooth
    [System.NonSerialized]
    public float _SmoothScrollV;			// scroll value V smooth
    /// <summary>
    /// Scroll range: at rest the target is clamped to [-limit, 0]; while dragging it may overshoot
    /// by up to the window or viewport size.
    /// </summary>
    [System.NonSerialized]
    public float _LimitScrollH;			// scroll limit value H. window size is fix
    [System.NonSerialized]
    public float _LimitScrollV;			// scroll limit value V. window size is fix
    /// <summary>
    /// Multiplies the touch position before the scroll math, so the target becomes start scroll
    /// plus this factor times the travel; 0.5 scrolls half as far as the finger.
    /// </summary>
    protected float _MulScrollH = 1f;		// multiple position value for parallax scroll background
    protected float _MulScrollV = 1f;			//
    // Unique
    [System.NonSerialized]
    public int _FilterFingerId;			// only button assigned number can work
    //
    [System.NonSerialized]
    public BtnDrawType _DrawType;			// color button or ignore button
    [System.NonSerialized]
    public bool	_underWindow;			// created under fade window, still behind layer
    /// <summary>
    /// Non-None while WinUpdateFadeClose is running a fade or slide.
    /// </summary>
    [System.NonSerialized]
    public FadeType _FadeCross;			// fade in and out
    /// <summary>
    /// Counted down by the UI delta time before the transition advances; both fade setters reset it
    /// to zero.
    /// </summary>
    protected float	_FadeWait;
    /// <summary>
    /// Transition progress from 0 to 1.
    /// </summary>
    protected float _FadeAdv;
    /// <summary>
    /// Steps taken; the transition cannot end before the second step, so even a very high speed
    /// shows one partial frame.
    /// </summary>
    protected int	_FadeInc;
    /// <summary>
    /// Progress per unit of UI delta time: speed 4 with delta 0.1 advances 0.4 per step.
    /// </summary>
    protected float	_FadeSpeed;
    /// <summary>
    /// Second window faded or slid out while this one comes in; closed at the end when _CloseOutWin
    /// is set.
    /// </summary>
    protected WinBase _OutWin;
    protected bool	_CloseOutWin;			// closing outWin
    /// <summary>
    /// Built in Init_BtnBase only for movable or scrolling windows; null otherwise, so every use is
    /// guarded.
    /// </summary>
    protected MoveInertia _moveInertia;
    /// <summary>
    /// Buttons whose press does not block this one; see SetButtonStat. AddAllowBtn appends to it.
    /// </summary>
    public BtnBase[] _Allow;				// button press can work if allow buttons are enable
    public bool	_Collider;				// have box collider
    /// <summary>
    /// While held, SetButtonStat keeps P2 wherever the touch goes instead of switching to P3.
    /// </summary>
    public bool	_dragMode;				// drag mode, button enable continuously
    /// <summary>
    /// On the first ButtonUpdate with no deferred draws, FullScreenWindow(true) is requested once,
    /// recorded in _curFullScreen.
    /// </summary>
    public bool	_FullScreen;			// fullscreen mode. force 980x490 screen
    protected bool	_curFullScreen;
    /// <summary>
    /// When set and the parent is out of screen, ButtonUpdate and ButtonUpdate_PosColor mark this
    /// button out of screen and return, and _UpdateChild stops descending from it.
    /// </summary>
    [System.NonSerialized]
    public bool	_chkParentOutScreen;	// check parent out screen and Ignore button update
    /// <summary>
    /// Holds the sqrMagnitude from the rect centre stored by the last circle test.
    /// </summary>
    [System.NonSerialized]
    public float _sqrtDistFromCenter;	// version : circle ignored if less than zero
    // Texture Blending
    public uiBlendType _blendType;			// texture blend type
    public Texture _texBlend;			// texture blend map
    public Texture _texLightMap;			// texture light map
    public Texture _texDetailMap;			// texture detail map
    public bundleEleName _texBlendName;
    public bundleEleName _texLightMapName;
    public bundleEleName _texDetailMapName;
    /// <summary>
    /// A negative X or Y tile becomes a random value in [0, -value) after scaling, and
    /// _detailSpdX/Y shift the offsets per unit of UI delta time while drawing.
    /// </summary>
    public float _detailTileS;			// Detail map - detail tiling scale
    public float _detailTileX;			// Detail map - detail tiling x
    public float _detailTileY;			// Detail map - detail tiling y
    public float _detailSpdX;			// Detail map - tiling offset x life cycle
    public float _detailSpdY;			// Detail map - tiling offset y life cycle


    //////////////////////////////////////////////////////////////
    //
    // BtnStat Process
    //
    //////////////////////////////////////////////////////////////
    // generate press id
    public static uint GenPressID()
    {	// 1, 2, 3, ..., 2^32 - 2, 0 == no button
        // Pre-increment makes 1 the first id handed out.
        _genPressID++;
        return _genPressID;
    }
    // clear button over status
    public static void ClearAlreadyOver()
    {
        // _AlreadyOver is reset only here, so SetButtonStat's hover and release-inside tests stay
        // blocked for all buttons until this runs.
        _AlreadyOver = false;
    }
    // lock button
    public static BtnBase _lockButton;
    /// <summary>
    /// Root of the first focusable button in list order, found again by each AButtonUpdate.
    /// </summary>
    public static BtnBase _FocusButton;
    /// <summary>
    /// Set to null at the start of AButtonUpdate; Button fills it with the first button that frame
    /// holding a press or just released.
    /// </summary>
    public static BtnBase _OverButton;				// last overed(for focus)
    /// <summary>
    /// When set, IsInside returns false for every other button, and SetButtonStat gives other held
    /// buttons E or D.
    /// </summary>
    public static BtnBase _exclusiveButton;			// exclusive button
    public static bool _stillWaiting;				// button still don't response	// don't waiting from popup window
    public static bool _lockBtn_ignWaiting;		// button lock, but ignore waiting	// if false(response), unlock button. use for popup window's up, down, left right, exit
	
    // lock button
    public static void UnlockButton()
    {
        _lockButton = null;
    }
    // lock window
    public static BtnBase _lockWin;
    /// <summary>
    /// Creates the blocking background window on Layer12 only when none exists or the old one is
    /// closing, so repeated calls keep a single window; it is kept across scene loads.
    /// </summary>
    public static void LockWin()
    {
        if (_lockWin == null || _lockWin._IsStClose)
        {
            _lockWin = UIManagerGame._this.CreateWin_BG(UILayer.Layer12, true);
            SceneBase.DontDestroyOnLoad(_lockWin.gameObject);
        }
    }
    public static void UnLockWin()
    {
        // Removed from the keep-across-loads list before closing; Close(false) skips the re-sort,
        // and the waiting message is destroyed with it.
        if (_lockWin != null && !_lockWin._IsStClose)
        {
            SceneBase.RemoveListDontDestroy(_lockWin.gameObject);
            _lockWin.Close(false);
            UIManagerGame._this.DestroyWin_WaitingMessage();
        }
    }
    // find button
    public static BtnBase FindButton(string name)
    {
        // Null or empty name returns null.
        if (name == null || name.Length == 0)
            return null;

        foreach (BtnBase button in _AllButton)
        {
            if (button != null && button.isActiveAndEnabled)
            {
                // Prefix match: only the first name.Length characters are compared, so "Btn"
                // matches a GameObject named "BtnOK"; the first active and enabled button in sort
                // order wins.
                if (string.Compare(name, 0, button.gameObject.name, 0, name.Length) == 0)
                    return button;
            }
        }

        return null;
    }

    // get button stat
    public BtnStat GetBtnStat()		{ return _BtnStat; }
    // get draw button stat
    public BtnStat GetDrawBtnStat()
    {
        // N means no forced draw stat, so the real stat is used.
        if (_DrawBtnStat != BtnStat.BtnStat_N)
            return _DrawBtnStat;

        return _BtnStat;
    }
    // set BtnBase Show
    public void ShowBtnTexture(bool Show) { _DrawBtnTexture = Show; }
    // set call function
    public void SetDrawFunc(DrawFunc Func) { _DrawFunc = Func; }
    public void SetDrawStFunc(DrawStFunc Func) { _DrawStFunc = Func; }
    public void SetInputFunc(InputFunc Func) { _InputFunc = Func; }
    // set button stat
    public void SetCoStat(BtnStat Stat)
    {
        // A value other than N overrides _BtnStat at once; passing N clears the override and
        // SetButtonStat computes the state again on the next update.
        _CoStat = Stat;
        if (_CoStat != BtnStat.BtnStat_N)
            _BtnStat = _CoStat;
    }
    // set current UIScale
    public bool SetCurUIScale()
    {
        // Computed once; a zero result, from a zero _UIscale, is recomputed on later calls.
        if (_CurUIScale == 0f)
        {
            if (_UIscale <= 1f)
            {
                // Scaled sizes at or below 1 also follow the screen height ratio: _UIscale 0.5
                // with _screenRatioH 1.5 gives 0.75.
                if (_SizeT == UISize.Scale || _SizeT == UISize.ScaleB)
                {
                    _CurUIScale = _screenRatioH * _UIscale;
                }
                else
                    _CurUIScale = _UIscale;
            }
            else
                _CurUIScale = _UIscale;
        }

        // True when the scale changes anything.
        if (_CurUIScale != 1f)
            return true;
        return false;
    }
    // get current texture scale
    public float GetUIScale(float v)
    {
        if (v == 0f)
            return v;
        // Zero stays zero; otherwise rounded, e.g. 0.75 * 33 = 24.75 gives 25. Mathf.Round sends
        // halves to the even number, so 0.75 * 30 = 22.5 gives 22.
        return Mathf.Round(_CurUIScale * v);
    }
    public int GetUIScale(int v)
    {
        if (v == 0)
            return v;
        // Adds 0.5 and truncates toward zero: 0.75 * 30 = 22.5 gives 23 here, unlike the float
        // overload, and a negative -24.75 + 0.5 gives -24.
        return (int)(_CurUIScale * v + 0.5f);
    }
    // set coersive draw button stat
    public virtual void SetDrawBtnStat(BtnStat Stat) { _DrawBtnStat = Stat; }


    //////////////////////////////////////////////////////////////
    //
    // Scroll
    //
    //////////////////////////////////////////////////////////////
    // set button state, hightlight when move starts, for select box in scroll
    public void SetStartScrollView(bool Smooth)
    {
        // Only a request: the scroll-stop branch of ButtonUpdate applies it on the next update of
        // an unpressed scroll window. Smooth (-1) moves only the target, so ButtonUpdate_PosColor
        // eases there; otherwise (1) the displayed scroll snaps too.
        _StartScrollView = Smooth ? -1 : 1;
    }
    public void SetEndScrollView(bool Smooth)
    {
        _EndScrollView = Smooth ? -1 : 1;
    }

    //////////////////////////////////////////////////////////////
    //
    // Button Allow
    //
    //////////////////////////////////////////////////////////////
    public static bool AddAllowBtn(BtnBase btn, BtnBase addAllow)
    {
        // Grows the array by one through copy, reallocate and append, e.g. two entries become
        // three with addAllow at index 2; duplicates are not checked and the result is always
        // true.
        if (btn._Allow != null && btn._Allow.Length > 0)
        {
            BtnBase[] tmpAllow = new BtnBase[btn._Allow.Length];
            System.Array.Copy(btn._Allow, tmpAllow, btn._Allow.Length);
            btn._Allow = null;
            btn._Allow = new BtnBase[tmpAllow.Length + 1];
            System.Array.Copy(tmpAllow, btn._Allow, tmpAllow.Length);
            btn._Allow[tmpAllow.Length] = addAllow;
            tmpAllow = null;
        }
        else
        {
            btn._Allow = new BtnBase[1];
            btn._Allow[0] = addAllow;
        }
        return true;
    }


    //////////////////////////////////////////////////////////////
    //
    // GameObject Active & DrawWindow Depth
    //
    //////////////////////////////////////////////////////////////
    // set button layer
    public static void AButtonSetLayer()
    {
        // All SetCurLayer calls finish before any SetChildLayer starts; null entries are skipped.
        int numAllButton = _numAllButton;
        for (int i = 0; i < numAllButton; i++)
        {
            if (_AllButton[i] != null)
            {
                _AllButton[i].SetCurLayer();
            }
        }
        for (int i = 0; i < numAllButton; i++)
        {
            if (_AllButton[i] != null)
            {
                _AllButton[i].SetChildLayer();
            }
        }
    }
    // button layer sort
    public static void AButtonSetLayerAndSort()
    {
        // Rebuilds the registry from every loaded BtnBase. Resources.FindObjectsOfTypeAll also
        // returns inactive objects and assets, so only objects with HideFlags.None are kept,
        // counted in one pass and copied in a second.
        _AllButton = null;
        _numAllButton = 0;
        UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(typeof(BtnBase));
        BtnBase[] buttons = objs as BtnBase[];
        int buttonLen = buttons.Length;
        for (int i = 0; i < buttonLen; i++)
        {
            if (buttons[i].hideFlags == HideFlags.None)
                _numAllButton++;
        }

        _AllButton = new BtnBase[_numAllButton];
        int idx1, idx2;
        idx1 = idx2 = 0;
        for (; idx1 < buttonLen; idx1++)
        {
            if (buttons[idx1].hideFlags == HideFlags.None)
                _AllButton[idx2++] = buttons[idx1];
        }
        buttons = null;

        // Layers are refreshed before the array is sorted with sortCallback.
        AButtonSetLayer();

        System.Array.Sort(_AllButton, new sortCallback());
    }


    //////////////////////////////////////////////////////////////
    //
    // Update & Other Functions
    //
    //////////////////////////////////////////////////////////////
    public static void AButtonUpdate(bool UpdateOnCall = false)
    {
        _lockBtn_ignWaiting = false;
        // Focus goes to the first focusable button in list order, reduced to its root.
        _FocusButton = AButtonFocus();		// get focus button(top button)
        if (_FocusButton)
            _FocusButton = (BtnBase)_FocusButton.GetRoot();
        _OverButton = null;

        // True only on the first pass, so a restart cannot count _deferredDrawCount down twice in
        // one call; buttons already updated run ButtonUpdate again after a restart.
        bool btnAction = true;
    Restart:
        // if window fade closed, layer changed. so, check all button again
        for (int i = 0; i < _numAllButton; i++)
        {
            if (_AllButton[i] == null || !_AllButton[i]._init || !_AllButton[i].gameObject.activeInHierarchy) continue;
            // With UpdateOnCall each call counts a deferred button down by one, and it is skipped
            // while the count is above zero: a count of 2 becomes 1 and is skipped, then 0 on the
            // next call, when it updates.
            if (btnAction && UpdateOnCall) {
                if(_AllButton[i]._deferredDrawCount > 0) {
                    _AllButton[i]._deferredDrawCount--;
                }
            }
            if(_AllButton[i]._deferredDrawCount > 0) continue;
            _AllButton[i].ButtonUpdate(true);	// button update and action
            if (_AllButton[i].WinUpdateFadeClose())	// update window fade close
            {
                btnAction = false;
                goto Restart;
            }
        }
        // reverse update pos and color for child window
        for (int i = _numAllButton - 1; i >= 0; i--)
        {
            // Second pass in reverse list order: eases position, sets colour and pushes scroll
            // state into children.
            if (_AllButton[i] == null || !_AllButton[i]._init || !_AllButton[i].gameObject.activeInHierarchy) continue;
            _AllButton[i].ButtonUpdate_PosColor();	// reverse position and color update
            _AllButton[i].UpdateChild(false);
        }
    }
    // get focus button
    public static BtnBase AButtonFocus()
    {
        // First entry in list order that is initialised, shown, not transparent, focusable and
        // active.
        for (int i = 0; i < _numAllButton; i++)
        {
            if (_AllButton[i] == null || !_AllButton[i]._init || !_AllButton[i].IsShow() ||
                _AllButton[i]._Transp || _AllButton[i]._noFocus)
                continue;
            if (!_AllButton[i].gameObject || !_AllButton[i].gameObject.activeInHierarchy)
                continue;
            return _AllButton[i];
        }
        return null;
    }
    /// <summary>
    /// Returns the first hit in list order. The loop already requires IsShow, so ign only lets a
    /// disabled button match.
    /// </summary>
    public static BtnBase AButtonInside(HitType type, float x, float y, bool ign)
    {
        for (int i = 0; i < _numAllButton; i++)
        {
            if (_AllButton[i] == null || !_AllButton[i]._init || !_AllButton[i].IsShow() ||
                _AllButton[i]._Transp || !_AllButton[i].gameObject.activeInHierarchy)
                continue;
            if (_AllButton[i].IsInside(type, x, y, ign))
                return _AllButton[i];
        }
        return null;
    }
    public void WaitResponse()
    {
        // Shows the waiting message when this button was just released inside (R1) while another
        // button holds the lock.
        if (_lockButton != null && _lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
        {
            UIManagerGame._this.CreateWin_WaitingMessage(false);
        }
    }

    // set window fade in
    public void SetFadeIn(float speed)
    {
        _Show = true;
        _Enable = true;
        _BehindLayer = false;
        _FadeCross = FadeType.Alpha;
        _FadeSpeed = speed;
        _FadeWait = 0f;
        _FadeAdv = 0f;
        // Alpha starts at 0 and _CurColor alpha is zeroed at once, so the window does not show
        // opaque before the first fade step.
        _FadeAlpha = 0f;
        _FadeInc = 0;
        _OutWin = null;
        _CloseOutWin = false;
        _CurColor = _Color;
        _CurColor.a *= _FadeAlpha;
    }
    // set window fade out
    public void SetFadeOut(float speed, bool reset = false)
    {
        _BehindLayer = false;
        _FadeCross = FadeType.IAlpha;
        _FadeSpeed = speed;
        _FadeWait = 0f;
        // Without reset, a fade-out starts from the mirror of current progress: a fade-in at 0.3
        // continues as a fade-out at 0.7, alpha 0.3, so alpha does not jump. _OutWin is left as it
        // was.
        _FadeAdv = reset ? 0f : 1f - _FadeAdv;
        _FadeInc = 0;
    }
    /// <summary>
    /// Advances the transition one step and returns true only on the step that finishes it, which
    /// makes AButtonUpdate restart its pass.
    /// </summary>
    bool WinUpdateFadeClose()
    {
        if (_FadeCross != FadeType.None)
        {
            _FadeWait -= gu._uiDeltaTime;
            if (_FadeWait > 0f)
                return false;

            // On the first step after the wait, layers are recomputed for all buttons.
            if (_FadeAdv == 0f)
                AButtonSetLayer();

            _FadeAdv += gu._uiDeltaTime * _FadeSpeed;
            _FadeInc++;
            bool end = false;
            // Speed 4 with delta 0.1 gives 0.4, 0.8, then 1.2 clamped to 1 on the third step,
            // which ends it; with speed 100 the first step clamps but the end waits for the
            // second.
            if (_FadeAdv > 1f)
            {
                _FadeAdv = 1f;
                if (_FadeInc > 1)
                    end = true;
            }

            if (_FadeCross == FadeType.Alpha)
            {
                _FadeAlpha = _FadeAdv;
            }
            else if (_FadeCross == FadeType.IAlpha)
            {
                // With an out-window, the out-window fades while this one keeps its alpha.
                if (_OutWin)
                    _OutWin._FadeAlpha = 1f - _FadeAdv;
                else
                    _FadeAlpha = 1f - _FadeAdv;
            }
            else if (_FadeCross == FadeType.LeftSlide || _FadeCross == FadeType.LeftSlide2)
            {
                _IsTransform = true;
                // Slides in from one screen width to the right toward 0; LeftSlide2 moves the
                // out-window left by the progress. _IsTransform makes Draw_BtnBase apply the
                // matrix on its next draw.
                _Transform.SetTRS(new Vector3((1f - _FadeAdv) * _screenW, 0f, 0f), gu._qIdentity, gu._v3one);
                if (_FadeCross == FadeType.LeftSlide2 && _OutWin)
                {
                    _OutWin._IsTransform = true;
                    _OutWin._Transform.SetTRS(new Vector3(-_FadeAdv * _screenW, 0f, 0f), gu._qIdentity, gu._v3one);
                }
            }
            else if (_FadeCross == FadeType.RightSlide || _FadeCross == FadeType.RightSlide2)
            {
                _IsTransform = true;
                // Mirror case: enters from the left while the out-window leaves to the right.
                _Transform.SetTRS(new Vector3((1f - _FadeAdv) * -_screenW, 0f, 0f), gu._qIdentity, gu._v3one);
                if (_FadeCross == FadeType.RightSlide2 && _OutWin)
                {
                    _OutWin._IsTransform = true;
                    _OutWin._Transform.SetTRS(new Vector3(_FadeAdv * _screenW, 0f, 0f), gu._qIdentity, gu._v3one);
                }
            }

            if (end)
            {
                // A plain fade-out hides and disables this window at the end; when it was closing
                // an out-window, this window stays up. Alpha goes back to 1 so a later show starts
                // opaque.
                if (!_CloseOutWin && _FadeCross == FadeType.IAlpha)
                {
                    _Show = false;
                    _Enable = false;
                }
                _FadeCross = FadeType.None;
                _FadeAlpha = 1f;
                if (_OutWin && _CloseOutWin)
                {
                    _OutWin.CloseWinImm();
                }
                return true;
            }
        }
        return false;
    }
    // texture res
    public void Init_TexResolution()
    {
        if (_initTexRes)
            return;
        _initTexRes = true;

        // Each slot is loaded by bundle name when _isBundleLoad is set or the slot is empty, and
        // only if the name is valid; blend, light and detail maps follow the same rule.
        if (_isBundleLoad || _Texture1 == null)
        {
            if (_Texture1Name != null && _Texture1Name.IsValid()) {
                _Texture1 = (Texture)wwwManager.Load(_Texture1Name.GetBundle(_defBundle), _Texture1Name._name, wwwLoadType.Texture);
            }
        }
        if (_isBundleLoad || _Texture2 == null)
        {
            if (_Texture2Name != null && _Texture2Name.IsValid()) {
                _Texture2 = (Texture)wwwManager.Load(_Texture2Name.GetBundle(_defBundle), _Texture2Name._name, wwwLoadType.Texture);
            }
        }
        if (_isBundleLoad || _Texture3 == null)
        {
            if (_Texture3Name != null && _Texture3Name.IsValid()) {
                _Texture3 = (Texture)wwwManager.Load(_Texture3Name.GetBundle(_defBundle), _Texture3Name._name, wwwLoadType.Texture);
            }
        }
        if (_isBundleLoad || _Texture4 == null)
        {
            if (_Texture4Name != null && _Texture4Name.IsValid()) {
                _Texture4 = (Texture)wwwManager.Load(_Texture4Name.GetBundle(_defBundle), _Texture4Name._name, wwwLoadType.Texture);
            }
        }
        if (_isBundleLoad || _texBlend == null)
        {
            if (_texBlendName != null && _texBlendName.IsValid()) {
                _texBlend = (Texture)wwwManager.Load(_texBlendName.GetBundle(_defBundle), _texBlendName._name, wwwLoadType.Texture);
            }
        }
        if (_isBundleLoad || _texLightMap == null)
        {
            if (_texLightMapName != null && _texLightMapName.IsValid()) {
                _texLightMap = (Texture)wwwManager.Load(_texLightMapName.GetBundle(_defBundle), _texLightMapName._name, wwwLoadType.Texture);
            }
        }
        if (_isBundleLoad || _texDetailMap == null)
        {
            if (_texDetailMapName != null && _texDetailMapName.IsValid()) {
                _texDetailMap = (Texture)wwwManager.Load(_texDetailMapName.GetBundle(_defBundle), _texDetailMapName._name, wwwLoadType.Texture);
            }
        }

        // texture res
        if (_texResType1 != texResType.none ||
            _texResType2 != texResType.none ||
            _texResType3 != texResType.none ||
            _texResType4 != texResType.none)
        {
            _texR1 = TextureResolutionManager.GetTexRes(_texResType1);
            _texR2 = TextureResolutionManager.GetTexRes(_texResType2);
            _texR3 = TextureResolutionManager.GetTexRes(_texResType3);
            _texR4 = TextureResolutionManager.GetTexRes(_texResType4);
            // Size comes from the resolution entries here; Init_BtnBase afterwards also calls the
            // texture overload of SetOrgPS.
            SetOrgPS(ref _PosSize, _SizeT, _texR1, _texR2, _texR3, _texR4, _ignPosScale);
            // _scale is a static one-shot: the first button through here with a resolution type
            // takes it and resets it to 0, e.g. _scale 2 doubles width and height of that button
            // only.
            if (_scale != 0f)
            {
                _PosSize.width *= _scale;
                _PosSize.height *= _scale;
                _scale = 0f;
            }

            // Resolution textures take priority over loaded or assigned ones when their entry
            // exists.
            if (_texR1 != null) _Texture1 = _texR1._texture;
            if (_texR2 != null) _Texture2 = _texR2._texture;
            if (_texR3 != null) _Texture3 = _texR3._texture;
            if (_texR4 != null) _Texture4 = _texR4._texture;
        }
    }
    // button initialize
    public void Init_BtnBase(bool sort = false)
    {
        // _init is read before Init_UIElement, so the block guarded by !init runs only if the
        // element was not initialised on entry; later calls redo scale, textures and size without
        // rescaling circle or tiling values.
        bool init = _init;
        Init_UIElement();
        SetCurUIScale();	// set current scale with UIscale
        Init_TexResolution();

        SetOrgPS(ref _PosSize, _SizeT, _Texture1, _Texture2, _Texture3, _Texture4);
        if (!init)
        {
            // Scaled once, e.g. _Circle 10 at _screenRatioW 2 becomes 20; _insideB is scaled only
            // on this path.
            if (_Circle != 0f)
            {
                _Circle *= _screenRatioW;
                _CircleX *= _screenRatioW;
                _CircleY *= _screenRatioW;
                _insideB *= _screenRatioW;
            }
            // An all-zero viewport defaults to the button's own rect.
            if (_UsingViewport && _Viewport.x == 0 && _Viewport.y == 0 && _Viewport.width == 0 && _Viewport.height == 0)
            {
                _Viewport = _PosSize;
            }
            _SmoothMovementTran = new SmoothVector4(_SmoothMovementValue);
            _SmoothPosSize = _PosSize;
            // Inertia is only built for windows that can be dragged or scrolled.
            if (_Movable || _UsingScrollH || _UsingScrollV)
            {
                _moveInertia = new MoveInertia(2, 10f, 100f);
            }
            // _useMoveThreshold defaults to true, so the threshold is normally tripled, 15 to 45.
            if (_useMoveThreshold)
            {
                _Scroll_IgnChildBtn *= 3f;
            }
            //
            if (_blendType == uiBlendType.Detail || _blendType == uiBlendType.LightDetail)
            {
                if (_detailTileS != 0f)
                {
                    SetCurUIScale();
                    // The tiling scale is divided by the UI scale while offsets are multiplied and
                    // rounded: at scale 0.5, tileS 1 becomes 2 and tileX 10 becomes 5; a tileX of
                    // -10 becomes -5, then a random value in [0, 5).
                    if (_CurUIScale != 1f)
                        _detailTileS *= (1f / _CurUIScale);
                    if (_detailTileX != 0f)
                    {
                        if (_CurUIScale != 1f)
                            _detailTileX = Mathf.Round(_detailTileX * _CurUIScale);
                        if (_detailTileX < 0f)
                            _detailTileX = Random.Range(0f, -_detailTileX);
                    }
                    if (_detailTileY != 0f)
                    {
                        if (_CurUIScale != 1f)
                            _detailTileY = Mathf.Round(_detailTileY * _CurUIScale);
                        if (_detailTileY < 0f)
                            _detailTileY = Random.Range(0f, -_detailTileY);
                    }
                }
            }
        }
        // Pass true to also rebuild and resort _AllButton so this button takes part in
        // AButtonUpdate.
        if (sort)
            AButtonSetLayerAndSort();
    }
    // button start
    void Start()
    {
        // Start does not sort, so a button created at run time is only registered by a later
        // AButtonSetLayerAndSort.
        Init_BtnBase(false);
    }
    // stop & hide
    public void StopHide()
    {
        // Commits the drag target at once so no easing continues after hiding; a scroll window
        // snaps its displayed scroll instead.
        if (_Movable)
        {
            _PosSize = _SmoothPosSize;
        }
        else if (_UsingScrollH || _UsingScrollV)
        {
            _SmoothScrollH = _SmoothPosSize.x;
            _SmoothScrollV = _SmoothPosSize.y;
        }
        _IsScrollUpdate = false;
        if(_moveInertia != null)_moveInertia.StopInertia();
        UpdateChild(false);
        _Show = false;
    }
    // close
    public virtual bool Close(bool sort)
    {
        // A repeated call returns true without doing anything.
        if (_IsClose)
            return true;
        _IsClose = true;

        // close child window
        if (_child != null && _child.Length > 1)
        {
            // The Length > 1 checks and the self skip treat _child as including this button;
            // children close without re-sorting, leaving a single sort at the end.
            foreach (BtnBase btn in _child)
            {
                if (btn == this)
                    continue;
                if (btn)
                    btn.Close(false);
            }
        }
        // Destroyed before sorting, so the rebuilt registry no longer includes it.
        DestroyImmediate(this.gameObject);

        if (sort)
            AButtonSetLayerAndSort();
        return true;
    }
    // clear pressID as value 0
    public void ClearPressID()
    {//  ==== BtnStat (top down), released process by cur button cur pressid
        // Buttons sharing this button's id, such as children given it by SetChildButtonUpdate,
        // keep their press and all others are released; when this button's id is 0, only buttons
        // already at 0 match, so every press is cleared.
        if (_AllButton == null)
            return;

        for (int i = 0; i < _numAllButton; i++)
        {
            if (_AllButton[i]._pressID != _pressID)
                _AllButton[i]._pressID = 0; // BtnStat == free after releasing button
        }
    }

    // check outside of screen and ignoring update when parent out of screen
    public void ButtonUpdate(bool btnAction)
    {
        // Hidden buttons are skipped unless they still hold a press, which is then dropped below.
        if (!IsShow() && _pressID == 0)
            return;
        // Out-of-screen state passes from parent to child, and the child skips the rest,
        // ButtonUpdateEd included.
        if (_chkParentOutScreen && _Parent && _Parent._isOutScreen)
        {
            _isOutScreen = true;
            return;
        }
        // Hidden or disabled buttons lose their press id before Button runs, so the press cannot
        // continue.
        if (!IsShow() || !_Enable)
        {
            _pressID = 0;
        }

        if (_FullScreen && !_curFullScreen && _deferredDrawCount == 0)
        {
            if (uim._this)
            {
                _curFullScreen = true;
                uim._this.FullScreenWindow(true);
            }
        }

        // Under a hidden parent, input, drag and scroll are skipped; only the on-screen test and
        // ButtonUpdateEd run.
        if (!_ParentHide)
        {	
            // A disabled parent makes this button act as disabled (D) without changing _Enable.
            bool Enable = _Enable;
            if (Enable && _ParentDisable)
                Enable = false;

            // Touch id and phase scratch filled by Button.
            int tID = 0;
            int tP = -1;
            bool moveBusy = false;
            if (_UsingViewport && _RParentOMe)		// viewport always follow parent if parent have over-muse-function
            {
                SetCurPS_Vireport2(ref _CurVP, _Viewport);
                _CurVP.x += _ParentPos.x;
                _CurVP.y += _ParentPos.y;
            }
            // btnAction false, as from PosUpdateChild and SetChildButtonUpdate, keeps the state
            // from the last input pass and only runs movement.
            if (btnAction)
                Button(HitType.HitType_YInv, Enable, false, ref tID, ref tP);
            // Drag flags reset as soon as the press ends.
            if (_BtnStat != BtnStat.BtnStat_P1 && _BtnStat != BtnStat.BtnStat_P2)
            {
                _noUsingScroll = false;
                _ScrollMoveSt = false;
                _ScrollBtnUnpress = false;
            }

            if (_Movable)	// movable window move
            {
                if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2)
                {
                    // Drag position in window coordinates, with y flipped by YInv.
                    float x = _InternalPos.x;
                    float y = YInv(_InternalPos.y);
                    if (_BtnStat == BtnStat.BtnStat_P1)
                    {
                        _MoveStartPos.x = x - _PosSize.x;
                        _MoveStartPos.y = y - _PosSize.y;
                    }
                    // While inertia is busy, the touch is pinned to _TouchPos and a held press
                    // stays at P2; without input, float.MaxValue is passed as the time step.
                    if (_moveInertia != null)
                    {
                        _moveInertia.Update(this, (_BtnStat == BtnStat.BtnStat_P1) ? true : false, gu._uiTime, (btnAction) ? gu._uiDeltaTime : float.MaxValue);
                        if (_moveInertia.IsBusy())
                        {
                            moveBusy = true;
                            _InternalPos = _TouchPos;
                            if (_IsPress)
                                _BtnStat = BtnStat.BtnStat_P2;
                        }
                    }
                    if (!moveBusy && _useMoveThreshold)
                    {
                        // v2_ becomes the grab offset at press start minus the current one, i.e.
                        // how far the touch has moved against the target. The window follows once
                        // its squared length passes the squared half-threshold, more than 22.5
                        // pixels at ratio 1 with the tripled 45.
                        v2_ = _MoveStartPos;
                        v2_.x -= x - _SmoothPosSize.x;
                        v2_.y -= y - _SmoothPosSize.y;
                        float ignW = _Scroll_IgnChildBtn * _screenRatioW * 0.5f;
                        if (!_ScrollMoveSt && v2_.sqrMagnitude > ignW * ignW)
                            _ScrollMoveSt = true;
                    }
                    else
                        _ScrollMoveSt = true;

                    // Once moving, the target follows the touch minus the grab offset and keeps
                    // the current size; LimitMovaleWindow may then adjust it.
                    if (_ScrollMoveSt)
                    {	// executed when scroll moving
                        _SmoothPosSize.x = x - _MoveStartPos.x;
                        _SmoothPosSize.y = y - _MoveStartPos.y;
                        _SmoothPosSize.width = _PosSize.width;
                        _SmoothPosSize.height = _PosSize.height;
                    }
                    LimitMovaleWindow();
                }
            }
            else if (_ParentScrollH || _ParentScrollV)	// button up for movable window
            {
                // A held child of a scrolling parent gives up its press once the parent has
                // started moving (when thresholds apply) or the scroll length passes the full
                // threshold, 45 pixels at ratio 1.
                if (_BtnStat == BtnStat.BtnStat_P2)
                {
                    bool scrollButtUnpress = false;
                    if (_useMoveThreshold && _Parent && ((BtnBase)_Parent)._ScrollMoveSt)
                        scrollButtUnpress = true;
                    float LenH = _Scroll_IgnChildBtn * _screenRatioW;
                    if (scrollButtUnpress || _LengthScrollH > LenH || _LengthScrollV > LenH)	// button is released if move over btn unpress
                    {
                        _ScrollBtnUnpress = true;
                        if (!_Parent || !((BtnBase)_Parent)._noUsingScroll)
                        {
                            // PushRelease makes Button skip the touch phase, so SetButtonStat sees
                            // no press and releases, and Button turns R1 into R2 so no click
                            // fires; this button's children get the same call.
                            Button(HitType.HitType_YInv, Enable, true, ref tID, ref tP);
                            if (btnAction && _child != null)
                            {
                                foreach (BtnBase btn in _child)
                                {
                                    if (btn == this)
                                        continue;
                                    btn.Button(HitType.HitType_YInv, Enable, true, ref tID, ref tP);
                                }
                            }
                        }
                    }
                }
            }
            else if (_UsingScrollH || _UsingScrollV)	// scroll window
            {
                // While _noUsingScroll is set, this window ignores drags.
                if (!_noUsingScroll)	// quick release for window scroll, ignValue
                {
                    // A new press restarts the drag from the current eased scroll and stops any
                    // glide.
                    if (_BtnStat == BtnStat.BtnStat_P1)
                    {
                        _SmoothPosSize.x = _SmoothScrollH;
                        _SmoothPosSize.y = _SmoothScrollV;
                        if(_moveInertia != null)_moveInertia.StopInertia();
                    }
                    if (_moveInertia != null)
                    {
                        _moveInertia.Update(this, (_BtnStat == BtnStat.BtnStat_P1) ? true : false, gu._uiTime, (btnAction) ? gu._uiDeltaTime : float.MaxValue);
                        if (_moveInertia.IsBusy())
                        {
                            moveBusy = true;
                            _InternalPos = _TouchPos;
                            if (_IsPress)
                                _BtnStat = BtnStat.BtnStat_P2;
                        }
                    }
                    // Reset here and set again below only when something moves.
                    _IsScrollUpdate = false;
                    if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2)	// top button, top window
                    {
                        // The touch is scaled by _MulScrollH/V before the offset is taken.
                        float x = _InternalPos.x * _MulScrollH;
                        float y = YInv(_InternalPos.y) * _MulScrollV;
                        if (_BtnStat == BtnStat.BtnStat_P1)
                        {
                            _ScrollMoveSt = false;
                            _MoveStartPos.x = x - _SmoothPosSize.x;
                            _MoveStartPos.y = y - _SmoothPosSize.y;
                            _StartScrollH = _SmoothScrollH;
                            _StartScrollV = _SmoothScrollV;
                        }
                        // Each axis is tested on its own travel, and only axes this window scrolls
                        // on count.
                        if (!moveBusy && _useMoveThreshold)
                        {	// move button then move_scroll || move_scroll then move_btn
                            v2_ = _MoveStartPos;
                            v2_.x -= x - _SmoothPosSize.x;
                            v2_.y -= y - _SmoothPosSize.y;
                            if (_UsingScrollH && !_ScrollMoveSt && Mathf.Abs(v2_.x) > _Scroll_IgnChildBtn * _screenRatioW * 0.5f)
                                _ScrollMoveSt = true;
                            if (_UsingScrollV && !_ScrollMoveSt && Mathf.Abs(v2_.y) > _Scroll_IgnChildBtn * _screenRatioW * 0.5f)
                                _ScrollMoveSt = true;
                        }
                        else
                            _ScrollMoveSt = true;
                        if (_ScrollMoveSt)
                        {	// executed when scroll moving
                            _IsScrollUpdate = true;
                            _SmoothPosSize.x = x - _MoveStartPos.x;
                            _SmoothPosSize.y = y - _MoveStartPos.y;
                            // While dragging, overshoot is bounded by one window or viewport size:
                            // limit 300 and width 200 allow x from -500 to 200.
                            float w = _PosSize.width;
                            float h = _PosSize.height;
                            if (_UsingViewport)
                            {
                                w = _Viewport.width;
                                h = _Viewport.height;
                            }
                            if (_SmoothPosSize.x < -_LimitScrollH - w)
                                _SmoothPosSize.x = -_LimitScrollH - w;
                            if (_SmoothPosSize.x > w)
                                _SmoothPosSize.x = w;
                            if (_SmoothPosSize.y < -_LimitScrollV - h)
                                _SmoothPosSize.y = -_LimitScrollV - h;
                            if (_SmoothPosSize.y > h)
                                _SmoothPosSize.y = h;
                            // Past the rest range, inertia is told to limit.
                            if (_moveInertia != null)
                            {
                                if (_UsingScrollH)
                                {
                                    if (_SmoothPosSize.x > 0f || _SmoothPosSize.x < -_LimitScrollH)
                                        _moveInertia.Limit();
                                }
                                if (_UsingScrollV)
                                {
                                    if (_SmoothPosSize.y > 0f || _SmoothPosSize.y < -_LimitScrollV)
                                        _moveInertia.Limit();
                                }
                            }
                        }
                    }
                    else	// executed when scroll stop. return to zero
                    {
                        // Start and end jumps: 1 also snaps the displayed scroll, -1 leaves the
                        // easing to ButtonUpdate_PosColor.
                        if (_StartScrollView != 0)
                        {
                            _IsScrollUpdate = true;
                            if (_UsingScrollH)
                                _SmoothPosSize.x = 0;
                            if (_UsingScrollV)
                                _SmoothPosSize.y = 0;
                            if (_StartScrollView > 0)
                            {
                                _SmoothScrollH = _SmoothPosSize.x;
                                _SmoothScrollV = _SmoothPosSize.y;
                            }
                            _StartScrollView = 0;
                        }
                        if (_EndScrollView != 0)
                        {
                            _IsScrollUpdate = true;
                            if (_UsingScrollH)
                                _SmoothPosSize.x = -_LimitScrollH;
                            if (_UsingScrollV)
                                _SmoothPosSize.y = -_LimitScrollV;
                            if (_EndScrollView > 0)
                            {
                                _SmoothScrollH = _SmoothPosSize.x;
                                _SmoothScrollV = _SmoothPosSize.y;
                            }
                            _EndScrollView = 0;
                        }
                        // At rest the target is clamped back into [-limit, 0], so an overshoot
                        // springs back as the eased value follows.
                        if (_SmoothPosSize.x < -_LimitScrollH)
                            _SmoothPosSize.x = -_LimitScrollH;
                        if (_SmoothPosSize.x > 0f)
                            _SmoothPosSize.x = 0f;
                        if (_SmoothPosSize.y < -_LimitScrollV)
                            _SmoothPosSize.y = -_LimitScrollV;
                        if (_SmoothPosSize.y > 0f)
                            _SmoothPosSize.y = 0f;
                    }
                }
            }
        }

        _isOutScreen = false;
        // Out of screen when the rect lies wholly left of -_screenCX, right of _screenW, above
        // -_screenCY or below _screenH; ButtonUpdateEd runs only on screen.
        if (_CurPS.x + _CurPS.width < -_screenCX || _CurPS.x > _screenW || _CurPS.y + _CurPS.height < -_screenCY || _CurPS.y > _screenH)
            _isOutScreen = true;
        if (!_isOutScreen)
            ButtonUpdateEd();
    }
    public void ButtonUpdate_PosColor()
    {
        // Same visibility gates as ButtonUpdate.
        if (!IsShow() && _pressID == 0)
            return;
        if (_chkParentOutScreen && _Parent && _Parent._isOutScreen)
        {
            _isOutScreen = true;
            return;
        }

        if(_Movable) {
            // Feeds target and current rect into the smoother and takes Update1's result as the
            // new _PosSize, so the window glides toward the drag target.
            if(_SmoothMovementTran != null) {
                Vector4 tmp1;
                tmp1.x = _PosSize.x;
                tmp1.y = _PosSize.y;
                tmp1.z = _PosSize.width;
                tmp1.w = _PosSize.height;
                Vector4 tmp2;
                tmp2.x = _SmoothPosSize.x;
                tmp2.y = _SmoothPosSize.y;
                tmp2.z = _SmoothPosSize.width;
                tmp2.w = _SmoothPosSize.height;
                _SmoothMovementTran.set(tmp2, tmp1);
                tmp1 = _SmoothMovementTran.Update1(gu._uiDeltaTime);
                _PosSize.x = tmp1.x;
                _PosSize.y = tmp1.y;
                _PosSize.width = tmp1.z;
                _PosSize.height = tmp1.w;
            } else {
                _PosSize = _SmoothPosSize;
            }
        } else if( _UsingScrollH || _UsingScrollV ) {
            // Same smoothing for the two scroll values, with z and w unused.
            if(_SmoothMovementTran != null) {
                Vector4 tmp1;
                tmp1.x = _SmoothScrollH;
                tmp1.y = _SmoothScrollV;
                tmp1.z = 0f;
                tmp1.w = 0f;
                Vector4 tmp2;
                tmp2.x = _SmoothPosSize.x;
                tmp2.y = _SmoothPosSize.y;
                tmp2.z = 0f;
                tmp2.w = 0f;
                _SmoothMovementTran.set(tmp2, tmp1);
                tmp1 = _SmoothMovementTran.Update1(gu._uiDeltaTime);
                _SmoothScrollH = tmp1.x;
                _SmoothScrollV = tmp1.y;
            } else {
                _SmoothScrollH = _SmoothPosSize.x;
                _SmoothScrollV = _SmoothPosSize.y;
            }
        }
        
        // _CurPS is rebuilt from _PosSize unless _ignUpdateCurPS is set.
        if(!_ignUpdateCurPS) SetCurPS(ref _CurPS, _PosSize);
        
		_isOutScreen = false;
		if(_CurPS.x+_CurPS.width < -_screenCX || _CurPS.x > _screenW || 
			_CurPS.y+_CurPS.height < -_screenCY || _CurPS.y > _screenH)
		   _isOutScreen = true;
		if(!_isOutScreen) {
            // _Color with alpha scaled by the fade, tinted by the parent's current colour: alpha
            // 1, fade 0.5 and parent alpha 0.8 give 0.4. Off-screen buttons keep their last
            // colour.
            _CurColor = _Color;
            _CurColor.a *= _FadeAlpha;
			if (_Parent)
				_CurColor *= _Parent._CurColor;
		}
    }
    public void UpdateChild(bool setCurPS = false)
    {	// initialize flags
        if (_child == null)
            return;

        // Clears _UpdateFlag on each _child entry so _UpdateChild, which marks a button on entry
        // and skips marked ones, visits them during this call.
        foreach (BtnBase btn in _child)
        {
            btn._UpdateFlag = false;
        }

        _UpdateChild(setCurPS);
    }
    private void _UpdateChild(bool setCurPS)	// _UpdateFlag == ignore child running many
    {
        if (_chkParentOutScreen && _isOutScreen)
            return;

        if (!_UpdateFlag)
        {
            // Only buttons with children besides themselves go on.
            if (_child != null && _child.Length > 1)
            {
                _UpdateFlag = true;
                // Local copies, so the damped overshoot shown to children leaves this window's own
                // scroll values untouched; children see an overshoot halved and truncated to whole
                // pixels.
                float ScrollH = _SmoothScrollH;
                float ScrollV = _SmoothScrollV;
                if (IsShow())
                {	// window always move to zero value when out of boundary
                    if (_UsingScrollH)
                    {
                        if (ScrollH < -_LimitScrollH)
                        {
                            ScrollH += _LimitScrollH;	// ScrollH(0) - _LimitScrollH(20)
                            ScrollH *= 0.5f;			// 10
                            ScrollH -= _LimitScrollH; 	// -10
                            ScrollH = (int)ScrollH;	// int value
                        }
                        if (ScrollH > 0f)	// ScrollH(24)
                        {
                            ScrollH *= 0.5f;		// ScrollH(12)
                            ScrollH = (int)ScrollH;	// int value
                        }
                    }
                    if (_UsingScrollV)
                    {
                        if (ScrollV < -_LimitScrollV)
                        {
                            ScrollV += _LimitScrollV;	// ScrollV(0) - _LimitScrollV(20)
                            ScrollV *= 0.5f;			// 10
                            ScrollV -= _LimitScrollV; 	// -10
                            ScrollV = (int)ScrollV;	// int value
                        }
                        if (ScrollV > 0f)	// ScrollV(24)
                        {
                            ScrollV *= 0.5f;		// ScrollV(12)
                            ScrollV = (int)ScrollV;	// int value
                        }
                    }

                    if (!_ignUpdateCurPS)
                    {
                        // _CurPS is recomputed when asked or when the parent is a movable window.
                        if (setCurPS || (_Parent && _Parent._Movable)) SetCurPS(ref _CurPS, _PosSize);
                    }
                }
                foreach (BtnBase btn in _child)
                {
                    if (btn == this)
                        continue;
                    // Each child gets the damped scroll and the press-start scroll, then recurses.
                    btn.SetParentStat(ScrollH, ScrollV, _StartScrollH, _StartScrollV);
                    btn._UpdateChild(setCurPS);
                }
            }
        }
    }
    public void PosUpdateChild()
    {
        if (_child == null)
            return;
        // Forces layout now: children refresh with setCurPS, then each runs ButtonUpdate without
        // input, position and colour, and its own children.
        UpdateChild(true);
        if (_child.Length > 1)
        {
            foreach (BtnBase btn in _child)
            {
                if (btn == this)
                    continue;
                btn.ButtonUpdate(false);
                btn.ButtonUpdate_PosColor();
                btn.PosUpdateChild();
            }
        }
    }
    // check button current pressed by parent btn
    public bool IsBtnPressed()
    {
        // True if this button or any descendant holds a press.
        if (_pressID != 0)
            return true;
        if (_child != null && _child.Length > 1)
        {
            foreach (BtnBase btn in _child)
            {
                if (btn == this)
                    continue;
                if (btn.IsBtnPressed())
                    return true;
            }
        }
        return false;
    }
    // set button ignore
    public void SetIgnoreButton()
    {
        _Enable = false;
        // Freezes the present state as coercive, so SetButtonStat keeps returning it and drops the
        // press each frame; applied down the tree. A current state of N freezes nothing.
        SetCoStat(_BtnStat);
        if (_child != null && _child.Length > 1)
        {
            foreach (BtnBase btn in _child)
            {
                if (btn == this)
                    continue;
                btn.SetIgnoreButton();
            }
        }
    }
    // set BtnStat
    public BtnStat SetButtonStat(HitType type, bool Enable, Vector2 pos, bool Press, bool PressSt, int tID)
    {
        // Closing windows turn P1 into P2 and R1 into O and return before any press id changes.
        if (_IsStClose)
        {
            if (_BtnStat == BtnStat.BtnStat_P1) _BtnStat = BtnStat.BtnStat_P2;
            if (_BtnStat == BtnStat.BtnStat_R1) _BtnStat = BtnStat.BtnStat_O;
            return _BtnStat;
        }
        // A coercive state gives up press ownership.
        if (_CoStat != BtnStat.BtnStat_N)
        {
            _pressID = 0;
            _fingerID = 0;
            return _CoStat;
        }

        // Blocked when any registered non-transparent button holds a nonzero id other than this
        // one's. An _Allow entry sharing that id lifts the block if this button filters a finger,
        // the allowed button is past its first press frame, or its layer is at or above this
        // one's.
        bool AllowOtherRunning = false;
        {
            int numAllButton = _numAllButton;
            for (int i = 0; i < numAllButton; i++)
            {
                if (_AllButton[i] != null && !_AllButton[i]._Transp && _AllButton[i]._pressID != 0 && _AllButton[i]._pressID != _pressID)	// other running
                {
                    bool allow = false;
                    if (_Allow != null)
                    {
                        for (int j = 0; j < _Allow.Length; j++)
                        {
                            if (_Allow[j] && _AllButton[i] && _Allow[j]._pressID == _AllButton[i]._pressID && (_FilterFingerId != 0 || _Allow[j]._BtnStat != BtnStat.BtnStat_P1 || _Allow[j].GetCurLayer() >= GetCurLayer()))
                            {
                                allow = true;
                                break;
                            }
                        }
                    }
                    if (!allow)
                    {
                        AllowOtherRunning = true;
                        break;
                    }
                }
            }
        }

        // parent without over mouse effect
        // child btn held, parent btn ignore
        if (_RParentOMe && AllowOtherRunning && _child != null && _child.Length > 1)
        {
            // With _RParentOMe set, a parent whose child holds a press is not blocked, so parent
            // and child can follow one press.
            foreach (BtnBase btn in _child)
            {
                if (btn == this)
                    continue;
                if (btn._pressID != 0)
                {
                    AllowOtherRunning = false;
                    break;
                }
            }
        }
        //
        if (PressSt && !AllowOtherRunning)
        {
            // A press start inside takes a new id even when disabled (reported as D), so a
            // disabled button still takes the press; outside, the id is cleared.
            if (IsInside(type, pos.x, pos.y, false))
            {
                _pressID = GenPressID();
                _fingerID = tID;
                if (!Enable)
                    return BtnStat.BtnStat_D;

                return BtnStat.BtnStat_P1;
            }
            else
            {
                _pressID = 0;
                _fingerID = 0;
            }
        }
        else if (!Press || _pressID == 0)	// release button or press ignore button
        {
            // Releasing an owned press gives R1 when the release point passes the test below,
            // otherwise R2, or D when disabled.
            if (_pressID != 0)	// release button
            {
                _pressID = 0;

                if (_ColliderObj.Length > 0)
                {	// for OGUI
                    if (IsInside(type, pos.x, pos.y, false))
                    {
                        if (!_Transp)
                            _AlreadyOver = true;
                        if (!Enable)
                            return BtnStat.BtnStat_D;
                        return BtnStat.BtnStat_R1;
                    }
                }
                else
                {	// If it is inside and not Already Over, it is Over.
                    // Looser than IsInside: 30 pixels extra left and above, 60 past the right and
                    // bottom edges, plus _insideB, and 30 added to a circle's radius. With rect x
                    // 100 and width 50, a release at x 205 still counts (205 < 210). No viewport
                    // clip applies, and after another button took _AlreadyOver the result is R2.
                    Rect ps = _CurPS;
                    if (!_RParentOMe)
                    {
                        ps.x += _CurVP.x;
                        ps.y += _CurVP.y;
                    }
                    pos.x += _CircleX;
                    pos.y += _CircleY;
                    if (type == HitType.HitType_YInv)
                        pos.y = YInv(pos.y);
                    if (!_AlreadyOver)
                    {
                        if (type == HitType.HitType_All || _Circle > 0f || (pos.x >= ps.x - 30f - _insideB && pos.y >= ps.y - 30f - _insideB &&
                                                                            pos.x < ps.x + ps.width + 60f + _insideB && pos.y < ps.y + ps.height + 60f + _insideB))
                        {   // 30 is burst from rect to circle
                            if (_Circle != 0f)
                            {
                                float r = ps.width * 0.5f;
                                v2_.x = pos.x - (ps.x + r);
                                v2_.y = pos.y - (ps.y + ps.height * 0.5f);
                                _sqrtDistFromCenter = v2_.sqrMagnitude;
                                r += 30f + _Circle;
                                if (_sqrtDistFromCenter < r * r)
                                {
                                    if (!_Transp)
                                        _AlreadyOver = true;
                                    if (!Enable)
                                        return BtnStat.BtnStat_D;
                                    return BtnStat.BtnStat_R1;
                                }
                            }
                            else
                            {
                                if (!_Transp)
                                    _AlreadyOver = true;
                                if (!Enable)
                                    return BtnStat.BtnStat_D;
                                return BtnStat.BtnStat_R1;
                            }
                        }
                    }
                }

                if (!Enable)
                    return BtnStat.BtnStat_D;
                return BtnStat.BtnStat_R2;
            }
            else if (!AllowOtherRunning && !Press && !_AlreadyOver)
            {
                // Hover only when no other press runs, the touch is up and no button took the over
                // state yet.
                if (IsInside(type, pos.x, pos.y, false))
                {
                    if (!_Transp)
                        _AlreadyOver = true;
                    if (!Enable)
                        return BtnStat.BtnStat_D;
                    return BtnStat.BtnStat_O;
                }
            }
        }
        else if (Press && _pressID != 0 && _fingerID == tID)	// press button or ignore press button
        {
            // With an exclusive button elsewhere, this falls through to E or D.
            if (_exclusiveButton == null || _exclusiveButton == this)
            {
                if (!Enable)
                    return BtnStat.BtnStat_D;

                // mouse over function if mouse is in button      UNITY / IPHONE difference
                if (!_dragMode && !_Movable)
                {
                    // Same loose test as release: leaving it turns P2 into P3 and coming back
                    // restores P2; drag-mode and movable buttons stay P2.
                    Rect ps = _CurPS;
                    if (!_RParentOMe)
                    {
                        ps.x += _CurVP.x;
                        ps.y += _CurVP.y;
                    }
                    pos.x += _CircleX;
                    pos.y += _CircleY;
                    if (type == HitType.HitType_YInv)
                        pos.y = YInv(pos.y);
                    if (!_AlreadyOver)
                    {
                        if (type == HitType.HitType_All || _Circle > 0f || (pos.x >= ps.x - 30f - _insideB && pos.y >= ps.y - 30f - _insideB &&
                                                                            pos.x < ps.x + ps.width + 60f + _insideB && pos.y < ps.y + ps.height + 60f + _insideB))
                        {   // 30 is burst from rect to circle
                            if (_Circle != 0f)
                            {
                                float r = ps.width * 0.5f;
                                v2_.x = pos.x - (ps.x + r);
                                v2_.y = pos.y - (ps.y + ps.height * 0.5f);
                                _sqrtDistFromCenter = v2_.sqrMagnitude;
                                r += 30f + _Circle;
                                if (_sqrtDistFromCenter < r * r)
                                {
                                    return BtnStat.BtnStat_P2;
                                }
                            }
                            else
                            {
                                return BtnStat.BtnStat_P2;
                            }
                        }
                    }
                    return BtnStat.BtnStat_P3;
                }
                return BtnStat.BtnStat_P2;
            }
        }

        // Nothing applied: idle, or D when disabled.
        if (!Enable)
            return BtnStat.BtnStat_D;
        return BtnStat.BtnStat_E;
    }
    /// <summary>
    /// Feeds each eligible touch (one on non-touch devices) to SetButtonStat and returns the
    /// 1-based index of the first touch that holds or just released this button, else 0; later
    /// touches are not examined after that. PushRelease forces a release.
    /// </summary>
    public int Button(HitType type, bool Enable, bool PushRelease, ref int tID, ref int tP)
    {	// ==== BtnStat
        int count = gu._touchCount;
        if (!gu._IsTouchDevice)
            count = 1;

        _IsPress = false;
        _PressSt = false;
        _PressEd = false;
        _InternalPressEd = false;
        if (!gu._inaccuracyTouch)
        {   // Check Touches
            for (int i = 0; i < count; i++)
            {
                // Fills _InternalPos, tP and tID for touch i by reference.
                gu.GetTouch(i, ref _InternalPos, ref tP, ref tID);
                if (_onlyFirstTap)
                {
                    if(gu._touch[i].tapCount > 1)continue;
                }
                // A nonzero _FilterFingerId restricts the button to that touch id.
                if (_FilterFingerId != 0 && tID != _FilterFingerId)
                    continue;

                // A touch is used only while the button is free or by the owning finger.
                if (_pressID == 0 || _fingerID == tID)
                {
                    bool PressSt = false;
                    bool PressED = false;
                    bool Press = false;
                    // Without PushRelease the phase tP becomes the press flags; with it they all
                    // stay false.
                    if (!PushRelease) gu.Touch2BtnStat(tP, ref Press, ref PressSt, ref PressED);

                    _BtnStat = SetButtonStat(type, Enable, _InternalPos, Press, PressSt, tID);
                    // A forced release never counts as a click.
                    if (PushRelease && _BtnStat == BtnStat.BtnStat_R1)
                        _BtnStat = BtnStat.BtnStat_R2;
                    {
                        if (_BtnStat == BtnStat.BtnStat_P1)
                            _PressSt = true;
                        if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2)
                            _IsPress = true;
                        if (_BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
                        {
                            _PressEd = true;
                            _InternalPressEd = true;
                        }
                    }

                    // For Static Button
                    if (_PressSt && _IsInternalPress)
                        _PressSt = false;
                    // A repeated press start during an internal press is dropped just above, and a
                    // release with no internal press is dropped here.
                    if (_PressEd && !_IsInternalPress)
                    {
                        _PressEd = false;
                        _InternalPressEd = false;
                    }
                    if (!_IsPress && _IsInternalPress)
                    {	// release slider button owtside collider and not press state
                        _PressEd = true;
                        _InternalPressEd = true;
                    }

                    // Internal Press
                    if (_PressSt)
                    {
                        _IsInternalPress = true;
                        _TouchStPos = _InternalPos;
                    }
                    if (_InternalPressEd)
                    {
                        _IsInternalPress = false;
                    }
                    if (_IsInternalPress)
                    {
                        _TouchPos = _InternalPos;
                    }

                    // The touch counts as handled while this button owns a press or just released,
                    // which also makes it _OverButton if none was set.
                    if (_pressID != 0 || _InternalPressEd)
                    {
                        if (_OverButton == null) _OverButton = this;
                        return i + 1;
                    }
                }
            }
        }
        // With zero touches, the state is recomputed as unpressed at the last position, so a held
        // press is released.
        if (count == 0)
        {
            bool PressSt = false;
            bool PressED = false;
            _BtnStat = SetButtonStat(type, Enable, _InternalPos, PressED, PressSt, tID);
        }
        return 0;
    }
    // inside button
    public virtual bool IsInside(HitType type, float x, float y, bool ign = false)
    {
        // ign skips only the visibility and enable check.
        if (!ign)
        {	// ignore check object - if(!IsShow() || !_Enable) return false;
            if (!IsShow() || !_Enable)
                return false;
        }

        if (_exclusiveButton != null && _exclusiveButton != this)
            return false;

        if (_ColliderObj.Length > 0)
        {	// for OGUI
            // Ray from Camera.main through the raw screen point, without YInv or circle offset.
            _Ray = Camera.main.ScreenPointToRay(new Vector3(x, y));
            for (int j = 0, n = _ColliderObj.Length; j < n; j++)
            {
                if (_ColliderObj[j] == null)
                    continue;
                int CurLayer = _ColliderObj[j].layer;
                // Each collider is put on layer 14 for a cast masked to 1 << 14 and gets its own
                // layer back on hit or miss; a hit counts only when the first collider struck
                // belongs to this object.
                _ColliderObj[j].layer = 14;		// button layer for ray	// 15LGUI, 14NGUI
                if (Physics.Raycast(_Ray, out _RayHit, float.PositiveInfinity, 1 << 14) && _ColliderObj[j] == _RayHit.collider.gameObject)
                {
                    _ColliderObj[j].layer = CurLayer;
                    return true;
                }
                else
                    _ColliderObj[j].layer = CurLayer;
            }
        }
        else
        {
            // Offset first, then flip y for YInv.
            x += _CircleX;
            y += _CircleY;
            if (type == HitType.HitType_YInv)
                y = YInv(y);

            Rect ps = _CurPS;
            if (!_RParentOMe)
            {
                ps.x += _CurVP.x;
                ps.y += _CurVP.y;
            }
            // With a viewport, the point must also lie inside _CurVP.
            if (!_UsingViewport ||
                (x >= _CurVP.x && y >= _CurVP.y && x < _CurVP.x + _CurVP.width && y < _CurVP.y + _CurVP.height))
            {
                if (type == HitType.HitType_All || _Circle > 0f ||
                    (x >= ps.x - _insideB && y >= ps.y - _insideB &&
                     x < ps.x + ps.width + _insideB && y < ps.y + ps.height + _insideB))
                {
                    // Radius is half the width plus _Circle around the rect centre: rect
                    // (100,100,80,40) with _Circle 10 gives r = 50 around (140,120), so (185,120)
                    // at 45 hits and (190,120) at exactly 50 misses.
                    if (_Circle != 0f)
                    {
                        float r = ps.width * 0.5f;
                        v2_.x = x - (ps.x + r);
                        v2_.y = y - (ps.y + ps.height * 0.5f);
                        _sqrtDistFromCenter = v2_.sqrMagnitude;
                        r += _Circle;
                        if (_sqrtDistFromCenter < r * r)
                        {   // hit position in circle button
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void SetChildButtonUpdate(uint parentPressID, int parentFingerID)
    {
        // A disabled parent makes this child act disabled.
        bool Enable = _Enable;
        if (Enable && _ParentDisable)
            Enable = false;
        bool PressSt = false;
        bool PressED = true;	// _InternalPressEd == false	// active already pressed button
        int tID = 0;

        // The state is computed with Press true and touch id 0 from the child's own ids, before
        // the parent's press and finger ids are copied in, so later passes treat the child as part
        // of the parent's press; ButtonUpdate then runs without input.
        _BtnStat = SetButtonStat(HitType.HitType_YInv, Enable, _InternalPos, PressED, PressSt, tID);
        _pressID = parentPressID;
        _fingerID = parentFingerID;
        ButtonUpdate(false);
    }

    // font size
    public int GetScaledFontSize(int FontSize)
    {
        // Truncates: 15 at ratio 1.5 gives 22.
        float ratio = _screenRatioW;
        return (int)(FontSize * ratio);
    }
    // Text Input
    public void TextInput(bool Draw, int max, bool password, int fontSize, ref string Text, bool shadow, TextAnchor alignment, Color color)
    {
        // Drawn at _CurPS and tinted by _CurColor, so fades and the parent tint apply to the text.
        gu.TextInput(Draw, _Enable, _CurPS, 0f, 0f, fontSize, max, password, ref Text,
                     alignment, _CurColor * color, fontType.Default, FontStyle.Normal, shadow, false, true);
    }
    public void TextInput(bool Draw, Rect rc, int max, bool password, int fontSize, ref string Text, bool shadow, TextAnchor alignment, Color color)
    {
        // Same, at a caller-given rect.
        gu.TextInput(Draw, _Enable, rc, 0f, 0f, fontSize, max, password, ref Text,
                     alignment, _CurColor * color, fontType.Default, FontStyle.Normal, shadow, false, true);
    }
    // Draw Text
    public void DrawText(string Text, float x, float y, int fontSize, TextAnchor alignment, Color color, bool corrPos = false)
    {
        // Text offsets are relative to _CurPS, and colour is tinted by _CurColor.
        gu.DrawText(Text, _CurPS, x, y, fontSize, alignment, _CurColor * color, corrPos);
    }
    // Draw Text and Shadow
    public void DrawTextShadow(string Text, float x, float y, int fontSize, TextAnchor alignment, Color color, Color shadowColor, bool corrPos = false, bool corr = false)
    {
        gu.DrawTextShadow(Text, _CurPS, x, y, fontSize, alignment, _CurColor * color, _CurColor * shadowColor, corrPos, corr);
    }
    public void DrawTextShadow(string Text, float x, float y, int fontSize, TextAnchor alignment, Color color, bool corrPos = false, bool corr = false)
    {
        gu.DrawTextShadow(Text, _CurPS, x, y, fontSize, alignment, _CurColor * color, corrPos, corr);
    }
    // Draw Texture
    public void DrawTexture_Matrix(Texture tex, float x, float y, Quaternion rot, Vector3 scale, Color color)
    {
        // Pivots on the texture centre: translate to _CurVP + _CurPS + half size + offset, then
        // draw at minus (_CurVP + half size). A 64x32 texture at _CurPS (100,50), zero viewport
        // and offset, pivots at (132,66) and draws at (-32,-16), landing at (100,50) unrotated.
        // The matrix goes back to identity afterward.
        gu._tmpV3.x = _CurVP.x + _CurPS.x + (tex.width * 0.5f) + x;
        gu._tmpV3.y = _CurVP.y + _CurPS.y + (tex.height * 0.5f) + y;
        gu._tmpV3.z = 1f;
        GUI.matrix = Matrix4x4.TRS(gu._tmpV3, rot, scale);
        gu.DrawTexture(tex, -(_CurVP.x + (tex.width * 0.5f)), -(_CurVP.y + (tex.height * 0.5f)),
                       (float)(tex.width), (float)(tex.height), color * _CurColor, true, _UsingViewport);
        GUI.matrix = Matrix4x4.identity;
    }
    public void DrawTexture_Matrix(texResolution texR, float x, float y, Quaternion rot, Vector3 scale, Color color)
    {
        // Same pivot math using the resolution entry's _tw and _th.
        gu._tmpV3.x = _CurVP.x + _CurPS.x + (texR._tw * 0.5f) + x;
        gu._tmpV3.y = _CurVP.y + _CurPS.y + (texR._th * 0.5f) + y;
        gu._tmpV3.z = 1f;
        GUI.matrix = Matrix4x4.TRS(gu._tmpV3, rot, scale);
        gu.DrawTexture(texR._texture, -(_CurVP.x + (texR._tw * 0.5f)), -(_CurVP.y + (texR._th * 0.5f)),
                       texR._tw, texR._th, color * _CurColor, true, _UsingViewport);
        GUI.matrix = Matrix4x4.identity;
    }
    // draw BtnBase
    // it can be defined child class
    public void Draw_BtnBase(bool Draw)
    {
        // Deferred buttons skip drawing and every hook.
        if(_deferredDrawCount > 0) return;
        // Runs even when the button is hidden, transparent or off screen.
        if (_DrawStFunc != null)
            _DrawStFunc(Draw);
        if (!IsShow() || _CurColor.a <= 0f || _isOutScreen)
            return;	// no draw call for html5 build

        // The slide transform set by WinUpdateFadeClose is applied once and its flag cleared.
        if (Draw && _IsTransform)
        {
            GUI.matrix = _Transform;
            _IsTransform = false;
        }

        if (Draw)
        {	// none detail for (0,0 viewport)
            // Detail offsets move only on repaint, by UI delta time.
            if (_blendType == uiBlendType.Detail || _blendType == uiBlendType.LightDetail)
            {
                if (_detailSpdX != 0f)
                    _detailTileX -= gu._uiDeltaTime * _detailSpdX;
                if (_detailSpdY != 0f)
                    _detailTileY += gu._uiDeltaTime * _detailSpdY;
            }
            gu.SetUIBlendType(_blendType, _texBlend, _texLightMap, _texDetailMap, _CurPS.x, _CurPS.y, _detailTileS, _detailTileX, _detailTileY);
        }

        if (_UsingViewport && !_RParentOMe)
        {	// set clip area
            // Inside BeginArea, coordinates are local, so the button is drawn only if its rect
            // overlaps the area's width and height; otherwise _DrawFunc is skipped too.
            if (_CurPS.x < (float)(_CurVP.width) && _CurPS.y < (float)(_CurVP.height)
                && _CurPS.x + _CurPS.width > 0f && _CurPS.y + _CurPS.height > 0f)
            {
                GUILayout.BeginArea(_CurVP);
                // DrawButtonSt returning false skips the texture and DrawButtonEd but not
                // _DrawFunc.
                if (Draw && DrawButtonSt())
                {
                    DrawButton();
                    DrawButtonEd();
                }
                if (_DrawFunc != null) _DrawFunc(Draw);
                GUILayout.EndArea();
            }
        }
        else
        {
            if (Draw && DrawButtonSt())
            {
                DrawButton();
                DrawButtonEd();
            }
            if (_DrawFunc != null) _DrawFunc(Draw);
        }

        if (Draw && _blendType != uiBlendType.Normal)
            gu._setMtrlUI = null;
        
        // The input hook runs after drawing on every Layout and Repaint that reaches here.
        if (_InputFunc != null)
            _InputFunc(Draw);
    }
    // ButtonUpdateEd
    public virtual void ButtonUpdateEd() {}
    // custom draw, return false for skip normal function.
    public virtual bool DrawButtonSt() { return true; }
    // DrawButtonEd : Button_DrawL/DrawR/etc.
    public virtual void DrawButtonEd() {}
    // LimitWindow - WinBase.cs
    public virtual void LimitMovaleWindow() {}
    // DrawButton - draw type by stat and texture res
    public virtual void DrawButton()
    {
        if (_DrawBtnTexture)
        {
            // A forced draw state wins over the real one.
            BtnStat Stat = _BtnStat;
            if (_DrawBtnStat != BtnStat.BtnStat_N)
                Stat = _DrawBtnStat;

            if (_Texture1 != null && (Stat == BtnStat.BtnStat_E || Stat == BtnStat.BtnStat_R2))
                gu.DrawTexture(_Texture1, _CurPS, _CurColor, _Alphablend, _UsingViewport);
            else if (_Texture2 != null && (Stat == BtnStat.BtnStat_O || Stat == BtnStat.BtnStat_R1 || Stat == BtnStat.BtnStat_P3))
                gu.DrawTexture(_Texture2, _CurPS, _CurColor, _Alphablend, _UsingViewport);
            else if (_Texture3 != null && (Stat == BtnStat.BtnStat_P1 || Stat == BtnStat.BtnStat_P2))
                gu.DrawTexture(_Texture3, _CurPS, _CurColor, _Alphablend, _UsingViewport);
            else if (_Texture4 != null && Stat == BtnStat.BtnStat_D)
                gu.DrawTexture(_Texture4, _CurPS, _CurColor, _Alphablend, _UsingViewport);
        }
    }

    // OnDrawGUI
    public void DrawBtnGUI()
    {
        // Hidden, under a hidden parent or fully transparent: nothing runs, not even the input
        // hook.
        if (!_Show || _ParentHide || _CurColor.a <= 0f)
            return;

        bool Draw = false;
        if (Event.current.type == EventType.Repaint)
            Draw = true;
        // Other events reach only _InputFunc with Draw false; Layout walks the whole draw path
        // with Draw false, so GUILayout sees the same calls as on Repaint.
        if (Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
        {
            if (_InputFunc != null)
                _InputFunc(Draw);
            return;
        }
        // GUI depth follows the button's current layer.
        GUI.depth = GetCurLayer();

        Draw_BtnBase(Draw);
    }
}//BtnBase
