using UnityEngine;

//캐릭터 생성 화면 캐릭터 회전
public class btn_createCharRot : btn_nextFrame
{
	//회전강도
	private const float _rotStrength = 1.5f;

	//캐릭터 생성 씬
	private sceneCreateChar _sceneCreate;
	//회전 각도
	private Vector3 _charAngle = Vector3.zero;
	//회전 값
	private float _rotScale;
	//최종회전 설정
	private float _setRotY;
	//현재 회전
	private float _curRotY;

	//캐릭터 회전 관성
	private MoveInertia _charRotMI = new MoveInertia(MI_Axis.Y,5.0f,45.0f);

	public btn_createCharRot(){}

	//셋.
	public void Set(sceneCreateChar sceneCreate)
	{
		_sceneCreate = sceneCreate;

		_charAngle = _sceneCreate._charBase.transform.eulerAngles;

		// Maps horizontal screen pixels to degrees, so a drag across the full basis width turns
		// the model 360 degrees before the ratio factor.
		_rotScale = (360.0f / UIElement._screenBasisW) * (1.0f / UIElement._screenRatioW) * 1.0f;

		_setRotY = _curRotY = 0.0f;

		_charRotMI.InertiaStop();
	}

	/// <summary>
	/// The touch area starts 15% down the screen and runs to the bottom, so at a height of 720 it
	/// begins at y 108.
	/// </summary>
	protected new void Start()
	{
		//캐릭터 창 상단으로 부터 15%에서 화면 끝까지만 컨트롤 한다. 밑에 방향 버튼에 겹침으로 인해 그렇게 선조치.
		_PosSize.x = 0.0f;
		_PosSize.y = UIElement._screenH * 0.15f;
		_PosSize.width = UIElement._screenW;
		_PosSize.height = UIElement._screenH - _PosSize.y;
		
		base.Start();
	}
	
	protected new void Update()
	{
		//안보이거나 캐릭 생성 창이 없다면 무시.
		if(!IsShow() || _sceneCreate == null || _sceneCreate._charBase == null)
		{
			return;
		}
		
		if(_sceneCreate._charBase)
		{
			//캐릭터 회전 관성
			_charRotMI.Update(this,_BtnStat == BtnStat.BtnStat_P1 ? true : false,gu._uiTime,gu._uiDeltaTime);

			//한번 눌럿을 경우.
			if(_PressSt)
			{
				//현재 각도를 저장한다.
				_charAngle = _sceneCreate._charBase.transform.eulerAngles;
				//버퍼에 남은 돌아간 값을 없앤다.
				_curRotY = 0.0f;
			}
			
			//뒤잡고 있을경우에만 조종을 할 수 있다.
			if(_IsPress)
			{
				// Drag distance from the touch start times 1.5 gives the target turn; it is held
				// after release and eased toward.
				_setRotY = (_TouchPos.x - _TouchStPos.x) * _rotStrength;
			}

			//현재 회전 * 회전 시간
			_curRotY = Mathf.Lerp(_curRotY,_setRotY,gu._deltaTime * 5.0f);

			//캐릭터 돌린다.
			_sceneCreate._charBase.transform.rotation = Quaternion.Euler(0.0f,_charAngle.y - (_curRotY * _rotScale),0.0f);
		}
	}
}
