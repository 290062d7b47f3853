/*
 * Runs the gacha reveal window. Awake covers the screen, loads the white texture, switches off
 * active cameras and fades in, and Start picks type 1 for a single pull or type 2 for eleven. The
 * first Update after deferred drawing creates the sceneGacha and lays out the central item button
 * and the slot buttons. gachaCenterAxis then calls ShowItem and RemoveWhite, and Update grows each
 * reward at the centre and, for type 2, moves it into a slot. CloseWinFadeOut ends by restoring
 * cameras and resetting the gacha.
 */
using UnityEngine;
using System;

public class gacha_win : WinBaseGUI
{
    /// <summary>
    /// Read by gacha_btn_item, which forces item buttons into state E while this is nonzero.
    /// </summary>
    public static int _gachaProgress;
    public gacha_btn_item _curItem;
    public gacha_btn_item[] _btnItem;
	public GameObject _prefabGacha;
    public BtnBase _detailBG;

    [NonSerialized] public itemData _item;
    [NonSerialized] public gameInven_slot_btn _invenBtn;
    [NonSerialized] public sceneGacha _sceneGacha;

    public Texture _texWhite;
    public bundleEleName _texWhiteName;
    private bool _fadeOutEffect;
    private float _fadeOutTime = 1.0f;

    private int _gachaType;
    private bool _saveActiveCamera1;
    private bool _saveActiveCamera2;
    
    private GameObject _scene;
    private bool _firstUpdate;

    private bool _showItem;
    /// <summary>
    /// _moveTo encodes the reveal step: zero means nothing has been shown yet. A negative value -n
    /// means reward n-1 is at the centre or waiting for ShowItem, and a positive n means reward n-1
    /// is moving to slot n-1.
    /// </summary>
    private int _moveTo;
    private float _moveAdv;

    private fadeWin _fadeWin;

    public void ShowItem()
    {
        // _showItem stops repeat calls, since gachaCenterAxis calls this every frame late in its
        // flare. Update clears it after each move to a slot so the next call can show the next
        // reward.
        if (_showItem)
            return;
        _showItem = true;
        _moveAdv = 0;
        if (_moveTo == 0) _moveTo = -1;
        _curItem._effMtrl.Rewind(0.5f);
		vibrate.Vibrate(50);
    }

    public void RemoveWhite()
    {
        // A single pull never gets the white flash and sphere, and neither does an eleven pull
        // while _moveTo is -11, the state set once the tenth reward has reached its slot.
        if (_gachaType == 1) return;
        if (_gachaType == 2 && _moveTo == -11) return;
        _fadeOutEffect = true;
        _sceneGacha.CreateSphere();
    }

    private void Awake()
    {
        // set draw ps
        _PosSize.x = 0;
        _PosSize.y = 0;
        _PosSize.width = UIElement._screenW;
        _PosSize.height = UIElement._screenH;

        // load tex
        if (_isBundleLoad || _texWhite == null)
        {
            if (_texWhiteName != null && _texWhiteName.IsValid())
            {
                _texWhite = (Texture)wwwManager.Load(_texWhiteName.GetBundle(_defBundle), _texWhiteName._name, wwwLoadType.Texture);
            }
        }

        // off ui camera
        if (uim._this.GetUICamera() != null && uim._this.GetUICamera().gameObject.activeSelf)
        {
            _saveActiveCamera1 = true;
            uim._this.GetUICamera().gameObject.SetActive(false);
        }
        if (SceneControl._control != null && SceneControl._control._CamMoveZoom != null && SceneControl._control._CamMoveZoom.GetCamera() != null
         && SceneControl._control._CamMoveZoom.GetCamera().gameObject.activeSelf)
        {
            _saveActiveCamera2 = true;
            SceneControl._control._CamMoveZoom.GetCamera().gameObject.SetActive(false);
        }
        UIManagerGame._this.DestroyWin_WaitingMessage();
        _fadeWin = UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 0.5f);
    }
    private void Start()
    {
        Init_WinBaseGUI(true, true); 

        if (netPeer._this._gachaCount == 1)
            _gachaType = 1;
        else if (netPeer._this._gachaCount == 11)
            _gachaType = 2;
    }
    private void FirstUpdate()
    {
        // create scene
        if (_prefabGacha != null)
        {
            _scene = (GameObject)Instantiate(_prefabGacha);
            _sceneGacha = _scene.GetComponent<sceneGacha>();
            _sceneGacha._parent = this;
        }

        _curItem._type = 20; // boss
        _curItem._item = netPeer._this._gachaRewardItem[0]; _curItem._item.LoadImage();
        _curItem._Show = _curItem._Enable = false;
        // The central button takes the first reward's image size scaled by _CurUIScale, centred on
        // the screen. _PosSize keeps this as the rect the animations lerp from and to.
        _curItem._CurPS.width = _CurUIScale * _curItem._item._proto._img.width;
        _curItem._CurPS.height = _CurUIScale * _curItem._item._proto._img.height;
        _curItem._CurPS.x = UIElement._screenCX - _curItem._CurPS.width * 0.5f; 
        _curItem._CurPS.y = UIElement._screenCY - _curItem._CurPS.height * 0.5f;
        _curItem._PosSize = _curItem._CurPS;

        if (_gachaType == 1)
        {
            for (int i = 0; i < _btnItem.Length; i++)
            {
                _btnItem[i]._Show = _btnItem[i]._Enable = false;
            }
        }
        else if (_gachaType == 2)
        {
            for (int i = 0; i < _btnItem.Length; i++)
            {
                _btnItem[i]._type = 20; // boss
                _btnItem[i]._item = null; _btnItem[i]._Show = _btnItem[i]._Enable = false;
                _btnItem[i]._CurPS.width = _CurUIScale * 90;
                _btnItem[i]._CurPS.height = _CurUIScale * 90; 
                // Slots are 90 units square scaled by _CurUIScale, and x is an offset from the
                // screen centre. A positive y counts from the top, while zero or negative counts
                // from the bottom: scale 1, y -100 and screen height 720 give 720 - 90 - 100 =
                // 530.
                _btnItem[i]._CurPS.x = UIElement._screenCX + _CurUIScale * _btnItem[i]._PosSize.x - _btnItem[i]._CurPS.width * 0.5f;
                _btnItem[i]._CurPS.y = _btnItem[i]._PosSize.y > 0 ? _CurUIScale * _btnItem[i]._PosSize.y : UIElement._screenH - _btnItem[i]._CurPS.height + _CurUIScale * _btnItem[i]._PosSize.y;
                _btnItem[i]._PosSize = _btnItem[i]._CurPS;
            }
        }
    }

	// Update is called once per frame
	private void Update()
	{
		if (_deferredDrawCount > 0)
			return;
		// first update
		if (!_firstUpdate)
		{
			_firstUpdate = true;
			FirstUpdate();
		}

        if (!_showItem)
            return;
        if (_moveTo < 0)
        {
            _curItem._Show = _curItem._Enable = true;
            if (_moveAdv < 1) {
                // The item grows from a zero-size point at the centre of its rect to the full rect
                // as _moveAdv approaches 1.
                _moveAdv = gu.CurFloatRatio(_moveAdv, 1, 4, gu._deltaTime * 2.5f, 0.0018f);
                _curItem._CurPS.x = Mathf.Lerp(_curItem._PosSize.x + _curItem._PosSize.width * 0.5f, _curItem._PosSize.x, _moveAdv);
                _curItem._CurPS.y = Mathf.Lerp(_curItem._PosSize.y + _curItem._PosSize.height * 0.5f, _curItem._PosSize.y, _moveAdv);
                _curItem._CurPS.width = Mathf.Lerp(0, _curItem._PosSize.width, _moveAdv);
                _curItem._CurPS.height = Mathf.Lerp(0, _curItem._PosSize.height, _moveAdv);
            }
            else
            {
                // Once the item is full size, _moveAdv keeps counting time, so the item rests for
                // half a second before _moveTo turns positive.
                _moveAdv += gu._deltaTime;
                if (_moveAdv >= 1.5f)
                {
                    _curItem._effMtrl.Rewind(0.2f);
                    if (_moveTo < 0) _moveTo = -_moveTo;
                    _moveAdv = 0;
                }
            }
        }
        else if (_moveTo > 0 && _gachaType == 2 && _moveTo < 11)
        {
            int i = _moveTo - 1;
            _moveAdv = gu.CurFloatRatio(_moveAdv, 1, 4, gu._deltaTime, 0.0018f);
            if (_moveAdv >= 1)
            {
                _showItem = false;
                // With _moveTo 3, this sets -4 and loads reward 3 as the next to show. After slot
                // index 9 it becomes -11, so the eleventh reward stays at the centre, because the
                // move branch needs _moveTo below 11.
                _moveTo++; _moveTo = -_moveTo;
                _curItem._Show = _curItem._Enable = false;
                _btnItem[i]._item = _curItem._item; _btnItem[i]._Show = _btnItem[i]._Enable = true;
                _btnItem[i]._isPressed = _curItem._isPressed; _curItem._isPressed = false;

                // An open detail window that belonged to the central button is retargeted to the
                // slot that now shows its item.
                if (UIManagerGame._this._winItemDetail1 != null && UIManagerGame._this._winItemDetail1._call == _curItem)
                {
                    UIManagerGame._this._winItemDetail1._call = _btnItem[i];
                }
                
                _curItem._item = netPeer._this._gachaRewardItem[i + 1]; _curItem._item.LoadImage();
            }
            else
            {
                _curItem._CurPS.x = Mathf.Lerp(_curItem._PosSize.x, _btnItem[i]._PosSize.x, _moveAdv);
                _curItem._CurPS.y = Mathf.Lerp(_curItem._PosSize.y, _btnItem[i]._PosSize.y, _moveAdv);
                _curItem._CurPS.width = Mathf.Lerp(_curItem._PosSize.width, _btnItem[i]._PosSize.width, _moveAdv);
                _curItem._CurPS.height = Mathf.Lerp(_curItem._PosSize.height, _btnItem[i]._PosSize.height, _moveAdv);
            }
        }
	}

	public override void CloseWinImm() { _CloseWinImm(); }
	public override void CloseWin()
	{
        BtnBase._lockButton = null;
        _CloseWin();
        // memory
        _sceneGacha.Destroy(); GameObject.DestroyImmediate(_scene);
        Resources.UnloadUnusedAssets(); GC.Collect(); GC.WaitForPendingFinalizers();
	}
    public void CloseWinFadeOut()
    {
        UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, this, FadeOutEnd, 6);
    }
    private void FadeOutEnd()
    {
        // set not new
        foreach(itemData r in netPeer._this._gachaRewardItem)
        {
            if (r._recvCreate == 0) r._recvCreate = float.MaxValue;
            else r._recvUpdate = float.MaxValue;
            gameInven_win.ShowNewIconOnTab(r, false);
            netPeer._this.EquipItem(netPeer._this.GetCurCharData(), r, false);
        }
        // on ui camera
        if (_saveActiveCamera1) uim._this.GetUICamera().gameObject.SetActive(true);
        if (_saveActiveCamera2) SceneControl._control._CamMoveZoom.GetCamera().gameObject.SetActive(true);

        netPeer._this.ResetGacha();
        if (UIManagerGame._this._winGameInven != null)
        {
            UIManagerGame._this._winGameInven._sceneInven.Hide(false);
            UIManagerGame._this._winGameInven._Show = true;
        }
        // The fade-in window created in Awake is closed, if it still exists, before a new fade-in
        // starts.
        if (_fadeWin != null) _fadeWin.CloseWinImm();
        UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 5.5f);
    }

    public override void DrawButton()
    {
        if (_fadeOutEffect)
        {
            // The white overlay is drawn with alpha _fadeOutTime, which drops by 4 per second;
            // from its starting 1.0 it shows for about a quarter of a second.
            _fadeOutTime -= gu._deltaTime * 4;
            if (_fadeOutTime < gu._lowestAlpha)
            {
                _fadeOutEffect = false;
                _fadeOutTime = gu.LerpSin(_fadeOutTime);
            }
            else
            {
                gu._tmpC = gu._colorWhite;
                gu._tmpC.a = _fadeOutTime;
                gu.DrawTexture(_texWhite, 0, 0, UIElement._screenW, UIElement._screenH, gu._tmpC, true, _UsingViewport);
            }
        }
        base.DrawButton();
    }
}
