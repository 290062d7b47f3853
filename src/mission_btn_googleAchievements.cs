/*
 * A button that opens the Google Play achievements screen. It is hidden and disabled while
 * SaveData.GetGoogleLoginGameCenterType is false, and its label comes from _msgButton.
 */
using UnityEngine;

public class mission_btn_googleAchievements : BtnBasePressAnim
{
	private bool				_isPressed;
	public TextEffectEleBtn		_msgButton;
	
	public override bool Close(bool sort){_msgButton.Destroy(); return base.Close(sort);}
	
	// Use this for initialization
	void Start ()
	{
		_scale = _tabletUIScale;
		_msgButton.Init(this);
	
		Init_BtnBasePressAnim();
		
		if(!SaveData.GetGoogleLoginGameCenterType())
		{
			_Show = _Enable = false;
		}
	}
	
	void OnApplicationPause(bool paused)
	{
		if(!paused)
		{
			// Resuming from pause clears the pressed latch, so the achievements screen can be
			// opened again.
			_isPressed = false;
			PressRelease();
		}
	}
	
	void LateUpdate ()
	{
		if(_msgButton.Make(this))
		{
			Init_BtnBasePressAnim();
		}
		if(_deferredDrawCount > 0)
		{
			return;
		}
		if(!SaveData.GetGoogleLoginGameCenterType())
		{
			// Forcing the disabled state every frame keeps the release check below from firing
			// while the login check is false.
			_BtnStat = BtnStat.BtnStat_D;
		}
		if(!_isPressed && _BtnStat == BtnStat.BtnStat_R1)
		{
			_isPressed = true;
			googlePlay.ShowAchievementsUI();
		}
		
		SetDrawBtnStat((BtnStat)(_isPressed ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_O));
		
		AnimButton();
		
		_msgButton.SetButtonDisableColor(this, ref _curColor);
	}
}
