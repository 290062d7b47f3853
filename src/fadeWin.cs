using UnityEngine;
using System;

//=============================================================================
// 페이드 전용
//=============================================================================
public class fadeWin : WinBaseGUI
{
	//=========================================================================
	// 페이드 아웃 이벤트 함수
	//=========================================================================
	public delegate void FadeOutFunc();

	//=========================================================================
	// 페이드 아웃이 끝나고 ~ 호출한 윈도우를 종료하는 기능
	// 1 : _called를 종료한다. - 자동 종료
	// 2 : 이후 자신을 닫는다 - 자동 종료
	//=========================================================================
	[NonSerialized]
	public int				_setClose = 0;				// 1 : 다 페이드 된후 닫기, 2 : 닫기 끝
	/// <summary>
	/// Closed once the fade completes (_setClose goes to 1); cleared so it is closed only once.
	/// </summary>
	[NonSerialized]
	public WinBase			_called;					// 닫을 윈도우를 따로 명시
	public FadeOutFunc		_FadeOutFunc;				// 페이드 아웃 이벤트루틴
	
	//=========================================================================
	// 파괴할 것인가? FadeIn은 닫혔을때 부활, 파괴 시키면 끝이다.
	//=========================================================================
	[NonSerialized]
	public bool				_setDestroy = true;			// FadeOut에서 이름을 사용하여 FadeIn을 실시하려면 반드시 꺼야한다. 
	
	//=========================================================================
	// 설정된 색상으로 페이드인
	//=========================================================================
	public void FadeIn(Color color, float speed, UILayer Layer)
	{
		// UI그룹
		_Color			= color;
		// FadeIn runs the base fade-out with _Transp set, so the window does not block input.
		_fadeSpeed		= speed;
		_Enable			= false;
		_Transp			= true;
		
		// 킵레이어가 아니면 변경
		if (Layer != UILayer.keepLayer) _Layer = Layer;
			
		// 페이드 인
		SetFadeOut(_fadeSpeed, true);
	}

	//=========================================================================
	// 설정된 색상으로 페이드아웃
	//=========================================================================
	public void FadeOut(Color color, float speed, UILayer Layer, WinBase called)
	{
		// 설정 색상으로 팝업이 뜨면서 뒤에 인터페이스 페이드는 차단한다.
		_Color			= color;
		// FadeOut runs the base fade-in and sets _Enable, so the screen blocks the interface
		// behind it while it covers.
		_fadeSpeed		= speed;
		_Enable			= true;
		_Transp			= false;
		_called			= called;
		
		// 킵레이어가 아니면 변경
		if (Layer != UILayer.keepLayer) _Layer = Layer;
		
		// 페이드 아웃
		SetFadeIn(_fadeSpeed);
	}

	//=========================================================================
	// 설정된 색상으로 페이드아웃 - 함수버전
	//=========================================================================
	public void FadeOut(Color color, float speed, UILayer Layer, FadeOutFunc FadeOutFunc)
	{
		// 설정 색상으로 팝업이 뜨면서 뒤에 인터페이스 페이드는 차단한다.
		_Color			= color;
		_fadeSpeed		= speed;
		_Enable			= true;
		_Transp			= false;	
		_FadeOutFunc	= FadeOutFunc;
		
		// 킵레이어가 아니면 변경
		if (Layer != UILayer.keepLayer) _Layer = Layer;
		
		// 페이드 아웃
		SetFadeIn(_fadeSpeed);
	}

	//=========================================================================
	// 설정된 색상으로 페이드아웃 - 함수버전
	//=========================================================================
	public void FadeOut(Color color, float speed, UILayer Layer, WinBase called, FadeOutFunc FadeOutFunc)
	{
		// 설정 색상으로 팝업이 뜨면서 뒤에 인터페이스 페이드는 차단한다.
		_Color			= color;
		_fadeSpeed		= speed;
		_Enable			= true;
		_Transp			= false;
		_called			= called;
		_FadeOutFunc	= FadeOutFunc;
		
		// 킵레이어가 아니면 변경
		if (Layer != UILayer.keepLayer) _Layer = Layer;
		
		// 페이드 아웃
		SetFadeIn(_fadeSpeed);
	}

	//=========================================================================
	// Update
	//=========================================================================
	void Update()
	{
		// 디퍼드 드로잉중일때 터치 금지.
		if (_deferredDrawCount > 0) return;
		
		// 페이드인일때는 파괴 기능이 켜져있으면 닫기
		if (_setClose == 2 && _setDestroy) CloseWin();
		
		// 페이드 아웃
		if (_setClose == 1)
		{
			// 닫을 윈도우가 있으면
			if (_called)
			{
				// State 1: the fade has finished. The called window is closed and the callback
				// runs, each exactly once, because both are cleared afterwards.
				_called.CloseWin();
				_called = null;
			}
			
			// 페이드 아웃 함수가 있으면
			if (_FadeOutFunc != null)
			{
				_FadeOutFunc();
				_FadeOutFunc = null;
			}
			
			// State 2 closes this window on a later Update only when _setDestroy is set. Otherwise
			// it stays in state 2, which lets a later FadeIn reuse it by name.
			_setClose = 2;
		}
		
		// 페이드가 끝나면 지시가 되어있으면 실시
		if (_setClose == 0 && _FadeCross == FadeType.None)
		{
			// Checked after the state 1 block, so the callbacks run one frame after the fade ends,
			// not in the same frame.
			_setClose = 1;
		}
	}
	
	//=========================================================================
	// 소멸
	//=========================================================================
	public override void CloseWinImm()
	{
		// 씬이 변경될때 사라지게 해준다.
		SceneBase.RemoveListDontDestroy(gameObject);
		// Removed from the don't-destroy list first, so a scene change does not keep a dead object
		// listed.
		base.CloseWinImm();
	}
}
