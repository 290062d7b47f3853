using UnityEngine;
using System;
using System.Runtime;
using SmoothMoves;

//=============================================================================
// 목표표시 O
//=============================================================================
public class wayNavi : MonoBehaviour
{
	/// <summary>
	/// Bone name used both to fetch the pin transform and to hide it when no character is selected.
	/// </summary>
	const string _pinString = "pin";

	public bool _talkIcon;
	
	BoneAnimation		_bg = null;
	Transform			_pin = null;

	[NonSerialized]
	public charBase		_obj = null;

	int					_enable = 0;
	[NonSerialized]
	public int			_showSmooth = 0;
	float				_alpha;
	Vector3				_orgScale;
	Shader				_orgShader;
	float				_mono;
	
	public float		_iconPos = 100f;	// 원하는 표시 y포지션

	[NonSerialized]
	public bool			_show = true;

	/// <summary>
	/// Must run before the first LateUpdate, which reads _obj, _bg, _orgScale and _orgShader. The
	/// marker is reparented, scaled and starts hidden.
	/// </summary>
	public void Init(charBase obj)
	{
		// 오브젝트 백업
		_obj = obj;
	
		// 스무스무브를 가져옵니다.
		_bg = GetComponent<BoneAnimation >();
		
		// 뼈대를 가져옵니다.
		_pin = _bg.GetBoneTransform(_pinString);

		// 단계적 컨트롤을 위한 초기화
		renderer.enabled = false;

		// 더미 게임 오브젝트로 가서
		transform.parent = SceneBase._base._dummyObj.transform;
		
		// 크기를 타블렛/폰 맞게 조절합니다.
		transform.localScale *= UIElement._UIscale;

		// 스케일을 백업합니다.
		_orgScale = transform.localScale;
		
		// 텍스처 있는 머테리얼만 백업
		if (_talkIcon) _orgShader = renderer.materials[0].shader;

		// 숨긴다.
		SetShow(false, true);
	}

	/// <summary>
	/// imm forces the change even when _show already matches; otherwise a repeated show or hide is
	/// ignored. _enable is set to 1 or -1 and LateUpdate doubles it to reach the renderer toggle.
	/// </summary>
	public void SetShow(bool show, bool imm)
	{
		// 표시이면
		if (show && (imm || !_show))
		{
			_show = true;
			_enable = 1;

			// 게임 오브젝트를 활성화 한다.
			gameObject.SetActive(true);
		}
		
		// 숨김이면.
		else if (!show && (imm || _show))
		{
			_show = false;
			_enable = -1;

			// 게임 오브젝트를 비활성화 한다.
			gameObject.SetActive(false);
		}	
	}

	void LateUpdate()
	{
		if (SceneGame._game == null) return;

		// 대화케릭의 방향으로 바라보게			
		if (_obj != null && _pin != null)
		{
			// 선택되어있는 케릭이 있으면
			if (SceneGame._game._selectChar != null)
			{
				// Flattens the world offset onto the screen plane: ground depth (z) becomes screen
				// height at half weight.
				gu._tmpV3 = SceneGame._game._selectChar.transform.position - _obj.transform.position;
				gu._tmpV3.y = -gu._tmpV3.z * 0.5f;
				gu._tmpV3.z = 0f;
				// Vector3.Angle gives only 0..180, so the sign is taken from x. Example: offset
				// (1, 0, -2) gives (1, 1, 0), so 45 degrees, kept positive because x > 0.
				float angle = Vector3.Angle(gu._v3up, gu._tmpV3); // 360도 아니고 180도 표현으로 돌아 온다.
				if (gu._tmpV3.x < 0f)
				{
					angle = -angle;
				}
				gu._tmpV3 = gu._v3zero;
				gu._tmpV3.z = angle;

				// 회전을 적용
				_pin.eulerAngles = gu._tmpV3;

				// 숨겨져 있던 핀을 다시 표시
				if (_bg.IsBoneHidden(_pinString)) _bg.HideBone(_pinString, false);
			}
			
			// 선택되어있는 케릭이 없으면 말풍선 숨긴다.
			else if (_bg.IsBoneHidden(_pinString) == false)
			{
				// Hidden only once, guarded by IsBoneHidden so HideBone is not called every frame.
				_bg.HideBone(_pinString, true);
			}
		}
		
		// 계단식 변경
		if (_enable != 0)
		{
			// 표시를 시작하면
			if (_enable == 2) 
			{
				renderer.enabled = true; 
				_enable = 0; 
			}

			// 끝을 시작하면
			if (_enable == -2) 
			{
				renderer.enabled = false; 
				_enable = 0; 
			}
			
			// 그외에는 2배로 계산
			else _enable += _enable;
		}

		// 스무스하게 표시
		if (_showSmooth != 0)
		{
			// 숨김에서 표시로
			if (_showSmooth == 1)
			{
				if (_alpha < 1f)
				{
					// Rate 8 per second, so a full fade from 0 to 1 takes about 0.125 s.
					_alpha += _obj.getDeltaTime() * 8f;
					
					// 표시완료
					if (_alpha > 1f)
					{
						_alpha = 1f;
						_showSmooth = 0;
					}
				}
			}

			// 표시에서 숨김으로
			else if (_showSmooth == -1)
			{
				if (_alpha > 0f)
				{
					_alpha -= _obj.getDeltaTime() * 8f;
					
					// 숨김완료
					if (_alpha < 0f)
					{
						_alpha = 0f;
						// Fully faded out: hides without imm, which deactivates the object, so the
						// return skips the colour write below.
						SetShow(false, false);
						return;
					}
				}
			}		

			// 알파값을 계산
			gu._tmpC = gu._colorWhite;
			gu._tmpC.a = _alpha;

			// 반영한다.
			foreach (Material mtrl in renderer.materials) mtrl.color = gu._tmpC;
			
			// 말풍선이 아닐때만
			if (!_talkIcon)
			{
				// 원래 크기
				transform.localScale = _orgScale * Mathf.Lerp(0.3f, 1f, _alpha);
			}
		}

		// 타겟 아이콘 — 보이지 않는 몹일때는 0이 되어 안보이게 된다.
		else if (!_talkIcon)
		{
			// 원래 크기
			transform.localScale = _orgScale * Mathf.Lerp(0.3f, 1f, _obj._navIconAlpha);
		}

		// 말풍선 아이콘
		if (_talkIcon)
		{
			if (SceneGame._game._lookTalkNpc == null)
			{
				// Rate 2 per second: about 0.5 s to go fully grey or back to colour.
				_mono += _obj.getDeltaTime() * 2f;
				if (_mono > 1f) _mono = 1f;
			}
			else
			{
				_mono -= _obj.getDeltaTime() * 2f;
				if (_mono < 0f) _mono = 0f;
			}
			
			// 비활성일때
			foreach (Material mtrl in renderer.materials)
			{
				// 모든 머테리얼에 적용
				if (_mono > 0f)
				{
					// 회색
					mtrl.shader = gu._mtrlUI_Monotone.shader;
					// Capped at 0.9 so the icon never goes completely grey.
					mtrl.SetFloat("_Monotone", _mono * 0.9f);
					mtrl.SetFloat("_Luminosity", 1f);
				}
				else mtrl.shader = _orgShader;
			}
		}
	}
}
