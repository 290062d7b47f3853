using UnityEngine;

//인게임 방 - 맵
public class btn_inGameRoom_map : btn_nextFrameTextFlash
{
	private int _master = 0;

	public btn_inGameRoom_map(){}

	new void Awake()
	{
		//버튼 기본 초기화.
		InitFlash();

		//너무 느려서 속도를 8로 올렸다.
		_showSpeed = 8.0f;
	}

	new void LateUpdate()
	{
		// Nothing runs until both the local player and the room master are known.
		if(netPeer._localPlayer == null || netPeer._roomMasterID == 0)
		{
			return;
		}
		
		//아직 검사 전이면.
		if(_master == 0)
		{
			//내가 방장이면.
			if(netPeer._localPlayer._id == netPeer._roomMasterID)
			{
				//방장이 있는지 검사했고 방장이 있다.
				_master = 1;
			}
			//다른 사람이 방장이면서 화면이 보이고 있을 때.
			else if(_frame.IsShow() > 0)
			{
				//방장이 있는지 검사했고 방장이 없다.
				_master = -1;
				_showDir = 0;
				_showAdv = 0.0f;
				_setHide = true;
				if(_effMtrl.enabled)
				{
					_effMtrl.enabled = false;
				}
			}
			//다른 사람ㅇ 방장일때.
			else
			{
				//아직 검사 전이다.
				_master = 0;
			}
		}
		
		//LateUpdate() if문.
		{
			//화면이 보이고 있을 때.
			if(_showDir != 2 && _frame.IsShow() > 0)
			{
				//방장이라면.
				if(_master == 1)
				{
					_showDir = 1;
					_showAdv = 1.0f;
					_setHide = false;
				}
				//방장이 아닌 다른 사람이라면. 위에서 _frame.IsShow()가 0이상일 때로 설정했기 때문에 이렇게 조건을 달아본다.
				if(_master != 1 && netPeer._this != null && netPeer._this.IsMasterClientPlayer())
				{
					_showDir = 1;
					_setHide = false;

					//텍스쳐 손실 방지.
					if(_material.mainTexture == null || uim._resetDependentDevice)
					{
						_material.mainTexture = _Texture1;
					}
					if(!_effMtrl.enabled)
					{
						_effMtrl.Rewind(_stTime);
					}
				}
				//마스터 클라이언트가 아니면 이펙트를 끈다.
				else if(_effMtrl.enabled)
				{
					_showDir = -1;
					_effMtrl.enabled = false;
				}
			}
			//화면이 사라지거나. 숨어 있을때. 즉 비방을 했을 경우.
			else if(_frame.IsShow() == 0)
			{
				_master = 0;
				_showDir = 0;
				_showAdv = 0.0f;
				_setHide = true;
				if(_effMtrl.enabled)
				{
					_effMtrl.enabled = false;
					_material.mainTexture = null;
				}
			}
		}
	}
}
