using UnityEngine;

public class btn_gameType : btn_nextFrameTextEffect
{
	public btn_gameType(){}

	protected new void Awake()
	{
		//버튼 기본 초기화.
		InitFlash();
		
		/*
		 * 1280 * 720 해상도에 따른 보정.
		 * 하지만 9:16의 720 * 1280 최초 해상도 01에서는 보정이 필요하지 않다.
		 * 
		 * 720 1280	 
		 * 720 1081
		 * 720 1024
		 * 
		 * 따라서 1280 배열에 따른 오류를 방지 하기 위해 비율에 따른 차이가 1리턴 레이아웃에 영향을 주기 시작한 2리턴이 아닌 3리턴.
		 * 레이아웃 01에 해당하는 비율인 9:16에서 보정을 한다.
		 */

		//1280 * 720 01 해상도(2)가 아닌 리턴 가능 레이아웃(3)의 화면비극에서.
		float ratio = UIElement._screenRatio - 0.5625f;

		//보정 값이 0이 아니면.
		if(ratio != 0.0f)
		{
			//레이아웃의 비율 - 리턴이 가능한 레이아웃 01(9:16)을 0.5625를 해서 실제 레이아웃 역시 9:16이니 당연히 값은 0인 상태가 보정이 필요하지 않다.
			//그렇기 때문에 그 값이 0이 아니라는 것은 현재 레이아웃의 비율이 01의 비율 9:16과 맞지 않다는 뜻이다.
			//즉 720 1280 은 01이다. 이는 보정이 필요하지 않다.
			//하지만 720 1081 다른 레이아웃인 02 번 레이아웃이라는 뜻이니 보정이 필요하다.

			//720 1024 03 버튼
			//720 1081 02 버튼
			//720 1280 01 버튼 여기는 보정 x
			_PosSize.y -= Mathf.Round(ratio * 120.0f);
		}

		//기본 보정이 일어나기 전에 렌더러 활성화.
		if(_eff != null)
		{
			_eff.gameObject.SetActive(_effActive);
			_effOrgScale = _eff.transform.localScale;
		}
	}
}
