/**
 * CameraMoveZoom.cs
 * 	game camera zoom in/out control
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////
public class CameraMoveZoom {
	/// <summary>
	/// Radius around the drag start or follower that the camera target may stray outside
	/// single-piece mode. It is scaled by zoom: at _CameraDistRatio 1 the radius is 7, and at 0
	/// with a minimum ratio of 0.45 it is (0.45+0.1)*7 = 3.85.
	/// </summary>
	public	const	float	_playerAroundLimit = 7.0f;		// 프레이어 주위 범위

	/// <summary>
	/// Screen distance a single press must travel from its start, times UIElement._UIscale, before
	/// dragging moves the camera. It is also passed to MoveInertia, multiplied by 1.25 (100)
	/// outside map view.
	/// </summary>
	public	const	float	_cRange			=  80.0f;		// 스크린 ランド 터치음지 거리 1280*(1024/640의 경우)79.85
	const	float	_cRangeIgnTime	=   0.0f;		// 범위내 터치 무시 시간 초

	/// <summary>
	/// Multiplier on the rates used to ease the applied zoom ratio and the camera root toward their
	/// targets.
	/// </summary>
	const	float	_speed			=   9.0f;
	/// <summary>
	/// In single-piece mode, a corrected position within this distance of _sngCenterPos snaps to
	/// it. The comparison is done on squared lengths.
	/// </summary>
	const	float	_sngCenterThreshold	= 5.0f;		// 퍼즐게임때 기준점 거리
	/// <summary>
	/// Serves three roles: the largest radius _DragCurPos is clamped to after re-anchoring, the
	/// per-second shrink rate of _curLimitLength, and the drag radius below which the automatic
	/// zoom restore may run.
	/// </summary>
	const	float	_limitLength1	=   3.0f;
	const	float	_limitLength2	=   2.5f;
	const	float	_limitLength3	=   8.0f;
	const	float	_followerSpeed	=   3.0f;

	const	bool	_zoomLimitRatioUse	= true;		// 줌 한계 비율 사용
	/// <summary>
	/// Pinch sensitivity. The change in finger spread is divided by screen width times this value.
	/// At 1280 px wide, a spread of 70.4 px gives 70.4/704 = 0.1 off _CameraDistRatio, which zooms
	/// in.
	/// </summary>
	const	float	_zoomScale			= 0.55f;	// 줌 조작 속도
	/// <summary>
	/// Set 1 is used for a perspective camera outside map view. Init copies one set into the
	/// matching non-const fields.
	/// </summary>
	const	float	_zoomLimitRatioSpeed1= 0.25f;
	const	float	_zoomLimitRatioDelay1= 0.5f;
	const	float	_zoomMinRatio1		= 0.45f;	// init,reset cameraとの比率になる値
	const	float	_zoomInRatio1		= 0.1f;		// cameraDistに対して、近づく時の許容になる値
	const	float	_zoomOutRatio1		= 0.6f;		// cameraDistに対して、遠ざかる時の許容値
	const	float	_zoomDefRatio1		= 0.6f;		// cameraDist0の時、適用する値
	const	float	_zoomCorrRatio1		= 0f;		// Zoom Out適用する時の比率
	const	float	_zoomWheelSpeed1	= 1f;

	/// <summary>
	/// Set 2 is used for an orthographic camera. Its zero restore speed means the in/out restore in
	/// Update never changes the ratio.
	/// </summary>
	const	float	_zoomLimitRatioSpeed2= 0f;
	const	float	_zoomLimitRatioDelay2= 0f;
	const	float	_zoomMinRatio2		= 0.1f;		// Orthographic移行カメラ向けにupdate
	const	float	_zoomInRatio2		= 0f;		// OrthographicのbasicZoomの向けupdate
	const	float	_zoomOutRatio2		= 1f;		// OrthographicのbasicZoomの向けupdate
	const	float	_zoomDefRatio2		= 1f;		// Orthographic移行カメラofsizeの初期値にしているため、Ratio自理数定義
	const	float	_zoomCorrRatio2		= 0.75f;
	const	float	_zoomWheelSpeed2	= 0.5f;

	/// <summary>
	/// In orthographic mode the pinch step is also multiplied by the edit camera's current
	/// orthographicSize times this value, so the step grows with the size. At size 5 the factor is
	/// 0.35.
	/// </summary>
	const	float	_zoomScaleOrthoSize	= 0.07f;	// OrthographicのPinchValueが調整

	/// <summary>
	/// Set 3 is used in map view. Init writes the restore speed, delay and wheel speed for this set
	/// directly.
	/// </summary>
	const	float	_zoomMinRatio3		= 0.2f;		// 지형도보기의 Ratio
	const	float	_zoomInRatio3		= 0f;		// OrthographicのbasicZoomの向けupdate
	const	float	_zoomOutRatio3		= 1f;		// OrthographicのbasicZoomの向けupdate
	const	float	_zoomDefRatio3		= 0.25f;	// Orthographic移行カメラofsizeの初期値にしているため、Ratio自理数定義
	const	float	_zoomCorrRatio3		= 0.75f;

	/// <summary>
	/// Ratio units per second by which Update pulls _CameraDistRatio back inside [_zoomInRatio,
	/// _zoomOutRatio] while a pad move is active.
	/// </summary>
	float	_zoomLimitRatioSpeed;
	/// <summary>
	/// Seconds after the last press before that restore may begin. The wait is counted down in
	/// _zoomCurLimitRatio.
	/// </summary>
	float	_zoomLimitRatioDelay;
	/// <summary>
	/// Multiplier that _CameraDistRatio 0 maps to. ratio = Lerp(min, 1, dist) scales the zoom
	/// offset or the orthographic size; with 0.45 and dist 0.6 this gives 0.78.
	/// </summary>
	float	_zoomMinRatio;
	public	float	_zoomInRatio;
	public	float	_zoomOutRatio;
	public	float	_zoomDefRatio;
	/// <summary>
	/// Widens the position limits in single-piece mode through ratio2 = 1 + (1 - dist) * this. With
	/// 0.75 and dist 0.2, ratio2 is 1.6.
	/// </summary>
	float	_zoomCorrRatio;
	float	_zoomWheelSpeed;
	/// <summary>
	/// Offset added to the corrected camera target each frame. It is zeroed whenever either button
	/// is pressed.
	/// </summary>
	public	Vector3	_gamehelp_slidePos;

	float	_zoomCurLimitRatio;

	/// <summary>
	/// Radius that _DragCurPos is clamped to. It shrinks by _limitLength1 per second, drawing the
	/// camera back onto the follower. A value of 0 turns the clamp off.
	/// </summary>
	float	_curLimitLength;
	/// <summary>
	/// Set to 0.3 s when a press ends while a drag plane exists, and counted down afterwards. On
	/// reaching 0 with padMove nonzero, it requests a limit re-anchor.
	/// </summary>
	float	_followerWaitTime;
	/// <summary>
	/// Set when a press starts. While it is true, the follower position is not refreshed and the
	/// clamp is cleared instead of applied.
	/// </summary>
	bool	_isFirstPressLimit;
	bool	_setLimitLength;

	/// <summary>
	/// False until the first Update finishes. Until then, zoom and position snap to their targets
	/// instead of easing.
	/// </summary>
	public	bool	_firstUpdate;
	SceneControl	_Scene;
	/// <summary>
	/// Snapshot of the edit camera rig taken at the end of Init's copy step. Reset and
	/// SetCamLimitAlign read it back.
	/// </summary>
	Vector3		_OrgEditRootPos;
	Vector3		_OrgEditZoomPos;
	Vector3		_OrgEditCamLocalPos;
	Vector3		_OrgEditCamLocalSca;
	Quaternion	_OrgEditRootRot;
	Quaternion	_OrgEditZoomRot;
	Quaternion	_OrgEditCamLocalRot;
	Camera		_MainCamera;
	Transform	_CameraZoom;
	Transform	_EditCamZoom;
	Camera		_EditCamera;
	/// <summary>
	/// Zoom pivot local position after the aspect scaling. Only its y and z are multiplied by the
	/// zoom ratio.
	/// </summary>
	Vector3		_OriginalCameraZoom;
	bool		_orthographic;				// OrthographicCamera ?
	float		_OrgEditCamOrthoSize;

	/// <summary>
	/// Target zoom, clamped to 0..1 in every Update; 0 is the closest position.
	/// </summary>
	public		float		_CameraDistRatio;		// カメラの距離比率(0.0～1.0)
	/// <summary>
	/// Forces mode 3 for the frame it is set in and is passed to both inertias. Update clears it at
	/// the end.
	/// </summary>
	public		bool		_CameraDistSet;
	public		bool		_wheelMove;

	/// <summary>
	/// Eased zoom multiplier that is actually applied. After the first Update it tracks the Lerp
	/// result rather than the raw 0..1 ratio.
	/// </summary>
	public		float		_CameraCurDistRatio;

	/// <summary>
	/// Drag state: 0 idle, 1 press hit a valid surface and a plane was made, 2 moved far enough for
	/// the drag to move the camera. After release outside single-piece mode it returns to 0 once
	/// the root is within 0.25 of its target.
	/// </summary>
	public		int			_MoveThreshold;
	/// <summary>
	/// While positive, a press skips the distance test and goes straight to drag state 2. Update
	/// counts it down by deltaTime.
	/// </summary>
	float		_RangeIgnTime;

	/// <summary>
	/// Instance of the scene's drag-plane prefab placed at the press hit point. It is destroyed on
	/// release, on a new press hit and in Restore.
	/// </summary>
	GameObject	_DragPlane;
	public	bool		_ignAlignCenter;	// 2点同時タッチ時 中央に補正事ができるように

	/// <summary>
	/// Offset of the camera target from follower plus height. Dragging subtracts the world movement
	/// of the ray hit from it.
	/// </summary>
	public		Vector3		_DragCurPos;		// 現在、カメラのドラッグ指移動位置

	/// <summary>
	/// Previous and current drag ray hits. Their difference is applied to _DragCurPos each frame.
	/// </summary>
	public		Vector3		_DragRayPos1;
	public		Vector3		_DragRayPos2;

	/// <summary>
	/// Touch point from the last frame. In mode 1, an unchanged point makes the drag delta zero.
	/// </summary>
	Vector2		_DragPrev;
	Ray			_Ray;
	RaycastHit	_RayHit;

	MoveInertia	_mi1;
	MoveInertia	_mi2;

	/// <summary>
	/// Pinch activity flag. It stays on after fingers lift until both inertias stop, or until their
	/// times differ by more than 0.1 s.
	/// </summary>
	bool		_IsZooming;					// terminal1/2の慣性処理同時化するために
	/// <summary>
	/// Direction of the last two-finger pinch. During inertia, only changes in the same direction
	/// are applied.
	/// </summary>
	bool		_DirZooming;
	/// <summary>
	/// Mask for the press raycast. The hit object's layer must also pass _chklayerFilter.
	/// </summary>
	int			_chklayerStart = -1879446017;
	int			_chklayerFilter= -16385;
	/// <summary>
	/// Mask for the per-frame drag raycast from the edit camera.
	/// </summary>
	int			_chklayerDrag  =  16777216 ;
	/// <summary>
	/// Midpoint of the last frame with both fingers held. It is reused as the touch point while the
	/// pinch runs on inertia.
	/// </summary>
	Vector2		_PosZooming;
	Vector2		_PrevBetweenDist;

	/// <summary>
	/// Home position in single-piece mode. It is set on the first update in that mode and is the
	/// snap target.
	/// </summary>
	Vector3		_sngCenterPos = new Vector3( -1.25f,  0.0f, -1.25f);
	public	Camera		GetCamera()		{	return _MainCamera;	}

	/// <summary>
	/// A zero radius disables the drag clamp.
	/// </summary>
	public void ClrLimitLength() {
		_curLimitLength = 0.0f;
	}
	/// <summary>
	/// Starts the clamp at its largest radius and lets it apply on the next Update.
	/// </summary>
	public void SetLimitLength() {
		_curLimitLength = _limitLength1;
		_isFirstPressLimit = false;
	}
	/// <summary>
	/// The smallest positive radius makes the next Update shrink _DragCurPos to near zero, then the
	/// clamp ends. A wheel turn during a pad move calls this.
	/// </summary>
	public void ImmLimitLength() {
		_curLimitLength   = gu._floatEpsilon;
		_isFirstPressLimit = false;
	}
	public void ClrRangeIgnTime() {
		_RangeIgnTime = 0.0f;
	}
	/// <summary>
	/// Order matters here. The aspect scaling must run before _OriginalCameraZoom is captured and
	/// before the edit pivot copies the zoom pivot.
	/// </summary>
	public void Init(SceneControl Scene) {
		_Scene = Scene;

		// Without limit objects, the limits stay at ±1,000,000.
		if (_Scene._CamLimit_01)
			_CamLimitMin = _Scene._CamLimit_01.transform.position;
		if (_Scene._CamLimit_02)
			_CamLimitMax = _Scene._CamLimit_02.transform.position;

		_MainCamera	= (uim._this._CameraRoot) ? uim._this._CameraRoot.GetComponentInChildren<Camera>() : null;
		_CameraZoom = _MainCamera.transform.parent;
		_orthographic = _MainCamera.orthographic;

		// Aspect ratio h/w decides the scaling. At or below 3/7 (2560x1080 = 0.42) the offset
		// shrinks to 0.8. At 4:3 or above it grows by 1.2. From 0.6 (1280x800) it grows by 1.05.
		// 16:9 (0.5625) is left unchanged.
		if (UIElement._screenH / UIElement._screenW <= (3.0f/7.0f)) {
			_CameraZoom.localPosition *= 0.8f;
		} else if (UIElement._screenH / UIElement._screenW >= 0.75f) {
			_CameraZoom.localPosition *= 1.2f;
		} else if (UIElement._screenH / UIElement._screenW >= 0.6f) {
			_CameraZoom.localPosition *= 1.05f;
		}

			// The edit rig mirrors the main camera but is disabled, clears nothing and culls every
			// layer. It serves as a ray source with the target zoom applied.
			_EditCamera	= (uim._this._EditCameraRoot) ? uim._this._EditCameraRoot.GetComponentInChildren<Camera>() : null;
		_EditCamZoom= _EditCamera.transform.parent;
		uim._this._EditCameraRoot.transform.position = uim._this._CameraRoot.transform.position;
		uim._this._EditCameraRoot.transform.rotation = uim._this._CameraRoot.transform.rotation;
		_EditCamZoom.position   = _CameraZoom.position;
		_EditCamZoom.rotation   = _CameraZoom.rotation;

		_OriginalCameraZoom		= _CameraZoom.localPosition;

		_EditCamera.CopyFrom(_MainCamera);
		_EditCamera.renderingPath			= RenderingPath.VertexLit;

		_EditCamera.transform.localPosition = _MainCamera.transform.localPosition;
		_EditCamera.transform.localRotation = _MainCamera.transform.localRotation;
		_EditCamera.transform.localScale    = _MainCamera.transform.localScale;
		_EditCamera.orthographicSize		= _MainCamera.orthographicSize;

		_EditCamera.gameObject.SetActive(false);
		_EditCamera.clearFlags = CameraClearFlags.Nothing;
		_EditCamera.cullingMask= 0;

		_OrgEditRootPos      = uim._this._EditCameraRoot.transform.position;
		_OrgEditRootRot      = uim._this._EditCameraRoot.transform.rotation;
		_OrgEditZoomPos      = _EditCamZoom.position;		// 0421 EditCameraの_OriginalCameraRoot.parentの値
		_OrgEditZoomRot      = _EditCamZoom.rotation;
		_OrgEditCamLocalPos  = _EditCamera.transform.localPosition;
		_OrgEditCamLocalRot  = _EditCamera.transform.localRotation;
		_OrgEditCamLocalSca  = _EditCamera.transform.localScale;
		_OrgEditCamOrthoSize = _EditCamera.orthographicSize;

		// Map view takes priority over the orthographic check when choosing the constant set.
		if (_Scene._mapViewMode) {								// 지형도 보기
			_zoomLimitRatioSpeed = 0f;
			_zoomLimitRatioDelay = 0f;
			_zoomMinRatio        = _zoomMinRatio3;
			_zoomInRatio         = _zoomInRatio3;
			_zoomOutRatio        = _zoomOutRatio3;
			_zoomDefRatio        = _zoomDefRatio3;
			_zoomCorrRatio       = _zoomCorrRatio3;
			_zoomWheelSpeed      = 0.5f;
		} else if (_orthographic) {
			_zoomLimitRatioSpeed = _zoomLimitRatioSpeed2;
			_zoomLimitRatioDelay = _zoomLimitRatioDelay2;
			_zoomMinRatio        = _zoomMinRatio2;
			_zoomInRatio         = _zoomInRatio2;
			_zoomOutRatio        = _zoomOutRatio2;
			_zoomDefRatio        = _zoomDefRatio2;
			_zoomCorrRatio       = _zoomCorrRatio2;
			_zoomWheelSpeed      = _zoomWheelSpeed2;
		} else {
			_zoomLimitRatioSpeed = _zoomLimitRatioSpeed1;
			_zoomLimitRatioDelay = _zoomLimitRatioDelay1;
			_zoomMinRatio        = _zoomMinRatio1;
			_zoomInRatio         = _zoomInRatio1;
			_zoomOutRatio        = _zoomOutRatio1;
			_zoomDefRatio        = _zoomDefRatio1;
			_zoomCorrRatio       = _zoomCorrRatio1;
			_zoomWheelSpeed      = _zoomWheelSpeed1;
		}

		// Only the range argument differs: map view uses _cRange, other scenes use 1.25 times it.
		if (_Scene._mapViewMode) {
			_mi1 = new MoveInertia(2, 10.0f, _cRange);
			_mi2 = new MoveInertia(2, 10.0f, _cRange);
		} else {
			_mi1 = new MoveInertia(2, 10.0f, _cRange*1.25f);
			_mi2 = new MoveInertia(2, 10.0f, _cRange*1.25f);
		}

		_CameraCurDistRatio = _CameraDistRatio = _zoomDefRatio;

		// The extra yaw used for limits is applied only with a nonzero scene angle and both limit
		// objects present.
		if (_Scene._CamLimitYAxis != 0f && _Scene._CamLimit_01 != null && _Scene._CamLimit_02 != null) {
			_CamLimitYAxis    =  _Scene._CamLimitYAxis;
			_CamLimitYAxisRot = Quaternion.Euler(0f,  _CamLimitYAxis, 0f);
			_CamLimitYAxisRotI= Quaternion.Euler(0f, -_CamLimitYAxis, 0f);
		}

		// Reset Ignore area value.
		camEulerY_ = Camera.main.transform.eulerAngles.y;
		_camRotY   = Quaternion.Euler( 0, camEulerY_, 0f );
		_v3ForwardCamRotY = _camRotY * gu._v3forward;
		camRotIY_  = Quaternion.Euler( 0, -camEulerY_, 0f );
		camLim1_   = camRotIY_ * _CamLimitMax;
		camLim2_   = camRotIY_ * _CamLimitMin;

		SetCamLimitAlign(UIElement._screenW, UIElement._screenH);

	}
	/// <summary>
	/// Re-reads the limits and rotates them again. While the follower is ignored, it re-anchors
	/// _DragCurPos to the current root so the camera keeps its spot.
	/// </summary>
	public void ResetCamLimit() {
		if (_Scene._CamLimit_01)	_CamLimitMin = _Scene._CamLimit_01.transform.position;
		if (_Scene._CamLimit_02)	_CamLimitMax = _Scene._CamLimit_02.transform.position;

		camLim1_   = camRotIY_ * _CamLimitMax;
		camLim2_   = camRotIY_ * _CamLimitMin;	
	
		if (_Scene.IsIgnFollower()) {
			_DragCurPos = uim._this._CameraRoot.transform.position - _followerPos - _heightPos;
		}
	}
	/// <summary>
	/// The root goes back to the edit-root snapshot from Init. Because _firstUpdate is cleared, the
	/// next Update snaps instead of easing.
	/// </summary>
	public void Reset() {
		_firstUpdate = false;
		_sngModeFirstUpdate = false;

		_CameraCurDistRatio = _CameraDistRatio = _zoomDefRatio;

		uim._this._CameraRoot.transform.position = _OrgEditRootPos;
		uim._this._CameraRoot.transform.rotation = _OrgEditRootRot;
		_MainCamera.transform.localPosition = Vector3.zero;
		_MainCamera.orthographicSize = _OrgEditCamOrthoSize;
	}
	/// <summary>
	/// Reactivates the edit camera, drops any drag plane and clears the scene's press id.
	/// </summary>
	public void Restore() {
		if (_EditCamera != null)
			_EditCamera.gameObject.SetActive(true);
		if (_DragPlane != null)
			GameObject.DestroyImmediate(_DragPlane.gameObject);
		_Scene._pressID = 0;
	}
	/// <summary>
	/// Hides the drag plane and puts the edit rig at its Init snapshot. It then writes the saved
	/// current values back and shows the plane again. Init calls it, and so does every screen
	/// change.
	/// </summary>
	void SetCamLimitAlign(float w, float h) {
		if (_DragPlane)	_DragPlane.SetActive(false);

		Vector3    backRoot    =    uim._this._EditCameraRoot.transform.position;
		Quaternion backRootRot =    uim._this._EditCameraRoot.transform.rotation;
		Vector3    backZoom    =	_EditCamZoom.position;
		Quaternion backZoomRot =	_EditCamZoom.rotation;
		Vector3    backLocPos  =	_EditCamera.transform.localPosition;
		Quaternion backLocRot  =	_EditCamera.transform.localRotation;
		Vector3    backLocSca  =	_EditCamera.transform.localScale;
		float      backOSize   = (_orthographic) ? _EditCamera.orthographicSize : 0f;

		uim._this._EditCameraRoot.transform.position = _OrgEditRootPos;
		uim._this._EditCameraRoot.transform.rotation = _OrgEditRootRot;
		_EditCamZoom.position   = _OrgEditZoomPos;
		_EditCamZoom.rotation   = _OrgEditZoomRot;
		_EditCamera.transform.localPosition = _OrgEditCamLocalPos;
		_EditCamera.transform.localRotation = _OrgEditCamLocalRot;
		_EditCamera.transform.localScale    = _OrgEditCamLocalSca;
		if (_orthographic)
			_EditCamera.orthographicSize	= _OrgEditCamOrthoSize;

		uim._this._EditCameraRoot.transform.position = backRoot;
		uim._this._EditCameraRoot.transform.rotation = backRootRot;
		_EditCamZoom.position				= backZoom;
		_EditCamZoom.rotation				= backZoomRot;
		_EditCamera.transform.localPosition = backLocPos;
		_EditCamera.transform.localRotation = backLocRot;
		_EditCamera.transform.localScale    = backLocSca;
		if (_orthographic)
			_EditCamera.orthographicSize	= backOSize;

		if (_DragPlane)	_DragPlane.SetActive(true);
	}
	/// <summary>
	/// Returns false without a follower. Otherwise it takes the collider bounds center, optionally
	/// blended toward the selected character's root, and lowers it by a quarter of the bounds
	/// height.
	/// </summary>
	bool SetFollowerPos() {
		if (_Scene._followerObj == null)		return false;
		_followerCenter = _Scene._followerObj.collider.bounds.center;
		_followerYCorr  = _Scene._followerObj.collider.bounds.size.y * 0.25f;
		_followerPos    = _followerCenter;

		if (_Scene._selectChar != null && _Scene._selectChar._bipRoot != null) {
			if (_Scene._selectChar._moveRigid._curAtt != null && _Scene._selectChar._moveRigid._curAtt._camEffect != CharAI.CameraEffectType.None) {
				// The blend moves 5 per second, so going from 0 to 1 takes 0.2 s of active camera
				// effect.
				_followerBlend = Mathf.Min(_followerBlend + gu._deltaTime*5, 1f);
			} else {
				_followerBlend = Mathf.Max(_followerBlend - gu._deltaTime*5, 0f);
			}
			_followerPos = Vector3.Lerp(_followerPos, _Scene._selectChar._bipRoot.position, _followerBlend);
		}

		_followerPos.y -= _followerYCorr;
		// The follower height never drops below the minimum limit's y.
		if (_followerPos.y < _CamLimitMin.y) {
			_followerPos.y = _CamLimitMin.y;
		}

		// Re-anchors so the camera does not jump when following resumes. A current offset of 5
		// gives a clamp radius of 3; an offset of 2 gives a radius of 2, which then shrinks at 3
		// per second.
		if (_setLimitLength) {
			_isFirstPressLimit = false;
			_setLimitLength    = false;
			_DragCurPos        = uim._this._CameraRoot.transform.position - _followerPos - _heightPos;
			if (_DragCurPos.sqrMagnitude > _limitLength1*_limitLength1) {
				_curLimitLength = _limitLength1;
			} else {
				_curLimitLength =_DragCurPos.magnitude;
			}
		}
		return true;
	}

	/// <summary>
	/// Runs once per frame. resetDragPos 1 or -1 clears the drag offset, and any nonzero value
	/// skips the drag delta. padMove 1 stops the inertias, and any nonzero value enables the zoom
	/// restore and the limit re-anchor.
	/// </summary>
	public	void Update(BtnBase Btn1, BtnBase Btn2, int resetDragPos, int padMove)
	{
// ５、カメラのローテ、移動のため「_EditCameraRoot」オブジェクトはカメラローテのみゃるように

		if (UIElement.IsScreenChange()) {
			SetCamLimitAlign(UIElement._screenW, UIElement._screenH);
		}
		// The follower is not refreshed while a fresh press holds the first-press lock.
		if (_Scene._followerObj && !_Scene.IsIgnFollower() && _Scene._followerObj.collider != null) {
			if (!_isFirstPressLimit || _setLimitLength) {		// finger press, don't adjust
				SetFollowerPos();
			}
		}
// Wheel
		_wheelMove = false;
		// Wheel zoom works only on non-touch devices, while the button is pressed or hovered. With
		// wheel speed 0.5, a wheel value of 1 takes the ratio from 0.6 to 0.1.
		if (!gu._IsTouchDevice && Btn1 && Btn1._Enable) {
			if (Btn1._IsPress
				|| (BtnBase._OverButton && (Btn1 == BtnBase._OverButton || Btn1 == BtnBase._OverButton.GetParent()))) {
				float	wheel = Input.GetAxis("mouse_wheel");
				if (wheel != 0f) {
					SetFollowerPos();
					_dragStPos = _followerPos;
					_wheelMove = true;
					_CameraDistSet = true;
					_CameraDistRatio -= wheel * _zoomWheelSpeed;
					if (padMove != 0) {
						ImmLimitLength();
					}
				}
			}
		}
// move inertia
		if (padMove == 1 || resetDragPos != 0) {
			_mi1.InertiaStop();
			_mi2.InertiaStop();
		}
		_mi1.Update(Btn1, _CameraDistSet, gu._uiTime, gu._uiDeltaTime2);
		_mi2.Update(Btn2, _CameraDistSet, gu._uiTime, gu._uiDeltaTime2);
		// When a pinch ends, it decides whether the two fingers are treated as lifting together.
		if (_IsZooming) {
			if (!Btn1._IsInternalPress || !Btn2._IsInternalPress) {		// After a multi-touch to throw the inertia processing
				// If one inertia's time lags by more than 0.1 s, the released finger is ended.
				// Otherwise, whichever inertia is still busy keeps the other marked pressed, so
				// both coast together.
				if (Mathf.Abs(_mi2._time - _mi1._time) > 0.1f) {			// When more than 0.1 seconds, a multi-touch separately very small movements
					if (!Btn1._IsInternalPress) {
						_mi1.Stop();	// Button1 stop the inertial processing
						Btn1._IsPress = false;
						Btn1._PressEd = true;
					}
					if (!Btn2._IsInternalPress) {
						_mi2.Stop();	// Button2 stop the inertial processing
						Btn2._IsPress = false;
						Btn2._PressEd = true;
					}
					_IsZooming = false;
				} else {
					if (_mi1.IsBusy() && !_mi2.IsBusy()) {
						_mi2._inertia = true;
						Btn2._IsPress = true;
						Btn2._PressEd = false;
					}
					if (!_mi1.IsBusy() && _mi2.IsBusy()) {
						_mi1._inertia = true;
						Btn1._IsPress = true;
						Btn1._PressEd = false;
					}
					// Button1 Button2 disable to end the inertia processing
					if (!_mi1.IsBusy() && !_mi2.IsBusy()) {
						_IsZooming = false;
					}
				}
			}
		}
// terminal1/2 Update(),between the distance is calculated,Zoom adjustment
		int mode = (_CameraDistSet) ? 3 : 0;

		tp_ = Btn1._TouchPos;									// MultiTouch，will replace later
		if (!Btn1._IsPress && Btn2._IsPress) tp_ = Btn2._TouchPos;

		if (gu._IsTouchDevice && Btn1._IsPress && Btn2._IsPress) {
			mode = 3;
			// Resetting the previous spread on a press start makes the first pinch step zero.
			if (Btn1._PressSt || Btn2._PressSt)
				_PrevBetweenDist = Btn2._TouchPos - Btn1._TouchPos;
			if (Btn1._IsInternalPress && Btn2._IsInternalPress) {	// 慣性移動繰り返したと
				if (!_ignAlignCenter) {
					// The touch point is the midpoint between the two fingers.
					tp_ = Btn1._TouchPos + _PrevBetweenDist * 0.5f;	// Move to the middle of the 2-point
				} else {
					tp_ = Btn1._TouchPos;
				}
				_PosZooming = tp_;
			} else {
				tp_ = _PosZooming;
			}

			// between the terminals Calculate the distance
			BetweenDist_ = Btn2._TouchPos - Btn1._TouchPos;

			// **Pinch and zoom and (OutOfRange) Controls**
			float   scl  = (BetweenDist_.magnitude - _PrevBetweenDist.magnitude) / (UIElement._screenW * _zoomScale);
			if (_orthographic) {
				scl *= _EditCamera.orthographicSize * _zoomScaleOrthoSize;
			}

			_IsZooming = true;
			// when the two-point Press, Absolute Zoom effect
			if (Btn1._IsInternalPress && Btn2._IsInternalPress) {
				_CameraDistRatio -= scl;					// this runs inertia effects on Zoom.
				if (scl > 0) {
					_DirZooming = true;
				} else {
					_DirZooming = false;
				}
			} else if (_DirZooming && scl > 0 || !_DirZooming && scl < 0) {	// whether ... force zoom same dir2 point? test
				_CameraDistRatio -= scl;					// this runs inertia effects on Zoom.
			}

			_PrevBetweenDist = BetweenDist_;
		}

		// Any press restarts the delay before the zoom restore.
		if (mode == 3 || Btn1._IsPress || Btn2._IsPress)
			_zoomCurLimitRatio = _zoomLimitRatioDelay;
		if (_zoomCurLimitRatio > 0f) {
			_zoomCurLimitRatio -= gu._deltaTime;
			if (_zoomCurLimitRatio < 0f)		_zoomCurLimitRatio = 0f;
		}

		// The restore runs only when the delay and follower wait are over, the drag is inside
		// _limitLength1 and neither inertia is busy.
		if (padMove != 0 && _zoomCurLimitRatio == 0f
			&& _followerWaitTime == 0.0f && _DragCurPos.sqrMagnitude < _limitLength1*_limitLength1
			&& !_mi1.IsBusy() && !_mi2.IsBusy()) {
			if (_CameraDistRatio > _zoomOutRatio) {
				_CameraDistRatio -= gu._deltaTime * _zoomLimitRatioSpeed;
				if (_CameraDistRatio < _zoomOutRatio)
					_CameraDistRatio = _zoomOutRatio;
			} else if (_CameraDistRatio < _zoomInRatio) {
				_CameraDistRatio += gu._deltaTime * _zoomLimitRatioSpeed;
				if (_CameraDistRatio > _zoomInRatio)
					_CameraDistRatio = _zoomInRatio;
			}
		}
		if (_CameraDistRatio < 0f)	_CameraDistRatio = 0f;
		if (_CameraDistRatio > 1f)	_CameraDistRatio = 1f;
		// With min 0.45 and dist 0.6, ratio is 0.78; it scales the zoom offset or the orthographic
		// size.
		float	ratio = Mathf.Lerp(_zoomMinRatio, 1f, _CameraDistRatio);

// *移動**
		if (!Btn1._IsPress && !Btn2._IsPress) {						// release
			if (_DragPlane) {
				GameObject.DestroyImmediate(_DragPlane.gameObject);
				_followerWaitTime = 0.3f;
			}
		}
		// The follower wait is frozen at 0 while a plane exists.
		if (_DragPlane)	_followerWaitTime = 0.0f;

		// While zoom runs on inertia with no finger held, the edit pivot sits at half the offset.
		// _DragCurPos is re-anchored to the current root, so the writes below leave the root where
		// it was.
		if (mode == 3 && !Btn1._IsInternalPress && !Btn2._IsInternalPress) {		// Zoom in/out重なりをpositionで防ぐ
			ZoomLocalPos_ = _OriginalCameraZoom;
			ZoomLocalPos_.y *= 0.5f;
			ZoomLocalPos_.z *= 0.5f;
			_EditCamZoom.localPosition = ZoomLocalPos_;

			_DragRayPos2   = _DragRayPos1;
			_DragCurPos    = uim._this._CameraRoot.transform.position - _followerPos - _heightPos;
			uim._this._EditCameraRoot.transform.position = _followerPos + _DragCurPos + _heightPos;
			uim._this._CameraRoot.transform.position = uim._this._EditCameraRoot.transform.position;
		}

		if (Btn1._IsPress || Btn2._IsPress) {
			_gamehelp_slidePos = gu._v3zero;
			if (mode == 0)		mode = 1;			// 一点ArrowupときXZ移動

			// On a press start or end, it raycasts from the main camera. A plane is created only
			// when the hit layer passes the filter. The edit camera is then re-copied, the drag
			// re-anchored and the drag start recorded.
			if (Btn1._PressSt || Btn2._PressSt || Btn1._PressEd || Btn2._PressEd) {				//移動標示用PlaneCreate
				// Calculation of the drag start point
				_isFirstPressLimit = true;
				_MoveThreshold = 1;
				if (_MainCamera != null) {
					_Ray = _MainCamera.ScreenPointToRay(new Vector3(tp_.x, tp_.y));
					if (Physics.Raycast(_Ray, out _RayHit, float.PositiveInfinity, _chklayerStart)) {
						if ( (1 << _RayHit.collider.gameObject.layer & _chklayerFilter) != 0 ) {
							if (_DragPlane) {
								GameObject.DestroyImmediate(_DragPlane.gameObject);
							}
							_DragPlane = GameObject.Instantiate(_Scene._prefabDragPlane,
													_RayHit.point, gu._qIdentity) as GameObject;

							_EditCamera.CopyFrom(_MainCamera);
							_EditCamera.renderingPath			= RenderingPath.VertexLit;
							_EditCamera.transform.localPosition = _MainCamera.transform.localPosition;
							_EditCamera.transform.localRotation = _MainCamera.transform.localRotation;
							_EditCamera.transform.localScale    = _MainCamera.transform.localScale;
							if (_orthographic) {
								_EditCamera.orthographicSize	= _MainCamera.orthographicSize;
							}

							_EditCamera.gameObject.SetActive(false);
							_EditCamera.clearFlags = CameraClearFlags.Nothing;
							_EditCamera.cullingMask= 0;

							_DragRayPos1 = _RayHit.point;
							_DragRayPos2   = _DragRayPos1;
							_DragCurPos    = uim._this._CameraRoot.transform.position - _followerPos - _heightPos;
							uim._this._EditCameraRoot.transform.position = _followerPos + _DragCurPos + _heightPos;
							uim._this._CameraRoot.transform.position = uim._this._EditCameraRoot.transform.position;
							if (SetFollowerPos()) {
								_dragStPos = _followerPos;
							}
						}
					}
				}
			}

			if (_DragPlane) {										// Plane created tf调节
				if (_MoveThreshold == 1) {							// 이동마커 생성완료
					// A second finger, a wheel turn, a pending ignore time or a move past the
					// range unlocks dragging. With _UIscale 1.5 the range is 120 px.
					if (_wheelMove || _RangeIgnTime > 0f || Btn2._IsPress
					  || (Btn1._IsPress && Vector2.Distance(Btn1._InternalPos, Btn1._TouchStPos) > _cRange*UIElement._UIscale)) {
						_MoveThreshold = 2;
						if (!Btn2._IsInternalPress) {
							_mi2.StopInertia();
						}
					}
				}
				// Dragging sets the scene's follower-ignore state. The edit pivot takes the target
				// zoom so that rays match where the camera is heading. A miss keeps the delta at
				// zero.
				if (_MoveThreshold == 2) {							// 범위 벗어나있음, 이동가능플래그ONしてDrag変数変化
					_RangeIgnTime = 0f;
					_Scene.SetIgnFollower();
					if (mode == 1 || mode == 3) {
						_DragPlane.transform.eulerAngles = Vector3.zero;
					} else if (mode == 2) {
						_DragPlane.transform.eulerAngles = new Vector3(_EditCamera.transform.eulerAngles.x + 90f, _EditCamera.transform.eulerAngles.y, 180f);
					}

					if (!_orthographic) {
						ZoomLocalPos_ = _OriginalCameraZoom;
						ZoomLocalPos_.y *= ratio;
						ZoomLocalPos_.z *= ratio;
						_EditCamZoom.localPosition = ZoomLocalPos_;
					} else {
						_EditCamera.orthographicSize = ratio * _OrgEditCamOrthoSize;
					}

					_Ray        = _EditCamera.ScreenPointToRay(new Vector3(tp_.x, tp_.y));
					if (Physics.Raycast(_Ray, out _RayHit, float.PositiveInfinity, _chklayerDrag)) {
						_DragRayPos2 = _RayHit.point;

						if (mode != 3 && _DragPrev == tp_) {
							_DragRayPos1 = _DragRayPos2;
						}
					} else {
						_DragRayPos2 = _DragRayPos1;
					}
				}
			}
		} else if (!_Scene._sngMode && _MoveThreshold != 0) {
			gu._tmpV3 = uim._this._CameraRoot.transform.position - CorrPos_;
			if (gu._tmpV3.sqrMagnitude < 0.0625f) {			// 0.25 * 0.25
				_MoveThreshold	= 0;
			}
		}

		if (mode != 0) {
			_DragPrev = tp_;
			if (resetDragPos == 0) {
				// Subtracting the hit movement keeps the world point under the finger fixed.
				_DragCurPos.x -= _DragRayPos2.x - _DragRayPos1.x;
				if (mode != 1)		_DragCurPos.y -= _DragRayPos2.y - _DragRayPos1.y;
				if (mode != 2)		_DragCurPos.z -= _DragRayPos2.z - _DragRayPos1.z;
			}
		} else {
			_DragRayPos1 = _DragRayPos2;
		}

		// Both reset values clear the same drag and limit state.
		if (resetDragPos == 1) {
			_DragCurPos    = Vector3.zero;
			_curLimitLength	= 0f;
			_followerWaitTime = 0f;
			_isFirstPressLimit	= false;
			_setLimitLength = false;
		} else if (resetDragPos == -1) {					// I need to center the button
			_DragCurPos    = Vector3.zero;
			_curLimitLength	= 0f;
			_followerWaitTime = 0f;
			_isFirstPressLimit	= false;
			_setLimitLength = false;
		}

		// Example: with radius 3 and an offset of length 5, the offset is scaled to 3. The radius
		// then falls by 3 per second, so after 1 s the camera sits on the follower.
		if (_curLimitLength > 0.0f) {
			if (!_isFirstPressLimit) {
				if (_DragCurPos.sqrMagnitude > _curLimitLength*_curLimitLength) {
					_DragCurPos = _DragCurPos.normalized * _curLimitLength;
				}
				_curLimitLength	-= gu._deltaTime*_limitLength1;
				if (_curLimitLength < 0.0f)	_curLimitLength = 0.0f;
			} else {
				_curLimitLength = 0f;
			}
		}
		if (_followerWaitTime > 0.0f) {
			_followerWaitTime -= gu._deltaTime;
			if (_followerWaitTime < 0.0f) {
				_followerWaitTime = 0.0f;
				if (padMove != 0) {
					_setLimitLength = true;
				}
			}
		}

		// when the finger first touched, no need to loosen adjustment
		// button up, slewing needs to be adjusted
//  6、cameraposition = cameraRoot.childposition * cameraRatio

		_CameraDistSpeed = gu.CurFloatRatio(_CameraDistSpeed, 1f, 1f, gu._uiDeltaTime2, 0.001f);
		_CameraCurDistRatio = gu.CurFloatRatio(_CameraCurDistRatio, ratio, _CameraDistSpeed * _speed, gu._uiDeltaTime2, 0.001f);
		if (!_firstUpdate)	_CameraCurDistRatio = ratio;

		ZoomLocalPos_ = _OriginalCameraZoom;
		ZoomLocalPos_.y *= _CameraCurDistRatio;
		ZoomLocalPos_.z *= _CameraCurDistRatio;
		if (!_orthographic) {
			_CameraZoom.localPosition = ZoomLocalPos_;
		} else {
			_MainCamera.orthographicSize = _CameraCurDistRatio * _OrgEditCamOrthoSize;
		}

		// Ratio = corrRatio correction (correct to align with zoom Allways)
		float	ratio2 = (_Scene._sngMode) ? 1f + (1f - _CameraDistRatio)*_zoomCorrRatio : 1f;
		// CorrLimit 限界値へ Correct to limit area

		if (_CamLimitYAxis != 0f) {											// After CorrLimit alignment
			CorrPos_ = _CamLimitYAxisRot * (_followerPos + _DragCurPos + _heightPos);
			CorrPos_ = Vector3.Min(CorrPos_, _CamLimitYAxisRot *camLim1_ *ratio2);
			CorrPos_ = Vector3.Max(CorrPos_, _CamLimitYAxisRot *camLim2_ *ratio2);
			CorrPos_ = _CamLimitYAxisRotI *CorrPos_;
		} else if(camEulerY_ == 0f) {
			CorrPos_ = _followerPos + _DragCurPos + _heightPos;
			CorrPos_ = Vector3.Min(CorrPos_, camLim1_ *ratio2);
			CorrPos_ = Vector3.Max(CorrPos_, camLim2_ *ratio2);
		} else {
			CorrPos_   = camRotIY_ * (_followerPos + _DragCurPos + _heightPos);
			CorrPos_   = Vector3.Min(CorrPos_, camLim1_ *ratio2);
			CorrPos_   = Vector3.Max(CorrPos_, camLim2_ *ratio2);
			CorrPos_   = _camRotY * CorrPos_;
		}

		// pin to the area around the character
		if (!_Scene._sngMode) {
			// Pins the target only when there is no follower, the follower is ignored, or no
			// effect blend is active. While dragging, the pin is around the drag start; otherwise
			// around the follower.
			if (_Scene._followerObj == null
			 || _Scene.IsIgnFollower()
			 || _followerBlend == 0) {
				dragPos_ = (mode != 0) ? _dragStPos : _followerPos;
				gu._tmpV3   = CorrPos_ - dragPos_;
        	   	float maxDist = Mathf.Lerp(_zoomMinRatio+0.1f, 1f, _CameraDistRatio) * _playerAroundLimit;
					if (gu._tmpV3.sqrMagnitude > maxDist*maxDist) {
					CorrPos_	= dragPos_ + gu._tmpV3.normalized * maxDist;
				}
			}
		}
		if (_Scene._sngMode) {
			if (!_sngModeFirstUpdate) {
				_sngModeFirstUpdate = true;
				uim._this._CameraRoot.transform.position = _DragCurPos = CorrPos_ = _sngCenterPos;
			} else if (!_IsZooming  && _MoveThreshold == 2 && _CameraCurDistRatio > 0.9f) {
				Vector3	centerDiff = _sngCenterPos - CorrPos_;
				if (mode != 0) {
					if (centerDiff.sqrMagnitude < _sngCenterThreshold*_sngCenterThreshold) {
						_sngCenterAlign = true;
						CorrPos_ = _sngCenterPos;
						_mi1.Stop();
						_mi2.Stop();
					}
				} else if (_sngCenterAlign) {
					_sngCenterAlign = false;
					if (mode == 0 && centerDiff.sqrMagnitude < _sngCenterThreshold*_sngCenterThreshold) {
						_DragCurPos = CorrPos_ = _sngCenterPos;
						_mi1.Stop();
						_mi2.Stop();
					}
				}
			} else {
				_sngCenterAlign = false;
			}
		}

		// Raycasts from the screen center of the edit camera placed at the corrected target. When
		// _followerPos.y is the center minus _followerYCorr, follower plus height lands on the hit
		// point's y.
		if (_Scene._heightMode) {
			if (!_Scene.IsIgnFollower()) {
				_heightPos = gu._v3zero;
			} else if (_MoveThreshold == 2) {
				uim._this._EditCameraRoot.transform.position = CorrPos_;
				_Ray = _EditCamera.ScreenPointToRay(new Vector3(UIElement._screenCX, UIElement._screenCY, 0));
				if (Physics.Raycast(_Ray, out _RayHit, float.PositiveInfinity, 1 << 15)) {
					_heightPos.y = _RayHit.point.y - _followerCenter.y + _followerYCorr;
				} else {
					_heightPos = gu._v3zero;
				}
			}
		}

		// Camera maneuvering
		uim._this._EditCameraRoot.transform.position = _followerPos + _DragCurPos + _heightPos;

		// for gamehelp
		CorrPos_ += _gamehelp_slidePos;

		// _CameraSpeed is eased back toward 1 only while no camera effect is running.
		uim._this._CameraRoot.transform.position    = gu.CurVector3Ratio( uim._this._CameraRoot.transform.position,    CorrPos_, _speed * _CameraSpeed,  gu._uiDeltaTime2, 0.001f);
		if (_Scene._cameraEffectDuration == 0f)
		_CameraSpeed = gu.CurFloatRatio(_CameraSpeed, 1f, 10f,  gu._uiDeltaTime2, 0.001f);
		if (!_firstUpdate)
			uim._this._CameraRoot.transform.position = CorrPos_;

		_CameraDistSet = false;
		_firstUpdate = true;

		// Counted down after this frame's drag test, so any positive value lasts at least one
		// press check.
		if (_RangeIgnTime > 0f) {
			_RangeIgnTime -= gu._deltaTime;
			if (_RangeIgnTime < 0f)	_RangeIgnTime = 0f;
		}
	}

	/// <summary>
	/// Follower anchor set by SetFollowerPos. The camera target is this plus _DragCurPos plus
	/// _heightPos.
	/// </summary>
	Vector3	_followerPos;
	Vector3	_heightPos;

	Vector3 _followerCenter;
	float	_followerYCorr;
	/// <summary>
	/// Blend from 0 to 1 toward the selected character's root. A value of 0 allows the distance
	/// pin.
	/// </summary>
	float	_followerBlend;

	bool	_sngModeFirstUpdate;
	bool	_sngCenterAlign;

	float			_CamLimitYAxis;
	Quaternion		_CamLimitYAxisRot;
	Quaternion		_CamLimitYAxisRotI;

	/// <summary>
	/// Camera yaw and the forward direction at that yaw, set once in Init from Camera.main.
	/// </summary>
	public	Quaternion	_camRotY;
	public	Vector3		_v3ForwardCamRotY;
	/// <summary>
	/// Follower position when the drag or wheel zoom began. The distance pin is measured from it
	/// while a mode is active.
	/// </summary>
	Vector3		_dragStPos;
	Vector3		_CamLimitMin = new Vector3(-1000000f,-1000000f,-1000000f);
	Vector3		_CamLimitMax = new Vector3( 1000000f, 1000000f, 1000000f);
	/// <summary>
	/// Rate factors eased back toward 1 each frame.
	/// </summary>
	public		float		_CameraDistSpeed = 1f;
	public		float		_CameraSpeed = 1f;			// 0511 Added factor occurred after camera effect gradually restore

	/// <summary>
	/// Scratch values reused every frame. CorrPos_ also carries the last target into the next
	/// frame's drag-state reset check.
	/// </summary>
	Vector3	dragPos_, CorrPos_;
	Vector2	tp_, BetweenDist_;
	Vector3	ZoomLocalPos_;
	Quaternion	camRotIY_;
	/// <summary>
	/// Limit corners rotated by the inverse camera yaw in Init and ResetCamLimit.
	/// </summary>
	Vector3	camLim1_, camLim2_;
	float	camEulerY_;
}
