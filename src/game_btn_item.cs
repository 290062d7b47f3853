using UnityEngine;

///////////////////////////////////////////////////////////
// Item quick slot button.
///////////////////////////////////////////////////////////
public class game_btn_item : game_btn
{
	///////////////////////////////////////////////////////
    // Property.
    ///////////////////////////////////////////////////////

    private const   float   _pressingSkillTick  = 0.4f;
    private const   float   _numberScale        = 0.8f;     // Item holding number scale.

    public  float           _minuteX            = 0.0f;     // Subtraction of drawing position.
    public  float           _minuteY            = 0.0f;     // Subtraction of drawing position.
    public  float           _itemImgScale       = 1.0f;     // Item image scale.
	public	float			_itemPressScale		= 1.0f;		// Item press anim scale.

    private SpriteGameObject[] _sprObj          = null;     // Sprite drawing.
    private int             _curSpr             = 0;        // Sprite index.
    private itemData        _item               = null;     // Items of the quick slot.
    private float           _ctComplete         = 0.0f;     // Cooling time is completed effect.
    private float           _rate               = 0.0f;     // item width px to WH_center_button ratio.
    private float           _pressScale         = 18.0f;    // Item press anim scale.
    private int             _changedMtrlEx      = 0;        // Change effec material.
    private bool            _notUse             = false;    // MP is not enough.
    private float           _mono1              = 0.0f;     // Cool time effect.
    private float           _mono2              = 0.0f;     // MP is not enough effect.
    private attAction       _att                = null;     // Attack data.
    private int             _attObjId           = -1;       // CharId of _att.

    // Use image when quick slot button have no item.
    private int[]           _aIdx1              = { 0, 0, 1, 0 };
    private int[]           _aIdx2              = { 2, 2, 1, 2 };
    /// <summary>
    /// Tracks which index table is set (-1 empty, 1 item), so _aIdx is reassigned only when the
    /// slot changes between empty and filled.
    /// </summary>
    private int             _aIdxChange         = -1;       // When only the item changes, the button type and overlap change.

	// Start.
	public override void Start()
    {
		// Single command.
		base.Start();

		// Small icon on the tablet.
		if( SetCurUIScale() == true )
		{
            _pressDepth	= GetUIScale( _pressDepth );
            _animSpeed	= GetUIScale( _animSpeed );
            _pressScale	= GetUIScale( _pressScale );
            _minuteX	= GetUIScale( _minuteX );
            _minuteY	= GetUIScale( _minuteY );
			_numX		= GetUIScale( _numX );
            _numY		= GetUIScale( _numY );
		}

		// for drawing icon.
		_sprObj = new SpriteGameObject[ _itemType == true ? 4 : 2 ];
		for( int ii = 0, max = _sprObj.Length; ii < max; ii++ )
		{
			GameObject buf = new GameObject( "in" );
			_sprObj[ ii ] = buf.AddComponent<SpriteGameObject>();
			_sprObj[ ii ].Init( SceneBase._base._dummyObj.transform );
		}
    }

    void OnDestroy()
    {
        if( _sprObj != null )
        {
            foreach( SpriteGameObject spr in _sprObj )
            {
                if( spr != null )
                {
                    // The sprites are separate objects parented elsewhere, so they are not
                    // destroyed with this button and have to be removed here.
                    Object.DestroyImmediate( spr.gameObject );
                }
            }
            _sprObj = null;
        }
    }

	void Update()
    {
        // Skip while drawing is deferred.
        if( _deferredDrawCount > 0 )
        {
            return;
        }

        // network.
        if( netPeer._this == null )
        {
            return;
        }

        // Initialize image index.
        _curSpr = 0;
        foreach( SpriteGameObject spr in _sprObj )
        {
            spr.SetActive( false );
        }

        // Cannot operate while loading to other field.
        if( game_control._this.IsHide() == true && UIManagerGame._this._winGameMenu == null )
        {
            return;
        }

        // Processing outside the button.
        float half = _CurPS.width * 0.5f + _innerCircle;
        if( _IsInternalPress == true || _BtnStat == BtnStat.BtnStat_R1 )
        {
            if( _sqrtDistFromCenter > half*half )
            {
                _BtnStat = BtnStat.BtnStat_E;
            }
        }
        if( scene_loading.GetProgress() != 0 )	// Or if not normal state bt_loading is released.
        {
            _BtnStat = BtnStat.BtnStat_E;
        }

        // Get player character.
        charBase cha = SceneGame._game._selectChar;
        charData data = ( netPeer._this != null ) ? netPeer._this.GetCurCharData() : null;

        // Sync Item.
        if( netPeer._this != null && data != null && data._quick_slot[ _idx ] != 0 )
        {
            _item = netPeer._this.GetItem( data._quick_slot[ _idx ], true );
            // A slot whose item is gone or used up is cleared in the shared character data, not
            // just locally.
            if( _item == null || _item._count <= 0 )
            {
                data._quick_slot[ _idx ] = 0;
                _item = null;
            }
        }
        else
        {
            _item = null;
        }

        // Each item.
        if( _item == null )
        {
            _overlapEx = true;
            if( _aIdxChange != -1 )
            {
                _aIdxChange = -1;
                _aIdx = _aIdx1;
            }
        }
        else
        {
            _overlapEx = false;
            if( _aIdxChange != 1 )
            {
                _aIdxChange = 1;
                _aIdx = _aIdx2;
            }
        }

        // Check when outputing a skill.
        if( _item != null && _itemType == false && cha != null && cha._attMgr != null )
        {
            // The skill action is looked up again only when the skill name or the controlled
            // character changes.
            if( _att == null || _att._gameBtn != _item._proto._skillName || _attObjId != cha._charID )
            {
                _att = cha._attMgr.FindAction( _item._proto._skillName, _item.GetSkillLevel(), false, AttackType.AttDef_Skill );
                if( _att != null && _att._combo == true ) // For a combo action, look up its first step.
                {
                    _att = cha._attMgr.FindAction( _item._proto._skillName, 1, false, AttackType.AttDef_Skill ); // With the combo, damage change.
                }
                _attObjId = cha._charID;
            }
            // A skill is unusable when the character is dead, when no action is found, or when MP
            // is short of the action cost times the item's MP factor.
            _notUse = ( cha._isDeath == false && _att != null && cha._stat1.UsableMP( _att._useMP * _item.GetSkillMP() ) == true ) ? false : true;
        }
        else
        {
            _notUse = ( cha != null && cha._isDeath == false ) ? false : true;
        }

        // For PC.
        if( _button != KeyCode.None && Input.GetKey( _button ) == true )
        {
            _BtnStat = BtnStat.BtnStat_P2;
            if( Input.GetKeyDown( _button ) == true )
            {
                _BtnStat = BtnStat.BtnStat_P1;
            }
        }

        // Just one touch after presseing down.
        if( _BtnStat != BtnStat.BtnStat_P1 && _BtnStat != BtnStat.BtnStat_P2 )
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
				if( _itemType == false && cha == SceneGame._game._appManager._myPlayer )
				{
					_presseKeepTime = gu._uiTime + _presseKeepAddTime;
				}
			}
        }

		// Ai input.
		BtnStat keep = _BtnStat;
		if( cha != null && cha == SceneGame._game._appManager._myPlayer && cha._moveRigid._playerAI != null )
		{
			keep = cha._moveRigid._playerAI.SetAIKeepPressing( keep, (int)_gameBtn );
		}

		// Unit button operation.
        if( _onePressOneAtt == true )
        {
            if( keep == BtnStat.BtnStat_P1 && cha )
            {
                _pressed = true;
                if( cha.IsManaged() == true && cha._isMoveTo <= 0 && cha._isWaiting == false )
                {
					if( _itemType == true )
					{
						if( _item != null )
						{
							// Item use is sent to the network; it is not applied on this client.
							netPeer._localPlayer.SendUseItem( _item );
						}
					}
                    else
                    {
						// A skill runs only when the selected character's proto matches the class
						// in the character data. Otherwise the plain button attack is used.
						if( _itemType == false && cha != null && data != null && cha._protoID == data._class )
						{
							// PC's skills.
							if( cha._isDmgAnimPlay == false && _item != null )
							{
								// After skipping damage animation,
								// Because overlapping can be avoided by operating of cha._isDmgAnimPlay.
								cha.SetAttBtn( _item._proto._skillName, true, _item );
							}
						}
						else
						{
							cha.SetAttBtn( _gameBtn );
						}
                    }
                }
            }
        }
        else
        {
            if( cha != null )
            {
                cha.ButtonKeepPressing( keep, _gameBtn, null, _itemType, _item, null, ref _updateTick );
            }
        }

        if( SceneGame._game._CamMoveZoom._MoveThreshold != 2 )
        {
            if( keep == BtnStat.BtnStat_P1 || keep == BtnStat.BtnStat_P2 )
            {
                // Because it is front in front of his monster, Do not get tangled by visible.
                SceneGame._game.SetVisiblePos();
            }
        }
    }

	// In the last process of this frame.
    void LateUpdate()
    {
        // Display fluctuation by overlTouch() .
        _CurPS.x -= _minuteX;
        _CurPS.y -= _minuteY;

        // Update position.
        UpdateBase();

        // Display fluctuation by overlTouch() .
        _CurPS.x += _minuteX;
        _CurPS.y += _minuteY;

        if( _item != null && _item._proto != null && _item._proto._atlasEle != null )
        {
            // In the first frame.
            if( _rate == 0.0f )
            {
                // This is computed once, on the first frame with an item. A width of 0 would give
                // 0 again, so it would be recomputed.
                _rate = ((float)_CurPS.width / _PosSize.width) * _itemImgScale * UIElement._UIscaleInv;
				if( UIElement._tabletSize )
				{
					_rate *= 0.8f;
				}
            }

            // Center of button.
            float centerX = _CurPS.x + _CurPS.width * 0.5f;
            float centerY = _CurPS.y + _CurPS.height * 0.5f;
    
            // Push animation.
            if( _item._curCoolTime == float.MaxValue ) // Check first frame.
            {
                // float.MaxValue marks an item not yet shown. Halving it gives a value the
                // cooldown tests below still read as not cooling.
                _item._curCoolTime = float.MaxValue * 0.5f;
                _ctComplete = 1.0f;
                // It is pushed once, then monotone starts.
                if( _notUse == true )
                {
                    _mono1 = 1.0f;
                }
                else
                {
                    _mono1 = 0.0f;
                }
            }
            if( _ctComplete > 0.0f )
            {
                // The press pulse fades from 1 to 0 in about 0.25 s when unusable and about 0.33 s
                // otherwise.
                _ctComplete -= gu._uiDeltaTime * ( ( _notUse == true ) ? 4.0f : 3.0f );
                if( _ctComplete  < 0.0f )
                {
                    _ctComplete = 0.0f;
                }
            }

            // If the key is pressed, the edge of the image is drawn slightly larger.
            float distX = -_pressRatio * _pressDepth;
            // The pulse grows the icon by _pressScale times _rate when usable, and by only _rate
            // when unusable. The press depth then shrinks it.
            float addRateX = ( _ctComplete == 0.0f ) ? 0.0f : gu.LerpSin( _ctComplete ) * _rate * ( ( _notUse == true ) ? 1.0f : _pressScale );
            addRateX += distX;
            addRateX *= _itemPressScale;

            // Image size.
            float w = _item._proto._atlasEle[ 0 ]._width  * _rate;
            float h = _item._proto._atlasEle[ 0 ]._height * _rate;

            // Item image size.
            float imgW = ( w + addRateX );
            float imgH = ( h + addRateX );

            // Drawing coordinates.
            float startX = centerX - imgW * 0.5f;
            float startY = centerY - imgH * 0.5f;
            
            // Draw item image.
            if( _item._setCoolTime > 0 && _item._curCoolTime < float.MaxValue * 0.5f ) // check first frame.
            {
                // Cooling.
                _mono1 += gu._uiDeltaTime * _item._ctEffecTime; if( _mono1 > 1.0f ) _mono1 = 1.0f;
                if( _changedMtrlEx != 1 )
                {
                    // The shared monotone material is given this item's texture only when
                    // switching into the cooling mode; the sprite's own copy of it takes the
                    // texture every frame, as other buttons set the shared one too.
                    gu._mtrlMesh_Monotone.SetTexture( "_MainTex", _item._proto._atlasEle[ 0 ]._mtrl.mainTexture );
                }
                _sprObj[ _curSpr ].renderer.material = gu._mtrlMesh_Monotone;
                _sprObj[ _curSpr ].renderer.material.SetTexture( "_MainTex", _item._proto._atlasEle[ 0 ]._mtrl.mainTexture );
                _sprObj[ _curSpr ].renderer.material.SetFloat( "_Monotone", _mono1 );
                _sprObj[ _curSpr ].renderer.material.SetFloat( "_Luminosity", Mathf.Lerp( 1.0f, 0.5f, _mono1 ) );
                _changedMtrlEx = 1;
            }
            else if( _notUse == true || _mono1 > 0.0f )
            {
                // Lack of MP.
                if( _notUse == true )
                {
                    _mono1 += gu._uiDeltaTime * _item._ctEffecTime; if( _mono1 > 1.0f ) _mono1 = 1.0f;
                }
                else
                {
                    _mono1 -= gu._uiDeltaTime * _item._ctEffecTime; if( _mono1 < 0.0f ) _mono1 = 0.0f;
                }
                if( _changedMtrlEx != 2 )
                {
                    gu._mtrlMesh_Monotone.SetTexture( "_MainTex", _item._proto._atlasEle[ 0 ]._mtrl.mainTexture );
                    // This sets luminosity on the sprite's current material before it is swapped
                    // for the shared monotone one.
                    _sprObj[ _curSpr ].renderer.material.SetFloat( "_Luminosity", 1.0f );
                }
                _sprObj[ _curSpr ].renderer.material = gu._mtrlMesh_Monotone;
                _sprObj[ _curSpr ].renderer.material.SetTexture( "_MainTex", _item._proto._atlasEle[ 0 ]._mtrl.mainTexture );
                _sprObj[ _curSpr ].renderer.material.SetFloat( "_Monotone", _mono1 );
                _changedMtrlEx = 2;
            }
            else if( _changedMtrlEx != 0 )
            {
                _sprObj[ _curSpr ].renderer.material = _item._proto._atlasEle[ 0 ]._mtrl;
                _changedMtrlEx = 0;
            }
            _sprObj[ _curSpr ]._meshSprite._useMtrlEx = ( _changedMtrlEx == 0 ) ? false : true;
            if( _mono1 > 0 )
            {
                _sprObj[ _curSpr ].renderer.material.color = _curColor * _CurColor;
            }
            _item._proto._atlasEle[ 0 ].SetPS( _sprObj[ _curSpr++ ],
                                        GetCurLayerMesh() + (int)drawLayerOffset.Sprite, startX, startY, imgW, imgH, _curColor * _CurColor );

            if( _notUse == true )
            {
                _mono2 += gu._uiDeltaTime * _item._ctEffecTime * 2.0f; if( _mono2 > 1.0f ) _mono2 = 1.0f;
            }
            else
            {
                _mono2 -= gu._uiDeltaTime * _item._ctEffecTime * 2.0f; if( _mono2 < 0.0f ) _mono2 = 0.0f;
            }

            // cooltime drawing.
            if( _item._setCoolTime > 0 && _item._curCoolTime < float.MaxValue * 0.5f ) // Check first frame.
            {
                imgW = _item._proto._atlasEle[ 1 ]._width  * _rate + addRateX;
                imgH = _item._proto._atlasEle[ 1 ]._height * _rate + addRateX;
                // Cooldown is measured against 110% of the set time, and the lerp runs from 1.1 to
                // -0.1, so the fill goes slightly past both ends.
                float CtVal = _item._curCoolTime / ( _item._setCoolTime * 1.1f );
                // The overlay takes its texture from the icon sprite drawn just before, at index
                // _curSpr - 1.
                _sprObj[ _curSpr ].renderer.material.SetTexture( "_MainTex", _sprObj[ _curSpr - 1 ].renderer.material.GetTexture( "_MainTex" ) );
                _sprObj[ _curSpr ].renderer.material.SetFloat( "_Monotone", _mono2 );
                _sprObj[ _curSpr ].renderer.material.SetFloat( "_CoolTimeValue", Mathf.Lerp( 1.1f, -0.1f, CtVal ) );
                _item._proto._atlasEle[ 1 ].SetPS( _sprObj[ _curSpr++ ],
                                            GetCurLayerMesh() + (int)drawLayerOffset.Icon, startX, startY, imgW, imgH, _curColor * _CurColor );
            }

            // Number of Held Item.
            if( _itemType == true )
            {
                // A stacked item shows its parent's count. The display caps at 99 so the count
                // never needs more than two digits.
                int num = ( _item._parent == null ) ? _item._count : _item._parent._count;
                if( num > 99 )
                {
                    num = 99;
                }
                if( num > 0 )
                {
                    // Digit offsets scale with the drawn icon width, with the press depth but not
                    // the pulse, over the atlas width.
                    float rate = ( w + distX ) * _item._proto._atlasEle[ 0 ]._invWidth;
                    UIManagerGame._this.DrawNumber03( _sprObj, ref _curSpr,
                                                        GetCurLayerMesh() + (int)drawLayerOffset.Status,
                                                        num.ToString(),
                                                        centerX + _numX * rate, centerY + _numY * rate, _numberScale,
                                                        _curColor * _CurColor, 
                                                        0, false );
                }
            }
        }
    }
}
