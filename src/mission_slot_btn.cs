/*
 * The claim button on a mission_slot_item row, enabled only when the mission's _isComplete is -1
 * and placed relative to the row's right edge and vertical centre. A release locks input to the
 * row, resets sibling claim buttons, sends SendMissionComplete and calls LockWin. For _protoID
 * 2042 it instead opens the @sys_review message popup with SceneGame.OpenURL as its action, and
 * sends the completion when the app resumes from pause. Claimable buttons pulse; otherwise the
 * reward is drawn in monotone with a complete or reward label.
 */
using UnityEngine;

public class mission_slot_btn : BtnBasePressAnim
{
	private bool				_pressed;
	private	bool				_review;
	private mission_slot_item	_parent;
	private	float				_advTime = -1.0f;

	// Use this for initialization
	void Start ()
	{
		Init_BtnBasePressAnim();
	
		_btnType = btnType.mission_slot_btn;
		
		_parent = (mission_slot_item)_Parent;
		if(_parent._item._isComplete != -1)
		{
			// Rows that are not claimable shrink the button to 70 percent.
			_PosSize.width *= 0.7f;
			_PosSize.height *= 0.7f;
		}
		
		// x is an offset from the row's right edge and y from its vertical centre, truncated to
		// whole pixels. For example, a row 600 wide with x 120 gives 480.
		_PosSize.x = (float)(int)(_Parent._PosSize.width - _PosSize.x);
		_PosSize.y = (float)(int)(_Parent._PosSize.height * 0.5f + _PosSize.y);
	}
	
	public void SetShowPosSize(bool change)
	{
		if(_Show)
		{
			if(change)
			{
				ButtonUpdate_PosColor();
			}
			// The position is computed relative to the row, then the row's _px/_py offset is added
			// and its off-screen flag copied.
			SetCurPS(ref _CurPS, _PosSize);
			_CurPS.x += _parent._px;
			_CurPS.y += _parent._py;
			_isOutScreen = _parent._isOutScreen;
		}
	}
	
	public void OnApplicationPause(bool paused)
	{
		if(!paused)
		{
			if(_review)
			{
				// The review mission's completion is sent only on resume, after the lock and
				// waiting flags are cleared.
				_review = false;
				_lockButton = null;
				_stillWaiting = false;
				netPeer._this.SendMissionComplete(_parent._item._missionID);
				LockWin();
			}
		}
	}
	
	void LateUpdate()
	{
		SetShowPosSize(false);
		if(!IsShow()){return;}
		
		_Enable = _parent._item._isComplete == -1 ? true : false;
			
		// While the parent row holds _lockButton, this row cannot claim a second time.
		if(_lockButton != _parent && _BtnStat == BtnStat.BtnStat_R1)
		{
			if(_parent._item._protoID == 2042)
			{
				_pressed = true;
				_lockButton = _parent;
				_parent.SetCoStat(BtnStat.BtnStat_P2);
				_parent.LateUpdate();
				// Sibling claim buttons are reset to normal and repositioned at once, so none
				// stays drawn as pressed.
				foreach(BtnBase child in _parent._parent._child)
				{
					if(child._btnType == btnType.mission_slot_btn)
					{
						child._BtnStat = BtnStat.BtnStat_O;
						((mission_slot_btn)child).SetShowPosSize(true);
					}
				}
				_review = true;
				_stillWaiting = true;
				SceneGame._setOpenURL = netPeer._this._rPage;
				UIManagerGame._this.CreateWin_MessagePopup(true, "@sys_review", true, false
										, SceneGame.OpenURL, null
										, false, false, true, true);
			}
			else
			{
				_pressed = true;
				_lockButton = _parent;
				_parent.SetCoStat(BtnStat.BtnStat_P2);
				_parent.LateUpdate();
				foreach(BtnBase child in _parent._parent._child)
				{
					if(child._btnType == btnType.mission_slot_btn)
					{
						child._BtnStat = BtnStat.BtnStat_O;
						((mission_slot_btn)child).SetShowPosSize(true);
					}
				}
				netPeer._this.SendMissionComplete(_parent._item._missionID);
				LockWin();
			}
		}

		_chkParentOutScreen = true;
			
		if(_parent._item._isComplete == 1)
		{
			SetDrawBtnStat(BtnStat.BtnStat_E);
		}
		else
		if(_parent._item._isComplete == 2)
		{
			SetDrawBtnStat(BtnStat.BtnStat_D);
		}
		else
		if(!_Enable)
		{
			SetDrawBtnStat(BtnStat.BtnStat_D);
		}
		else
		{
			// The button draws as pressed while its row holds the lock or once this button has
			// been used.
			SetDrawBtnStat((BtnStat)(_lockButton == _parent || _pressed ? BtnStat.BtnStat_P3 : BtnStat.BtnStat_O));
		}

		AnimButton();
	}
	
	public override void DrawButton()
	{
		if(!_Enable)
		{
			// Disabled buttons tint _CurColor and idle enabled buttons tint _curColor, each by the
			// row colour brightened by 1.2.
			_CurColor *= _parent._curColor * 1.2f;
		}
		else
		if(_BtnStat != BtnStat.BtnStat_P1 && _BtnStat != BtnStat.BtnStat_P2 && _BtnStat != BtnStat.BtnStat_P3)
		{
			_curColor *= _parent._curColor * 1.2f;
		}

		if(_parent._item._isComplete == -1)
		{
			gu._tmpC = _curColor;
				
			// -1 means the pulse phase has not been seeded yet. A random start below 10 keeps
			// buttons out of step, and brightness then swings between 0.5 and 1.5 at two radians
			// per UI second; the colour is restored from gu._tmpC after drawing.
			if(_advTime == -1.0f)
			{
				_advTime = Random.value * 10f;
			}
			_advTime += (gu._uiDeltaTime * 2f);
			float rate = 1f + Mathf.Sin(_advTime) * 0.5f;
			_curColor.r *= rate;
			_curColor.g *= rate;
			_curColor.b *= rate;
		}
		
		base.DrawButton();
		if(_parent._item._isComplete == -1)
		{
			_curColor = gu._tmpC;
		}
		
		if(_blendType != uiBlendType.Add)
		{
			gu._setMtrlUI = null;
		}
		
		if(_parent._rItem != null)
		{
			float iconScale;
			
			// rs is the label scale, tablet-scaled for states 0 and 2. A claimable icon and its
			// scale shrink by up to 15 percent as the press deepens.
			float rs = _parent._item._isComplete == 0 || _parent._item._isComplete == 2 ? _tabletUIScale : 1.0f;
			
			if(_parent._item._isComplete == -1)
			{
				iconScale = _parent._root._iconScale2 * _CurUIScale;
				float rate = 1f - (_pressRatio * 0.15f);
				rs *= rate;
				iconScale *= rate;
				iconScale *= _tabletUIScale;
			}
			else
			{
				iconScale = _parent._root._iconScale * _CurUIScale;
				iconScale *= 0.75f;
			}

			if(_parent._item._isComplete != -1)
			{
				gu._setMtrlUI = gu._mtrlUI_Monotone;
				// State 2 is drawn at 0.4 monotone with no label, and every other state at 1.
				// State 1 shows the complete label; the rest show the reward label.
				gu._setMtrlUI.SetFloat("_Monotone", _parent._item._isComplete == 2 ? 0.4f : 1f);
				gu._setMtrlUI.SetFloat("_Luminosity", 1f);

				gu.DrawGameItemC(itemDrawType.MissionReward, statType.none, this, _parent._rItem, _CurPS.width * 0.5f, _CurPS.height * 0.5f, iconScale, gu._colorWhite, true, _UsingViewport, true, true);
			
				gu._setMtrlUI = null;
			
				if(_parent._item._isComplete != 2)
				{
					Texture texture = _parent._item._isComplete == 1 ? _parent._root._msgComplete._rt : _parent._root._msgReward._rt;
					gu.DrawTextureC(this, texture, _CurPS.width * 0.5f, _CurPS.height * 0.5f, rs, _curColor, true, _UsingViewport, false);
				}
			}
			else
			{
				gu.DrawGameItemC(itemDrawType.Reward, statType.none, this, _parent._rItem, _CurPS.width * 0.5f, _CurPS.height * 0.5f, iconScale, _curColor, true, _UsingViewport, false, false);
			}
		}
	}
}
