/*
 * Shows a download-progress window. Each LateUpdate polls the scene's bundle downloader for byte
 * counts and turns them into a 0–1 fraction, a size string and a percent string. The title texture
 * is rebuilt whenever the percent text changes or the device resets. During alpha fades the code
 * builds a scale matrix around the window centre, which DrawSt applies and DrawEd clears around
 * DrawItem's bar, scrolling cloud tile and text. _scene must be assigned before the first
 * LateUpdate, because it is read there without a null check.
 */
using System;
using UnityEngine;

public class assetLoad_win : WinBaseGUI
{
	
	
	public Texture  _barB; //Base
	public Texture  _barF; //Top
	/// <summary>
	/// _barB is the full bar background, _barF the fill that is cropped to the progress fraction,
	/// and _texTile the detail texture scrolled over the bar.
	/// </summary>
	public Texture _texTile;  //Cloud
	public int _titleFontSize = 24;
	public float              _titleX;
	public float              _titleY;
	public float              _vBarX;
	public float              _vBarY;
	public float              _curX;
	public float              _curY;
	public int				  _curFontSize;
	

/// <summary>
/// Grows by 20 per UI second in DrawItem and is passed to gu.SetUIBlendType as the tile's moving
/// offset.
/// </summary>
float							_tileAdv;

//=============================================================================
// 변수
//=============================================================================
[NonSerialized]
public Matrix4x4				_winTransform;
/// <summary>
/// Scratch scale vector handed to _winTransform.SetTRS during fades.
/// </summary>
Vector3							_v;

//=============================================================================
	float					_UIScale128;
	float					_curProgress;
	/// <summary>
	/// Previous frame's percent text, compared with _strCurProgress to decide whether the title
	/// must be rebuilt.
	/// </summary>
	string					_strPrevProgress;
	string					_strCurProgress;
	/// <summary>
	/// Last byte counts that were formatted, so _strCurSize is only reformatted when a count
	/// changes.
	/// </summary>
	long					_pCurSize;
	long					_pTotalSize;
	long					_curSize;
	long					_totalSize;
	string					_strCurSize;

	//=========================================================================
	// 갱신이 필요한가?
	//=========================================================================
	private bool _wasCreated = false;

	//=========================================================================
	// 자막용 라인용 텍스트 셋팅
	//=========================================================================
	private TextEffectEleRT _msgRTtitle = null;
	
	//=========================================================================
	//=========================================================================
	[NonSerialized]
	public scene_firstDownload _scene;
	
	//============================================================================
	public void Destroy()
	{
		if (_msgRTtitle != null)
			_msgRTtitle.Destroy();
		
		// Cleared so that a later Destroy call cannot release the same title twice.
		_msgRTtitle = null;
	}
	
	//============================================================================
	public override bool Close( bool sort )
	{
		// Releases the title text before the base window closes.
		Destroy();
		return base.Close(sort);
	}
	//============================================================================
	public float GetFadeAdv(  )
	{
		return _FadeAdv;
	}
	//=========================================================================
	void Start()
	{
		// UI 사이즈 재계산
		if (SetCurUIScale())
		{
			
			_titleX 	  = GetUIScale(_titleX);
			_titleY 	  = GetUIScale(_titleY);
			_vBarX 		  = GetUIScale(_vBarX);
			_vBarY 		  = GetUIScale(_vBarY);
			_curX 		  = GetUIScale(_curX);
			_curY 		  = GetUIScale(_curY);
			// These offsets and sizes are rescaled only when SetCurUIScale reports a change.
			_curFontSize = GetUIScale(_curFontSize);
			
		}
	
		
		// 화면사이즈와 베이스 사이즈가 같은 기본값
		Init_WinBaseGUI(true, true);
		
		// 드로잉 전용 함수
		SetDrawStFunc(DrawSt);
		// DrawSt loads _winTransform into GUI.matrix and DrawEd restores identity, so the fade
		// scale only affects drawing done between them.
		SetWinDrawFunc(DrawEd);
		SetDrawFunc(DrawItem);
		
		// 타블렛 세팅
		_PosSize.width *= UIElement._UIscale;
		// Only the size is scaled for tablets here; the position is left as authored.
		_PosSize.height *= UIElement._UIscale;

		BtnBase.UnlockButton();

		// 바 그리기 전용 축소
		_UIScale128 = _CurUIScale * 0.625f;
	}
	
	//=========================================================================
	// Game
	//=========================================================================
	public void LateUpdate()
	{

	
		//유니티 에셋 개별 진행률
		if (_scene._bundleDown != null)
		{

			// GetProgress fills _curSize and _totalSize through ref and returns true once
			// complete.
			bool complete = _scene._bundleDown.GetProgress(ref _curSize, ref _totalSize, wwwManager._gotoDownLoad);
			_strPrevProgress = _strCurProgress;
			// Completion forces 1, and a zero total gives 0 instead of dividing by zero. For
			// example, 3,145,728 of 6,291,456 bytes gives 0.5, shown as "50.0%".
			_curProgress =(complete == true)?1f: (_totalSize != 0) ? ((float)_curSize / _totalSize):0f;
		}
		else
			_curProgress = 1f;
		
		// 바뀌면 적용
		if (_pCurSize != _curSize || _pTotalSize != _totalSize)
		{
			_pCurSize = _curSize;
			_pTotalSize = _totalSize;
			// Shifting right by 10 turns bytes into whole kilobytes. For example, 6,291,456 >> 10
			// = 6144, shown as "6,144K" with group separators.
			_strCurSize = string.Format("{0:n0}K / {1:n0}K", _curSize >> 10, _totalSize >> 10);
		}
		
		
		// 레벨빌드 완료
		if (_scene._bundleLoader == null && _curProgress == 1f)
			if (!_IsStClose&&_FadeCross == FadeType.None)
			{
			
			 // Clears the global download flag before closing. The _IsStClose and fade checks stop
			 // CloseWin from being called again while the closing fade runs.
			 wwwManager._gotoDownLoad = false;
			CloseWin();
			}

		// 진행률 문자열
		_strCurProgress = string.Format("{0:F1}%", _curProgress * 100f);

		
		// The old title is released here so that the block below can build one with the new
		// percentage.
		if(_strPrevProgress != _strCurProgress ){

			_wasCreated = false;
			this.Destroy();
		}
		
		if (uim._resetDependentDevice)
		{
			_wasCreated = false;
			this.Destroy();
		}
		
		//---------------------------------------------------------------------
		// 말풍선 생성
		//---------------------------------------------------------------------
		if (_wasCreated == false)
		{
			// Set first so the title is built only once until the next change.
			_wasCreated = true;

			//-----------------------------------------------------------------
			_msgRTtitle = new TextEffectEleRT();
			_msgRTtitle._fontShadow = fontShadow.ShadowBottom;
			_msgRTtitle._fontSize = _titleFontSize;
			
			// 한글풀세트
			if ((SaveData._isOk && SaveData._language == 1) || (!SaveData._isOk && Application.systemLanguage == SystemLanguage.Korean))
				_msgRTtitle._text = string.Format("뮤턴트 리소스를 다운로드 합니다.<size=10>\n</size><size=10>\n</size>현재 {0} 진행 되었습니다.", _strCurProgress);
			
			else
				_msgRTtitle._text = string.Format("Downloading the Mutant resources.<size=10>\n</size><size=10>\n</size>Currently, {0} proceed.", _strCurProgress);
				

			// Renders _msgRTtitle on this object; DrawItem draws its _rt once that is non-null.
			makeTextEffect.Make(gameObject, _msgRTtitle);
		}
		//-------------------------------------------------------- 그리기 루틴까지는 진행
		// 디퍼드 드로잉중일때 터치 금지.
		if (_deferredDrawCount > 0) return;
		
		
		// 알파 페이드
		if (_FadeCross == FadeType.Alpha)
		{
			gu._tmpV3.x = _CurPS.x + _CurPS.width * 0.5f;
			gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
			gu._tmpV3.z = 1f;
			//현재 수치
			_v = gu._v3one * Mathf.Lerp(_tabletUIScale, 1f, gu.LerpSin(_FadeAdv));
			_v.z = 1f;
			_winTransform.SetTRS(gu._tmpV3, gu._qIdentity, _v);
			_CurPS.x = -_CurPS.width * 0.5f;
			_CurPS.y = -_CurPS.height * 0.5f;
			// The length must be greater than 1 because the array also holds this window, which
			// the loop skips. Each child is shifted by the same centre so it stays aligned under
			// the matrix.
			if (_child != null && _child.Length > 1)
			{
				foreach (BtnBase child in _child)
				{
					if (child == this) continue;
					child._CurPS.x -= gu._tmpV3.x;
					child._CurPS.y -= gu._tmpV3.y;
				}
			}
		}
		
		// 역 알파 페이드
		else if (_FadeCross == FadeType.IAlpha)
		{
			// 중심점 설정
			gu._tmpV3.x = _CurPS.x + _CurPS.width * 0.5f;
			gu._tmpV3.y = _CurPS.y + _CurPS.height * 0.5f;
			gu._tmpV3.z = 1f;

			// x나 y를 찌그러뜨리며 커집니다.
			_v = gu._v3one * Mathf.Lerp(1f, _tabletUIScale, gu.LerpSinI(_FadeAdv));
			_v.z = 1f;
			_winTransform.SetTRS(gu._tmpV3, gu._qIdentity, _v);
			
			// UI 카메라에 상관없이 원래 위치에 그리기 위해서 역행렬로 곱해서 카메라 좌표계에서 원래 좌표계로 되돌린다.
			_CurPS.x = -_CurPS.width * 0.5f;
			_CurPS.y = -_CurPS.height * 0.5f;
			
			// 차일드가 있으면 아래로 전해준다.
			if (_child != null && _child.Length > 1)
			{
				foreach (BtnBase child in _child)
				{
					// 이미 포문중이니까 해당 하지 않음
					if (child == this) continue;
					child._CurPS.x -= gu._tmpV3.x;
					child._CurPS.y -= gu._tmpV3.y;
				}
			}
		}
		
		// 페이드 없음
		else _winTransform = Matrix4x4.identity;
	}
	
	
		//=========================================================================
	// 인디케이터 타입
	//=========================================================================
	void DrawIndicator(Texture bar, float x, float y, float r, float scale , Color color)
	{
		// 그리기 필요 없음
		if (r <= 0f || color.a < 1f / 255f) return;


		
		// 수치 보정
		if (r > 1f) r = 1f;

		// 그리기 위치와 사이즈 지정
		Rect pos = new Rect(x, y, bar.width * r * scale, bar.height * scale );
		
		
		// uv 설정
		Rect UV = new Rect(0f, 0f, r, 1f);
		
		// 원래 색상이 틀리면 그리기 전에 변경
		if(color != gu._colorWhite)		GUI.color = color;
		
		// 자른 이미지 그리기
		GUI.DrawTextureWithTexCoords(pos, bar, UV);
		
		// 원래 색상이 틀리면 원상복귀
		if(color != gu._colorWhite)		GUI.color = gu._colorWhite;
		
	}
	
	public void DrawItem(bool Draw)
	{
		if (Draw == false) return; 
				//구름 애니메이션
			_tileAdv += gu._uiDeltaTime * 20f;
			gu.SetUIBlendType( uiBlendType.Detail, null, null, _texTile, 0f, 0f, 32f, _tileAdv, 0f );
		
		
		//바 그리기
		gu.DrawTexture(_barB, _CurPS.x + _vBarX, _CurPS.y +  _vBarY, _barB.width * _UIScale128 , _barB.height * _UIScale128, _CurColor, true, _UsingViewport);
		gu._setMtrlUI = null;
		// The fill is drawn only for positive progress. DrawIndicator crops both width and UV to
		// the fraction, so 0.25 draws the left quarter of _barF.
		if(_curProgress > 0)
			DrawIndicator(_barF, _CurPS.x + _vBarX, _CurPS.y + _vBarY,_curProgress, _UIScale128, _CurColor);
		
	
	
		//진행 수치
		gu.DrawTextShadowH(_strCurSize, _CurPS, _curX, _curY, _curFontSize, TextAnchor.UpperRight, _CurColor, gu._colorBlack, false, false, false);
		
			// 출력될 최종 이미지
		if (_msgRTtitle._rt != null) gu.DrawTextureC(_msgRTtitle._rt, _CurPS.x + _titleX, _CurPS.y + _titleY, 1f, _CurColor, true, _UsingViewport);
		
	}
		//=========================================================================
	// 드로잉 펑션 : 그리기 전에 행렬을 일제 변경한다.
	//=========================================================================
	void DrawSt(bool Draw)
	{
		if (Draw == false) return; 
	
		// Applies the fade scale that LateUpdate computed.
		GUI.matrix = _winTransform;
	}
	
	//=========================================================================
	void DrawEd(bool Draw)
	{
		if (Draw == false) return; 
		
		GUI.matrix = Matrix4x4.identity;
	}
	
	
	
}
