/*
 * Cancel button of the coupon window that sets up its text and press animation, then multiplies
 * its rect by the global UI scale.
 */
using UnityEngine;

/// <summary>
/// @brief  버튼.
/// </summary>
public class coupon_btn_cancel : win_close_ani_text
{
    void Start()
	{
        _msgButton.Init(this);
        Init_BtnBasePressAnim(false);

		_PosSize.x *= UIElement._UIscale;
		_PosSize.y *= UIElement._UIscale;
		_PosSize.width *= UIElement._UIscale;
		_PosSize.height *= UIElement._UIscale;
    }
}
