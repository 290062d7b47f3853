using UnityEngine;
using System;
using System.Runtime;

//=============================================================================
// 배경 버튼 기본 클래스
//=============================================================================
public class BGBase : WinBase
{
	// 서버 응답 대기
	public bool				_waitResponse = false;	// 웨이팅 대기
	
	// BG버튼
	[NonSerialized]
	public bool				_type2;					// 누르는 모션이 필요 — 기본은 눌렀다 때면 클로즈
	[NonSerialized]
	public bool				_ignBGClose;			// BGClose를 무시한다.

	/// <summary>
	/// Set by SetPressClose; without it BGClose closes nothing.
	/// </summary>
	bool					_pressClose;			// 눌렸으면 닫기 true;

	//=========================================================================
	// 버튼을 눌러서 닫아라.
	//=========================================================================
	public void SetPressClose()
	{
		_pressClose = true;
	}

	//=========================================================================
	// 처음 로딩될때 초기화 해준다.
	//=========================================================================	
	void Start()
	{
		// Single touch mode is set here and again every frame in Update, so another window cannot
		// leave it switched off.
		Init_WinBase(true, true); // 화면사이즈와 베이스 사이즈가 같은 기본값
		
		// 버튼연사 : 한번 누른 후 -. 이 0.35초동안 다른 버튼이 눌리면 전부 무시.
		gu._singleTouchMode = true;
	}

	//=========================================================================
	// 윈도우 닫기
	//=========================================================================
	public void BGClose()
	{
		// Closes the window below first and then this background; both require SetPressClose to
		// have been called.
		if (_closeWin != null && _pressClose)
		{
			// 하위 기준으로 닫기
			_closeWin.CloseWin();
			Close(false);
		}
		
		// 서버응답 대기중일때 터치
		else if (_waitResponse)
		{
			// Only while waiting for a server response: a tap shows the waiting message instead of
			// closing.
			UIManagerGame._this.CreateWin_WaitingMessage(false);
		}
	}
	
	//=========================================================================
	// 갱신루틴
	//=========================================================================
	void Update()
	{
		// 버튼연사 : 한번 누른 후 -. 이 0.35초동안 다른 버튼이 눌리면 전부 무시.
		gu._singleTouchMode = true;
	}

	//=========================================================================
	// 뒤에서 갱신루틴
	//=========================================================================
	void LateUpdate()
	{
		// 디퍼드 드로잉중일때 터치 금지.
		if (_deferredDrawCount > 0) return;
		
		// bg 버튼 닫기 제거
		if (_ignBGClose) return;

		// P1 타입
		if (_type2)
		{
			// _type2 reacts on press (P1/P2); otherwise it reacts on release (R1/R2).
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
