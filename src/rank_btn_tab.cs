/*
 * Tab button of the ranking window; _idx picks the tab. Tab 0 switches content at once, while tabs
 * 1 and 2 lock the window and either request a rank list from the server or reuse the cached list.
 * LateUpdate polls the request flags each frame and calls RecvRankList, which reloads the list,
 * switches the tab and unlocks the window. The shared rank_win._showNewIcon slot per tab drives
 * the new icon: float.MaxValue means pending, 0 means hidden, and other values are the time it
 * expires.
 */
using UnityEngine;

public class rank_btn_tab : BtnBasePressAnim
{
	public bool				_rightAlign = false;
	public bool				_bottomAlign = false;
	public int				_idx;
	public float			_newIconX;
	public float			_newIconY;
	public float				_newIconAX;
	public float				_newIconAY;

	public TextEffectEleBtn _msgButton1;
	public TextEffectEleBtn _msgButton2;

	protected rank_win			_parent;

	/// <summary>
	/// The earliest UI time at which another server request may be sent.
	/// </summary>
	float					_reqTime;

	//.self
	public override bool Close(bool sort)
	{
		_msgButton1.Destroy();
		_msgButton2.Destroy();
		return base.Close(sort);
	}

	// .self
	public void Init()
	{
		_msgButton1.Init(this);
		_msgButton2.Init(this);
		
		_Parent = null;
		if(transform.parent){
			_Parent = transform.parent.gameObject.GetComponent<UIElement>();
		}
		_parent = (rank_win)_Parent;

		// Aligned positions are measured from the right or bottom edge and turned into left or top
		// coordinates before the press animation is set up.
		if(_rightAlign) _PosSize.x = _screenW - _PosSize.x;
		if(_bottomAlign) _PosSize.y = _screenH - _PosSize.y;

		Init_BtnBasePressAnim(false);

		if(SetCurUIScale())
		{
			_newIconX = GetUIScale(_newIconX);
			_newIconY = GetUIScale(_newIconY);
			_newIconAX = GetUIScale(_newIconAX);
			_newIconAY = GetUIScale(_newIconAY);
		}
		SetDrawFunc(new DrawFunc(DrawItem));
	}
	
	//.self
	void Start()
	{
		Init();
	}
	

	//.self
	public void LateUpdate()
	{
		bool changed = false;
		if(_msgButton1.Make(this, false)){
			changed = true;
		}
		if(_msgButton2.Make(this, false)){
			changed = true;
		}
		// When either text texture is rebuilt, the press animation is set up again so it matches
		// the new textures.
		if(changed) Init_BtnBasePressAnim(false);

		if(_deferredDrawCount > 0) return;

		if(_BtnStat == BtnStat.BtnStat_P1){
			Pressed(true);
		}
		// Pressing a tab whose icon is pending starts a 3 second countdown.
		if(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2){
			if(rank_win._showNewIcon[_idx] == float.MaxValue){
				rank_win._showNewIcon[_idx] = gu._uiTime + 3f;
			}
		}

		ShowBtnTexture(_press != 0f);

		if(_idx == 1){
			// A flag of 2 means the list is ready; resetting it to 0 makes RecvRankList run once
			// per arrival.
			if(netPeer._this._reqRank1List == 2){
				netPeer._this._reqRank1List = 0;
				RecvRankList();
			}
		}
		if(_idx == 2){
			if(netPeer._this._reqRank2List == 2){
				netPeer._this._reqRank2List = 0;
				RecvRankList();
			}
		}
		AnimButton();
	}
	
	public void Pressed(bool anim)
	{
		SetCoStat(BtnStat.BtnStat_P2);
		if(_idx == 0){
			// 자신의 랭킹이기때문에 당장 눌러줘야 한다.
			if(_parent){
				_parent.Press_Tab(this);
			}
			// '뉴' 아이콘
			if(rank_win._showNewIcon[_idx] != float.MaxValue
					&& rank_win._showNewIcon[_idx] - gu._uiTime > 1f){
				rank_win._showNewIcon[_idx] = gu._uiTime + 0.5f;
			}
		}
		if(!anim){
			_press = _pressDepth;
			_pressRatio = 1f;
		}


		if(_idx == 1 || _idx == 2){
			// Sends at most one request every 30 seconds per tab.
			if(_reqTime < gu._uiTime){
				_reqTime = gu._uiTime + 30f;
				netPeer._this.SendReqRankList(_idx);
			}
			else{
				// Within 30 seconds the cached list is reused: each entry gets the tab's type and
				// its position as its rank, and the flag is set to 2 so the next LateUpdate treats
				// it as arrived.
				if(_idx == 1){
					netPeer._this._reqRank1List = 2;
					for(int i = 0, size = netPeer._this._listRank1Data.Count; i < size; i++){
						netPeer._this._listRank1Data[i]._type = 1;
						netPeer._this._listRank1Data[i]._curRank = i + 1;
					}
				}
				if(_idx == 2){
					netPeer._this._reqRank2List = 2;
					for(int i = 0, size = netPeer._this._listRank2Data.Count; i < size; i++){
						netPeer._this._listRank2Data[i]._type = 2;
						netPeer._this._listRank2Data[i]._curRank = i + 1;
					}
				}
			}
			
			LockWin();
		}
	}

	public void RecvRankList()
	{
		if(_idx == 1){
			_parent._rank1.ReloadAll();
		}
		if(_idx == 2){
			_parent._rank2.ReloadAll();
		}
		if(_parent){
			_parent.Press_Tab(this);
		}
		// If more than 0.5 seconds of icon time remain, it is cut to 0.5 seconds.
		if(rank_win._showNewIcon[_idx] != float.MaxValue
				&& rank_win._showNewIcon[_idx] - gu._uiTime > 0.5f){
			rank_win._showNewIcon[_idx] = gu._uiTime + 0.5f;
		}
		
		UnLockWin();
	}

	//.self
	void DrawItem(bool Draw)
	{
		if(!Draw) return;
		// 애니메이션은 뉴아이콘 항목을 체크해야 한다.
		if(rank_win._showNewIcon[_idx] != 0){
			// 서버를 끊고난 후에 재접속할 수 있으니 새로생긴 것 만큼은 보여주자.
			if(rank_win._showNewIcon[_idx] == float.MaxValue){
				// A pending icon becomes a 43200 second (12 hour) countdown the first time it is
				// drawn.
				rank_win._showNewIcon[_idx] = gu._uiTime + 43200f;
			}
			
			float t = rank_win._showNewIcon[_idx] - gu._uiTime;
			if(t > 0){
				UIManagerGame._this.DrawNewIcon(false,
						_CurPS.x + _newIconX + _newIconAX * _pressRatio,
						_CurPS.y + _newIconY + _newIconAY * _pressRatio,
						t, _CurColor * _curColor, _UsingViewport);
			}
			else rank_win._showNewIcon[_idx] = 0f;
		}
	}
}
