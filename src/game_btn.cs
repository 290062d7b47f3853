using UnityEngine;

///////////////////////////////////////////////////////////
// Attack button.
///////////////////////////////////////////////////////////
public class game_btn : BtnBaseMsPressAnim
{
    public const	float	_presseKeepAddTime	= 0.5f;	// Keep press button in automated ai.
    public const	float	_sqrtTalkDist		= 9.0f;	// NPC talk hot spot distance.
	public const	float	_sqrtTalkDist2		= 4.0f;	// NPC talk hot spot distance.
	public static	float	_presseKeepTime;			// Buttons remain pressed for some time so that the ai keeps pressing.

    ///////////////////////////////////////////////////////
    // Property.
    ///////////////////////////////////////////////////////
	public bool				_onePressOneAtt = false;	// Special middle attack for human.
    public float            _innerCircle	= 0.0f;		// Inner circle of the button.
    public int              _idx			= 0;		// Quick slot index.
    public float            _numX			= 0.0f;		// Number position.
    public float            _numY			= 0.0f;		// Number position.
    public bool             _itemType		= false;	// Quick slot or game button.
	
	protected	Rect		_orgPosSize		= new Rect( 0.0f, 0.0f, 0.0f, 0.0f );
	protected	bool		_pressed		= false;	// For one touch after keep press input rule of thumb.
	protected	float		_updateTick		= 0.0f;		// For one touch after keep press input rule of thumb.
    public static   bool _hide = false;

    public KeyCode     _button         = KeyCode.None;
    public AttackButton _gameBtn		= AttackButton.Attack;

    public virtual void Start()
    {
		if( UIElement._tabletSize == true )
		{
			if( _itemType == false )
			{
        		_PosSize.x *= _tabletUIScale;
				_PosSize.y *= _tabletUIScale;
			}
			if( _PosSize.width > 0.0f )
			{
				_PosSize.width *= _tabletUIScale;
			}
			if( _PosSize.height > 0.0f )
			{
				_PosSize.height *= _tabletUIScale;
			}
		}
		UIScrSize UIsize = UIElement._UIsize; float UIRscale = UIElement._UIRscale;
		if( UIElement._tabletSize == true )
		{
			UIsize = UIElement.GetUISize( UIElement._screenW * _tabletUIScale, ref UIRscale );
		}
        // Drawing has to be initialised after the tablet scaling above, so the stored rectangle
        // and the press animation start from the scaled values.
        Init_BtnBaseMsPressAnim( SceneBase._base._dummyObj.transform, false, UIsize, UIRscale );
        if( _innerCircle != 0.0f )
        {
        	_innerCircle *= UIElement._screenRatioW;
        }
        // Keep the scaled rectangle. UpdateBase writes _PosSize again every frame, from this copy
        // or as zero while hidden.
        _orgPosSize = _PosSize;
		if( UIElement._tabletSize == true )
		{
			_pressDepth		*= _tabletUIScale;
			_animSpeed		*= _tabletUIScale;
		}

        // Predecessor.
        if( info_win._this != null )
        {
            // Allow is set in both directions, so this button and the info window can take input
            // together.
            BtnBase.AddAllowBtn( info_win._this, this );
			BtnBase.AddAllowBtn( this, info_win._this );
        }
    }

	void Update()
    {
        // Skip while drawing is deferred.
        if( _deferredDrawCount > 0 )
        {
            return;
        }

        // Cannot operate while loading to other field.
        if( game_control._this.IsHide() == true && UIManagerGame._this._winGameMenu == null )
        {
            return;
        }

        // Processing outside the button.
        float half = _CurPS.width * 0.5f + _innerCircle;
        // A press that slides out past the button radius plus _innerCircle is cancelled. The test
        // compares squared distances, so there is no square root. For example, a width of 100 and
        // an inner circle of 10 cancel beyond 60 units, which is 3600 squared.
        if( _IsInternalPress == true || _BtnStat == BtnStat.BtnStat_R1 )
        {
            if( _sqrtDistFromCenter > half*half )
            {
                _BtnStat = BtnStat.BtnStat_E;
            }
        }

        // Gets the character.
        charBase cha = SceneGame._game._selectChar;
        if( cha == null || cha._moveRigid == null )
        {
            return;
        }
        // Any loading progress forces the button released, so a press cannot carry into the next
        // field.
        if( scene_loading.GetProgress() != 0 )	// Or if not normal state bt_loading is released.
        {
            _BtnStat = BtnStat.BtnStat_E;
        }

		// Sset the closest npc.
        charBase near = null;
        if( _gameBtn == AttackButton.Attack )
        {
            if( cha != null )
            {
                // The look direction is cleared every frame and set again below only while an NPC
                // is close enough to face.
                cha._moveRigid._npcLookDir = gu._v3zero;
            }

            if( SceneGame._game._appManager != null && SceneGame._game._appManager._isEndGame == 0 &&
                cha != null && cha._forceAttID == 0 )
            {
                // The first pass takes the nearest NPC inside the squared talk distance 9, which
                // is a distance of 3, in a 180 degree arc.
                near = SceneGame._game.FindNearestNPC( cha, _sqrtTalkDist, 180.0f, float.MaxValue );
                if( near != null )
                {
                    // No talk if there is an enemy nearby.
                    if( SceneGame._game.GetEnemyCount() > 0 )
                    {
                        // With enemies present the search is narrowed to a 100 degree arc and a
                        // much smaller last limit, so attacking wins over talking.
                        near = SceneGame._game.FindNearestNPC( cha, _sqrtTalkDist, 100.0f, (float)(1.0/45.0) );
                    }
                    else
                    {
						// Close to NPCs.
						gu._tmpV3 = near.transform.position - cha.transform.position;
						// The player turns to face an NPC already talking to them, or any NPC
						// within squared distance 4, which is a distance of 2.
						if( (near._curTalkMsg != null && near._curTalkMsg._isShow == true && near._targetObj == cha) || gu._tmpV3.sqrMagnitude < _sqrtTalkDist2 )
						{
							// Face NPC.
							gu._tmpV3.y = 0;
							// Y is zeroed before normalising so the character turns only in the
							// horizontal plane.
							cha._moveRigid._npcLookDir = gu._tmpV3.normalized;
						}
                    }
                }
            }
        }
        if( near != null )
        {
            // The last found NPC stays in place when none is near, because this is only assigned
            // on a hit.
            SceneGame._game._lookTalkNpc = near;
        }

        // For PC.
        if( _button != KeyCode.None && Input.GetKey( _button ) == true )
        {
            _BtnStat = BtnStat.BtnStat_P2;
            // GetKeyDown is checked after GetKey so the first frame of a key press counts as a
            // fresh press (P1) and not a held one (P2).
            if( Input.GetKeyDown( _button ) == true )
            {
                _BtnStat = BtnStat.BtnStat_P1;
            }
        }

        // Just one touch after presseing down.
        if( _BtnStat != BtnStat.BtnStat_P1 && _BtnStat != BtnStat.BtnStat_P2 && cha._autoBtn[ (int)_gameBtn ] == 0 )
        {
            _pressed    = false;	// Condition check.
            _updateTick = 0.0f;
        }
        else
        {
            _updateTick += gu._uiDeltaTime;
			if( _BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 )
			{
				// Maintains a press state even within a limited time for the ai to keep attacking.
				if( cha == SceneGame._game._appManager._myPlayer )
				{
					// Every press frame pushes the shared deadline 0.5 s ahead of the current UI
					// time.
					_presseKeepTime = gu._uiTime + _presseKeepAddTime;
				}
			}
        }

		// Ai input.
		BtnStat keep = _BtnStat;
		if( cha != null && cha == SceneGame._game._appManager._myPlayer && cha._moveRigid._playerAI != null )
		{
			// The AI may change the state that is used from here on. The raw _BtnStat is still
			// used later for the guide window.
			keep = cha._moveRigid._playerAI.SetAIKeepPressing( keep, (int)_gameBtn );
		}

		// Unit button operation.
        if( _onePressOneAtt == true )
        {
            if( keep == BtnStat.BtnStat_P1 && cha )
            {
                _pressed = true;
                if( cha.IsManaged() == true && cha._isMoveTo <= 0 )
                {
                    if( cha._isWaiting == true )
                    {
                        // While a manual-step dialogue is open, a press moves the dialogue on.
                        // Only when NextOrClose returns true does it also attack.
                        if( _gameBtn == AttackButton.Attack && UIManagerGame._this._dialogMessage != null && UIManagerGame._this._dialogMessage._autoStep == false )
                        {
                            // When the conversation window is open, goes to the next conversation by pressing talk.
                            if( UIManagerGame._this._dialogMessage.NextOrClose() == true )
                            {
                                cha.SetAttBtn( _gameBtn );
                            }
                        }
                        else
                        {
                            charMessage.ShowMessage( near, charMessageType.talk, cha );
                        }
                    }
                    else
                    {
                        if( _gameBtn == AttackButton.Attack && UIManagerGame._this._dialogMessage != null && UIManagerGame._this._dialogMessage._autoStep == false )
                        {
                            if( UIManagerGame._this._dialogMessage.NextOrClose() == true )
                            {
                                cha.SetAttBtn( _gameBtn );
                            }
                        }
						else if( near == null )
						{
							// With no NPC in range the press attacks. Otherwise it starts a talk.
							cha.SetAttBtn( _gameBtn );
						}
						else
						{
							charMessage.ShowMessage( near, charMessageType.talk, cha );
						}
                    }
                }
            }
        }
        else
        {
            if( cha != null )
            {
                cha.ButtonKeepPressing( keep, _gameBtn, near, false, null, null, ref _updateTick );
            }
        }
        if( near != null )
        {
            // The nearby NPC becomes the target after the input is handled, so talk and
            // ButtonKeepPressing above still see the previous target.
            cha._targetObj = near;
        }

        if( SceneGame._game._CamMoveZoom._MoveThreshold != 2 )
        {
            if( keep == BtnStat.BtnStat_P1 || keep == BtnStat.BtnStat_P2 )
            {
                // Because it is front in front of his monster, Do not get tangled by visible.
                SceneGame._game.SetVisiblePos();
            }
        }

        // NPC close-up and attack button open.
        if( _gameBtn == AttackButton.Attack )
        {
            // for guide window.
            if( _BtnStat == BtnStat.BtnStat_E || _BtnStat == BtnStat.BtnStat_O )
            {
                // The hint shows only while the button is not pressed, and when an NPC is near or
                // a manual dialogue is open. Its scale is 1.0 during a dialogue and 0.5 otherwise.
                if( ( near != null && ( UIManagerGame._this._dialogMessage == null || UIManagerGame._this._dialogMessage._autoStep == false ) ) ||
                    UIManagerGame._this._dialogMessage != null && UIManagerGame._this._dialogMessage._autoStep == false )
                {
                    if( UIManagerGame._this._winGuide == null || UIManagerGame._this._winGuide._IsStClose == true )
                    {
                        UIManagerGame._this.CreateWin_Guide( null, null, this, UIManagerGame._this._dialogMessage != null && UIManagerGame._this._dialogMessage._autoStep == false ? 1.0f : 0.5f, true, 1.5f, -2.0f, -1.0f );
                    }
                }
                else if( UIManagerGame._this._dialogMessage == null && UIManagerGame._this._winGuide != null && UIManagerGame._this._winGuide._IsStClose == false && UIManagerGame._this._winGuide._element == null )
                {
                    UIManagerGame._this._winGuide.CloseWin();
                }
            }
        }
    }

    public void UpdateBase()
    {
        if( _hide == true )
        {
            float val    = 0.0f;
            _PosSize.height = val;
            _PosSize.width  = val;
            _PosSize.y      = val;
            _PosSize.x      = val;
        }
        else
        {
            // While hidden, the rectangle is zero size at the origin. Its x is still overwritten
            // just below with the offset original x.
            _PosSize = _orgPosSize;
        }
        // Lower the button slightly that is not displayed when the quest is in progress
        _PosSize.x = _orgPosSize.x - game_control._this._HideAdvY2;

        // Button hide status.
        _CurColor.a *= ( 1.0f - game_control._this._HideAdv*2.0f );
        
        if( _CurColor.a < 0.5f )
        {
            _Enable = false;
        }
        else
        {
            _Enable = true;
        }
        
        SetCurPS( ref _CurPS, _PosSize );
        // _CurPS was set just above, so the base animation is told not to recompute it.
        _ignUpdateCurPS = true;
        AnimButton();
        UpdateBtnBaseMsPressAnim();
    }

    void LateUpdate()
    {
        UpdateBase();
    }
}
