/*
 * Option button that, when its state reaches R1, marks itself D and has its gamehelp_slot parent
 * set every other option to N. At start, _extID 1 or 2 picks the initial D state from
 * game_btn._hide.
 */
using UnityEngine;

public	class gamehelp_slot_item_01 : BtnBase
{
	public	int					_extID;

	//=======================================================================
	// MonoBehaviour
	//=======================================================================
	void	Start ()
	{
		Init_BtnBase(false);

		if (game_btn._hide == false && _extID == 1)
			SetDrawBtnStat(BtnStat.BtnStat_D);
		if (game_btn._hide == true && _extID == 2)
			SetDrawBtnStat(BtnStat.BtnStat_D);
	}
	void	LateUpdate()
	{
		if (_Enable && _BtnStat == BtnStat.BtnStat_R1)
		{
			SetDrawBtnStat(BtnStat.BtnStat_D);
			((gamehelp_slot)_Parent).BtnItem01_SetDrawBtnStatN(this);
		}
	}
}// class end.
