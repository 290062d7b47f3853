/*
 * Shows a full-screen window that hosts an egg scene. Awake sizes it to the screen, clears the
 * waiting message and starts a fade-in. The first Update after deferred drawing ends instantiates
 * _prefabEgg and links its sceneEgg back here. CloseWin closes at once and frees the scene, while
 * CloseWinFadeOut fades out and its callback fades back in and reshows the inventory window.
 */
using UnityEngine;
using System;

public class egg_win : WinBaseGUI
{
    public GameObject _prefabEgg;
    [NonSerialized] public sceneEgg _sceneEgg;
    private GameObject _scene;
    private bool _firstUpdate;
	
	public override void CloseWinImm() { _CloseWinImm(); }
	public override void CloseWin()
	{
        BtnBase._lockButton = null;
        _CloseWin();
        // memory
        _sceneEgg.Destroy(); GameObject.DestroyImmediate(_scene);
        // Unloading unused assets and forcing a collection right after the scene object is
        // destroyed lets its assets be released before play continues.
        Resources.UnloadUnusedAssets(); GC.Collect(); GC.WaitForPendingFinalizers();
	}
    public void CloseWinFadeOut()
    {
        UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, this, FadeOutEnd, 6);
    }
    private void FadeOutEnd()
    {
        UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 5.5f);
        if (UIManagerGame._this._winGameInven != null)
        {
            UIManagerGame._this._winGameInven._sceneInven.Hide(false);
            UIManagerGame._this._winGameInven._Show = true;
        }
    }

    /* awake/start/update */

	// Use this for initialization
	private void Awake()
	{
        // set draw ps
        _PosSize.x = 0;
        _PosSize.y = 0;
        _PosSize.width = UIElement._screenW;
        _PosSize.height = UIElement._screenH;
        // init ui manage function
        SetWinDrawFunc(new BtnBase.DrawFunc(DrawWinItem));
        UIManagerGame._this.DestroyWin_WaitingMessage();
        UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 0.5f);
    }
    private void Start()
    {
        Init_WinBaseGUI(true, true);
    }
    private void FirstUpdate()
    {
        // create scene
        if (_prefabEgg != null)
        {
            _scene = (GameObject)Instantiate(_prefabEgg);
            _sceneEgg = _scene.GetComponent<sceneEgg>();
            _sceneEgg._parent = this;
        }
    }
	// Update is called once per frame
	private void Update ()
	{
	    // Scene creation waits until deferred drawing has finished, and _firstUpdate keeps the
	    // prefab from being instantiated twice.
	    if (_deferredDrawCount > 0)
		    return;
		// first update
		if (!_firstUpdate)
		{
			_firstUpdate = true;
			FirstUpdate();
		}
	}

	/* draw button */

    private void DrawWinItem(bool Draw)
    {
        if (!Draw)
            return;
    }
}
