/*
 * Drives one reward card in the pick window: a release records its id on the parent, locks input
 * and sends the dice request. LateUpdate animates a flip whose curve scales the width and swaps
 * faces halfway, a fade when hidden, a gray dim on cards not picked, and a flash overlay. Drawing
 * happens about the card's centre: LateUpdate recentres _CurPS on the origin, DrawButtonSt puts
 * the centre and scale into GUI.matrix, and DrawButton restores _CurPS.
 */
using UnityEngine;

public class gameResultItem_btn : BtnBasePressAnimFlash
{
	/// <summary>
	/// The parent treats _posId 0 as no pick made.
	/// </summary>
	public int					_posId				= 0;

	[System.NonSerialized]
	public itemData				_item				= null;
	[System.NonSerialized]
	public bool					_setHide			= false;
	[System.NonSerialized]
	public int					_setFlash			= 0;
	[System.NonSerialized]
	public float				_advFlap			= -2.5f;
	float						_advHide				= 0f;
	float						_advMono			= 0f;
	float						_advFlash			= 0f;
	bool						_isBackFace			= false;
	Color						_flashColor			= gu._colorWhiteA0;

	gameResultItem_win			_parent				= null;

	Rect						_saveCurPS;
	Rect						_btnPS;
	Vector3						_p					= gu._v3zero;
	Vector3						_v					= gu._v3one;
	//---------------------------
	void Start()
	{
		Init_BtnBasePressAnim(false);
		
		_parent			= (gameResultItem_win)_Parent;
		_effEnable		= false;
	}

	//--------------------------------
	protected void LateUpdate()
	{
		if(_item != null && _item._itemID == 0)
		{
			_item.Update();
		}

		// Resets the state each frame before step 2 and while a pick is recorded, so no release
		// can register then.
		if(_parent._process < 2 || _parent._posId != 0)
		{
			_BtnStat = BtnStat.BtnStat_E;
		}

		//--------------------------
		if(BtnBase._lockButton != this && _BtnStat == BtnStat.BtnStat_R1)
		{
			_parent._posId	= _posId;
			
			BtnBase._lockButton = this;
			BtnBase.LockWin();
			
			netPeer._this.SendRewardDice(_parent._select);
		}
		
		//==========================
		//draw
		if(_Enable == false)
		{
			SetDrawBtnStat(BtnStat.BtnStat_D);
		}
		else
		{
			SetDrawBtnStat(BtnBase._lockButton == this ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_E);
		}

		if(_setHide == true)
		{
			// At _aniSpeed 1 the alpha falls from 1 to 0 in half a second, then the card stops
			// showing.
			_advHide			+= gu._uiDeltaTime * _parent._aniSpeed*2f;
			_CurColor.a			= (1f-_advHide);

			if(_CurColor.a < 0.003921569f)
			{
				_Show				= false;
				return;
			}
		}

		if(_setFlash != 0)
		{
			// Flash kind 1 lasts a quarter second and kind 2 half a second at speed 1; alpha comes
			// from the parent's _flash curve.
			_advFlash			+= gu._uiDeltaTime * _parent._aniSpeed*(_setFlash == 1 ? 4f : 2f);
			
			if(_advFlash > 1f)
			{
				_advFlash		= 0f;
				_flashColor		= gu._colorWhiteA0;
				_setFlash		= 0;
			}

			_flashColor.a		= _parent._flash.Evaluate(_advFlash);
		}

		//--------------------------
		if(_parent._posId != 0 && _parent._posId != _posId)
		{
			if(_parent._setBackFace == false)
			{
				_advMono			+= gu._uiDeltaTime * _parent._aniSpeed*1.5f;
				if(_advMono > 1f)	_advMono = 1f;

				_CurColor.r					=
				_CurColor.g					=
				_CurColor.b					= (1f - (_advMono*0.25f));
			}
			else
			{
				_advMono			-= gu._uiDeltaTime * _parent._aniSpeed*3f;
				if(_advMono < 0f)	_advMono = 0f;

				_CurColor.r					=
				_CurColor.g					=
				_CurColor.b					= (1f - (_advMono*0.25f));
			}
		}

		//--------------------------
		if(_advFlap < 1f)
		{
			_advFlap	+= gu._uiDeltaTime * _parent._aniSpeed*(3f);
			if(_advFlap > 1f)	_advFlap = 1f;

			// Past halfway the face follows the parent's _setBackFace.
			if(_advFlap > 0.5f)
			{
				_isBackFace = _parent._setBackFace;
			}

			//-----------------------------------
			//Anim Button - Size
			if(_advFlap > 0f)	_v.x = _parent._flap.Evaluate(_advFlap);
			// Keeps a nonzero width so the scale matrix never collapses.
			if(_v.x < 0.01f)	_v.x = 0.01f;
		}

		//--------------------------
		if(_advFlap > 0f && _advFlap < 1f)
		{
			SetFlashIntensity(_flashIntensity * (1f - _advFlap));
		}

		//-----------------------------------
		_saveCurPS 		= _CurPS;
		
		//p
		_p.x			= _CurPS.x + (_CurPS.width *0.5f);
		// _p is the card centre that DrawButtonSt uses as the matrix origin.
		_p.y			= _CurPS.y + (_CurPS.height*0.5f);
		
		//default
		_CurPS.x		= -_CurPS.width *0.5f;
		// Recentring the rect on the origin makes the _v scale shrink the card about its middle;
		// DrawButton puts the saved rect back.
		_CurPS.y		= -_CurPS.height*0.5f;

		//-----------------------------------
		//Anim Button - Move
		AnimButton();
		
		base.LateUpdate();
	}
	
	public override bool	DrawButtonSt()
	{
		GUI.matrix = Matrix4x4.TRS(_p, Quaternion.identity, _v);
		return base.DrawButtonSt();
	}

	public override void	DrawButtonEd()
	{
		base.DrawButtonEd();
		
		GUI.matrix = Matrix4x4.identity;
	}

	//--------------------------------
	public override void DrawButton()
	{
		if(_PosSize.width == 0)	return;

		DrawBtnBasePressAnim();
		//==========================
		_btnPS				= gu.ps_;
		//--------------------------
		//get mtrl
		if(_blendType != uiBlendType.Normal)	gu._setMtrlUI	= null;

		float _iconSize		= UIElement._UIscale * 0.75f;
		// Pressing shrinks the icon by up to 15%: _pressRatio 1 gives 0.85 of 0.75 times _UIscale.
		float _scale		= 1f-(_pressRatio*0.15f);
				_iconSize	*= _scale;

		//--------------------------
		//back face
		if(_isBackFace == true)
		{
			gu.DrawTextureC(this, _parent._backFace, _CurPS.width*0.5f, _CurPS.height*0.5f, _iconSize, _curColor, true, _UsingViewport);
		}
		//--------------------------
		//item
		else
		{
			//monotone
			if(_advMono > 0f)
			{
				gu._setMtrlUI					= gu._mtrlUI_Monotone;
				gu._mtrlUI_Monotone.color		= _curColor;
				gu._mtrlUI_Monotone.SetFloat("_Monotone", _advMono);
				gu._mtrlUI_Monotone.SetFloat("_Luminosity", 1f);
				gu.DrawGameItemC(itemDrawType.Reward, statType.none, this, _item, _CurPS.width*0.5f, _CurPS.height*0.5f, _iconSize, _curColor, true, _UsingViewport, false, true);
				// Clearing the material keeps later UI draws off the monotone one.
				gu._setMtrlUI					= null;
			}
			//normal
			else
			{	
				gu.DrawGameItemC(itemDrawType.Reward, statType.none, this, _item, _CurPS.width*0.5f, _CurPS.height*0.5f, _iconSize, _curColor, true, _UsingViewport, false, false);
			}
		}

		//--------------------------
		//FlashColor
		if(_flashColor.a > 0.003921569f)
		{
			// The flash overlay is drawn 10% larger than the icon.
			gu.DrawTextureC(this, _parent._flashEffect, _CurPS.width*0.5f, _CurPS.height*0.5f, _iconSize*1.1f, _flashColor, true, _UsingViewport);
		}

		//--------------------------
		if(_effEnable == true)
		{
			if(_ignPress == true)
			{
				if(_BtnStat == BtnStat.BtnStat_P1 ||
				   _BtnStat == BtnStat.BtnStat_P2 ||
				   _BtnStat == BtnStat.BtnStat_P3)
				{
					_curColor.a = 0f;
					_effMtrl.enabled = false;
				}
			}

			//original texture
			if(_effMtrl._advTime < 1f)
			{
				gu._tmpC = _CurColor*_curColor*_effMtrl._curColor;
				if(gu._tmpC.a >= 0.003921569f)
				{
					_material.SetVector(_effMtrl._colorName, gu._tmpC);
					gu.drawTexture(_material.mainTexture, _btnPS, _material);
				}
			}
		}

		_CurPS			= _saveCurPS;
	}
}
