/*
 * OK button of the coupon window. On release with non-empty text and type GAMEPROTO, it turns the
 * code into an int, takes the button lock and sends a coupon event; a zero result closes the
 * window and shows an error popup.
 */
using UnityEngine;

/// <summary>
/// @brief  버튼.
/// </summary>
public class coupon_btn_ok : BtnBasePressAnim
{
	bool					_isPressed = false;
    coupon_win _parent;

    public TextEffectEleBtn _msgButton;

    public override bool Close(bool sort)
    {
        _msgButton.Destroy();
        return base.Close(sort);
    }

	void Start()
	{
        _msgButton.Init(this);
        Init_BtnBasePressAnim(false);

		_PosSize.x *= UIElement._UIscale;
		_PosSize.y *= UIElement._UIscale;
		_PosSize.width *= UIElement._UIscale;
		_PosSize.height *= UIElement._UIscale;
        _parent = (coupon_win)_Parent;
    }

	void LateUpdate()
    {
        // Text texture is remade before the deferred-draw check, so it refreshes even on deferred
        // frames.
        if (_msgButton.Make(this, false))
        {
            Init_BtnBasePressAnim(false);
        }

        if (_deferredDrawCount > 0)
			return;

		if (!_isPressed)
		{
			if (_BtnStat == BtnStat.BtnStat_R1)
			{
                if (_parent._coupon._text.Length > 0)
                {
                    if (_parent._type == (int)COUPON_TYPE.GAMEPROTO)
                    {
                        // Numeric text is parsed as an int; other text, or a parsed 0, uses the
                        // hash of the uppercased text.
                        int _couponHashCode = gu.IsNumeric(_parent._coupon._text) ? System.Convert.ToInt32(_parent._coupon._text) : 0;
                        if (_couponHashCode == 0)
                            _couponHashCode = _parent._coupon._text.ToUpper().GetHashCode();

                        if (_couponHashCode != 0)
                        {
                            // Nothing in this class clears _isPressed, so each instance sends at
                            // most once.
                            _isPressed = true;
                            BtnBase._lockButton = this;
                            netPeer._this.SendCouponEvent((byte)_parent._type, _couponHashCode);
                        }
                        else
                        {
                            _parent.CloseWin();
                            UIManagerGame._this.CreateWin_MessagePopup(false, "@coupon_msg_1", true, false, null, null, true, false, true);
                        }
                    }
                }
			}
		}

        #region 화면출력.
        // Drawn as pressed after sending, released otherwise.
        SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P1 : BtnStat.BtnStat_R1);
		AnimButton();
        #endregion
        _msgButton.SetButtonDisableColor(this, ref _curColor);

    }
}
