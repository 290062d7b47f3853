using UnityEngine;

//게임 방 만들기 - 방 이름 재생목록
public class btn_gameCreate_nameList : BtnLobbyBaseAnim
{
	public btn_gameCreate_nameList(){}
	
	void Update()
	{
		//화면이동값이 없거나. 화면이 보이지 않을때.
		if(HorizontalFrame._fadeAdv2 < 0.1f || _frame.IsShow() == -1)
		{
			if(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 ||
			   _BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2)
			{
				_BtnStat = BtnStat.BtnStat_E;
			}
		}

		//서브가 눌러져 있다면.
		foreach(BtnLobbyBaseAnim sub in _pressedSub)
		{
			if(sub._isPressed)
			{
				_BtnStat = BtnStat.BtnStat_E;
				break;
			}
		}

		//비활성이 아니면.
		if(_BtnStat != BtnStat.BtnStat_D)
		{
			// Every R1 frame opens the name list window; only the release state opens it, not the
			// press.
			if(_frame.IsShow() != 0 && _Enable && _BtnStat == BtnStat.BtnStat_R1)
			{
				scene_lobby._this.CreateWin_GameNameList();
			}
			
			//비활성 로컬 스테이터스를 설정하지 않으면 누른 뒤 풀리지 않는다.
			SetDrawBtnStat(_isPressed ? BtnStat.BtnStat_P2 : BtnStat.BtnStat_E);
		}

		//화면이 보이지 않으면 무시.
		if(_frame.IsShow() == 0){return;}
		
		_animTRS.Update(Quaternion.identity,1.0f - _press / _pressDepth,gu._uiDeltaTime);
		
		//버튼 기본 애니메이션.
		AnimButton();
	}
}
