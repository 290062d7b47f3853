using UnityEngine;

/// <summary>
/// Button on one item of the plant map's side shop (an item of shopInven_slot): it places the
/// item's object in the middle of the map view (ScenePlant.AddObj_Click, which tells when the gold
/// or stars are short) and, once placed, slides the shop away.
/// </summary>
public class shopInven_slot_btn : BtnBasePressAnim
{
	private	shopInven_win			_root;
	private	shopInven_slot			_slot;

	private void Start()
	{
		Init_BtnBasePressAnim( false );
		// The shop window refreshes its slot buttons under the inventory's slot button type.
		_btnType			= btnType.gameInven_slot_btn;
		_root				= (shopInven_win)GetRoot();
		_slot				= (shopInven_slot)_Parent.GetParent();

		SetShowPosSize( true );
	}

	/// <summary>
	/// Sets the screen rect for this frame from the item it stands on; change also refreshes the
	/// position and colour.
	/// </summary>
	public void SetShowPosSize( bool change )
	{
		if( _Show )
		{
			if( change )
			{
				ButtonUpdate_PosColor();
			}
			SetCurPS( ref _CurPS, _PosSize );
			_isOutScreen		= _Parent._isOutScreen;
		}
	}

	private void LateUpdate()
	{
		SetShowPosSize( false );
		if( !IsShow() )
		{
			return;
		}
		if( _deferredDrawCount > 0 )
		{
			return;
		}

		// While another button holds the global lock, this one is drawn in state E.
		if( BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D )
		{
			_BtnStat			= BtnStat.BtnStat_E;
		}

		if( BtnBase._lockButton == null && _BtnStat == BtnStat.BtnStat_R1 )
		{
			protoObjSNG	proto	= _slot.GetProto( _Parent as ItemBtnBase );
			if( proto != null && ScenePlant._plant != null && ScenePlant._plant.AddObj_Click( proto._protoID ) )
			{
				_root.CloseWin();
			}
		}

		_chkParentOutScreen		= true;

		AnimButton();
	}
}
