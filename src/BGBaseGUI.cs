using UnityEngine;
using System;
using System.Runtime;

//=============================================================================
// 구형 배경 버튼 기본 클래스
//=============================================================================
public class BGBaseGUI : WinBaseGUI
{
	// BG버튼
	[NonSerialized]
	public bool				_type2;					// 누르는 모션이 필요 — 기본은 눌렀다 때면 클로즈
	[NonSerialized]
	public bool				_ignBGClose;			// BGClose를 무시한다.
	
	[NonSerialized]
	public bool				_exType;				// 익스텐션 버튼
	float					_exAdv;					// 익스텐션 버튼

	//=========================================================================
	// 처음 로딩될때 초기화 해준다.
	//=========================================================================	
	void Start()
	{
		// A _type2 background becomes transparent at once instead of after its fade.
		Init_WinBaseGUI(true, true); // 화면사이즈와 베이스 사이즈가 같은 기본값
		
		// 2형식 바로 적용
		if (_type2) _Transp = true;
	}
	
	//=========================================================================
	// 윈도우 닫기
	//=========================================================================
	public void BGClose()
	{
		// Closes only when the window below is already transparent.
		if (_closeWin && _closeWin._Transp)
		{
			// 하위 기준으로 닫기
			_closeWin.CloseWin();
			CloseWin();
		}
	}

	//=========================================================================
	// 뒤에서 갱신루틴
	//=========================================================================
	void LateUpdate()
	{
		// 디퍼드 드로잉중일때 터치 금지.
		if (_deferredDrawCount > 0) return;
		
		// 익스텐션 버튼일때만
		if (_exType && (_exAdv += gu._uiDeltaTime) > 0.3f)
		{
			// 반투명해진다.
			_Color.a -= gu._uiDeltaTime * 5f;
			if (_Color.a < 0f)
			{
				_Color.a = 0f;
				
				// 완전히 죽임
				CloseWinImm();
				// The object is gone, so no close check runs after this.
				return;
			}
		}
		
		// bg 버튼 닫기 제거
		if (_ignBGClose) return;
		
		// P1 타입
		if (_type2)
		{
			if (_BtnStat == BtnStat.BtnStat_P1 ||
				_BtnStat == BtnStat.BtnStat_P2)
			{
				BGClose();
			}
		}
		
		// R1 타입
		else
		{
			if (_BtnStat == BtnStat.BtnStat_R1 ||
				_BtnStat == BtnStat.BtnStat_R2)
			{
				BGClose();
			}
		}
	}
}
