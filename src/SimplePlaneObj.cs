/*
 * Renders one textured plane of a placed scene object. Child planes share their root's field
 * record. Awake adds a mesh filter, renderer and collider, and pushes the plane back in depth by
 * layer group and sub-layer along the camera rotation. Each LateUpdate works out selection,
 * advances the animation or copies it from a delegate, fades hidden planes and swaps materials.
 * SelectUpdate then draws highlight meshes and opens or closes attached windows, retrying deferred
 * creations. SetRootObj fills _child, so it has to run before SetHide, SetShow or SetDelete
 * iterate it.
 */
using UnityEngine;
using System;

public class SimplePlaneObj : MonoBehaviour {
	public static ScenePlant _scene;
	/// <summary>
	/// Static counter shared by all instances. GenID pre-increments it, so the first id returned is
	/// 1.
	/// </summary>
	static int _genID = 0;

	protected MeshFilter _meshFilter;
	protected MeshRenderer _meshRenderer;
	protected MeshCollider _meshCollider;
	[NonSerialized] public int _id;
	/// <summary>
	/// A root copies this from its proto's layer id. SetRootObj gives each other plane the field
	/// proto id plus its child index shifted left 18 bits: proto 5 at index 2 gives 524293.
	/// </summary>
	[NonSerialized] public int _layerGroupID;
	[NonSerialized] public fieldObj _field;
	public SimplePlaneObj _rootObj;

	public int _subLayer;
	public protoObjSNG _proto;
	bool _curHFlip = false;

	/// <summary>
	/// 0 means visible. Any nonzero value fades alpha out in LateUpdate, and 2 also deletes the
	/// field object once alpha reaches zero.
	/// </summary>
	[NonSerialized] public int _hide = 0;
	float _alpha = 1f;

	/// <summary>
	/// _curIdx indexes _proto._data. When it differs from _prevIdx, LateUpdate rebuilds the mesh.
	/// </summary>
	int _curIdx;
	int _prevIdx;
	int _animLen;

	/// <summary>
	/// _orgPos is the rest local position including _layerPos. _curPos is the last position written
	/// to the transform, which avoids redundant writes.
	/// </summary>
	Vector3 _orgPos;
	Vector3 _curPos;
	Vector3 _layerPos = gu._v3zero;
	[NonSerialized] public bool _existAni = false;

	public bool _groupAni = true;
	/// <summary>
	/// When _groupAni is true, LateUpdate copies this object's frame indices and TRS result instead
	/// of advancing its own.
	/// </summary>
	SimplePlaneObj _delegateAnimObj = null;
	public int[] _animIdx;
	public animTRS _animTRS;

	[NonSerialized] public objEdit_win2 _editBtn;
	/// <summary>
	/// Each deferred flag is set when a Create call finds a window reference still held.
	/// SelectUpdate retries the creation once the reference becomes null.
	/// </summary>
	[NonSerialized] public bool _deferredCreateEditBtn = false;
	[NonSerialized] public crop_win _cropBtn;
	[NonSerialized] public bool _deferredCreateCropBtn = false;
	[NonSerialized] public statObj_win _statBtn;
	[NonSerialized] public bool _deferredCreateStatBtn = false;
	[NonSerialized] public bool _deferredCreateZoneSelWin = false;
	[NonSerialized] public harvest_btn _harvestBtn;
	[NonSerialized] public bool _deferredCreateHarvestBtn = false;

	SimplePlaneObj [] _child;
	bool _select = false;
	/// <summary>
	/// These hold the last applied values, so materials change only on transitions.
	/// </summary>
	bool _oldSelect = false;
	bool _oldColl = false;
	Color _curColor = gu._colorWhite;
	Color _oldColor = gu._colorWhite;
	[NonSerialized] public bool _setData = false;

	public float _centerH;
	public float _centerH2;
	public float _levelH;

	[NonSerialized] public int    _entry = 0;
	[NonSerialized] public int    _mnPos = 0;
	[NonSerialized] public bool   _setMtrl = false;

	/// <summary>
	/// Small backward steps that Awake rotates by the camera rotation. A layer group of 100 gives
	/// 100 × 0.0001 = 0.01, the same depth as one sub-layer step.
	/// </summary>
	public static Vector3 _idBaseVec = gu._v3back * 0.0001f;
	public static Vector3 _layerBaseVec = gu._v3back * 0.01f;

	public static int GenID() {
		_genID++;
		return _genID;
	}

	public TextureEle2 GetCurImg() {
		return _proto._data[_curIdx];
	}
	public Mesh GetCurMesh() {
		// The mirrored _meshI is used only when a field exists and is flipped; otherwise the
		// normal mesh is returned.
		return (_field == null)? _proto._data[_curIdx]._mesh : (!_field._hFlip)? _proto._data[_curIdx]._mesh : _proto._data[_curIdx]._meshI;
	}
	public bool GetHFlip() {
		return _field._hFlip;
	}
	public void SetHFlip() {
		_field._hFlip = !_field._hFlip;
	}
	public void SetHFlip(bool hflip) {
		_field._hFlip = hflip;
	}
	public void SetGroupAni(SimplePlaneObj obj) {
		_delegateAnimObj = obj;
	}
	public Vector3 GetPos() {
		return (_field != null)? _field._pos : this.transform.position;
	}
	public void SetPosSnap(Vector3 pos) {
		// Only a root writes the snapped position to its field. The transform receives the
		// unsnapped position plus the layer offset.
		if (!_rootObj) _field._pos = _scene.SetSnap(pos);
		_orgPos = pos + _layerPos;
		this.transform.position = _orgPos;
	}
	public void SetPos1(Vector3 pos) {
		_orgPos = pos + _layerPos;
		this.transform.position = _orgPos;
		if (!_rootObj) _field._pos = pos;
	}
	/// <summary>
	/// Registers the object in the map first, then places the transform at the field position.
	/// </summary>
	public void SetPos2() {
		ScenePlant._plant._map.SetData(this, true);
		_orgPos = _field._pos + _layerPos;
		this.transform.position = _orgPos;
	}
	public void CreateEditBtn() {
		if (_hide != 0) return;
		// Skipped while hidden. If a window reference is still held, creation waits for
		// SelectUpdate; otherwise a prefab is instantiated and linked back to this object.
		if (_editBtn != null) {
			_deferredCreateEditBtn = true;
		} else if (_editBtn == null || _editBtn._IsStClose ) {
			// The prefab depends on whether the scene is in create mode and whether the proto's
			// _bunchSt is 0.
			if (!_scene._editMode_Create) _editBtn = (objEdit_win2)Instantiate(_proto._bunchSt == 0? _scene._prefabEdit : _scene._prefabEditP);
			else _editBtn = (objEdit_win2)Instantiate(_proto._bunchSt == 0? _scene._prefabCreate : _scene._prefabCreateP);
			_editBtn._obj = this;
		}
	}
	public void DestoryEditBtn() {
		// The deferred flag is cleared first so a pending recreation does not reopen the window. A
		// window that is already closing is left alone.
		_deferredCreateEditBtn = false;
		if (_editBtn != null && !_editBtn._IsStClose ) _editBtn.CloseWin();
	}
	public void CreateCropBtn() {
		if (_hide != 0) return;
		if (_cropBtn != null) {
			_deferredCreateCropBtn = true;
		} else if (_cropBtn == null || _cropBtn._IsStClose ) {
			_cropBtn = (crop_win)Instantiate(_scene._prefabCrop);
			_cropBtn._obj = this;
		}
	}
	public void DestoryCropBtn() {
		_deferredCreateCropBtn = false;
		if (_cropBtn != null && !_cropBtn._IsStClose ) _cropBtn.CloseWin();
	}
	public void CreateStatBtn() {
		if (_hide != 0) return;
		if (_statBtn != null) {
			_deferredCreateStatBtn = true;
		} else if (_statBtn == null || _statBtn._IsStClose ) {
			_statBtn = (statObj_win)Instantiate(_scene._prefabStatObj);
			_statBtn._obj = this;
		}
	}
	public void DestoryStatBtn() {
		_deferredCreateStatBtn = false;
		if (_statBtn != null && !_statBtn._IsStClose ) _statBtn.CloseWin();
	}
	public void CreateZoneSelWin() {
		if (_hide != 0) return;
		scene_lobby._this.CreateZoneSelWin(this);
	}
	public void DestoryZoneSelWin() {
		_deferredCreateZoneSelWin = false;
		if (scene_lobby._this != null && scene_lobby._this._zoneSelWin != null && !scene_lobby._this._zoneSelWin._IsStClose) scene_lobby._this._zoneSelWin.CloseWin();
	}
	public void CreateHarvestBtn() {
		if (_hide != 0) return;
		if(_harvestBtn != null) {
			_deferredCreateHarvestBtn = true;
		} else if(_harvestBtn == null || _harvestBtn._IsStClose) {
			_harvestBtn = (harvest_btn)Instantiate(_scene._prefabHarvest);
			_harvestBtn._obj = this;
		}
	}
	public void DestoryHarvestBtn() {
		_deferredCreateHarvestBtn = false;
		if (_harvestBtn != null && !_harvestBtn._IsStClose) _harvestBtn.CloseWin();
	}
	public void SetHide() {
		// GetComponentsInChildren includes the component on this object, so this plane is hidden
		// too. Hide value 1 fades without deleting.
		foreach (SimplePlaneObj obj in _child) obj._hide = 1;
	}
	public void SetDelete(bool delEditBtn) {
		// Clears the map entry and the collision flag and closes every attached window. Hide value
		// 2 then makes each plane fade and delete the field object.
		ScenePlant._plant._map.Clear(_id);
		ScenePlant._plant._collision = false;
		if (delEditBtn) DestoryEditBtn();
		DestoryCropBtn();
		DestoryStatBtn();
		DestoryZoneSelWin();
		DestoryHarvestBtn();
		foreach (SimplePlaneObj obj in _child) { obj._hide = 2; }
	}
	/// <summary>
	/// Same as SetDelete, except the edit window stays open and planes use hide value 1, so the
	/// fade does not delete the field object.
	/// </summary>
	public void SetDeleteBunch() {
		ScenePlant._plant._map.Clear(_id);
		ScenePlant._plant._collision = false;
		DestoryCropBtn();
		DestoryStatBtn();
		DestoryZoneSelWin();
		DestoryHarvestBtn();
		SetHide();
	}
	public void SetShow() {
		// Alpha is restored at once rather than faded back in.
		foreach (SimplePlaneObj obj in _child) { obj._hide = 0; obj._alpha = 1f; }
	}
	public void SetRootObj(fieldObj fObj) {
		if (!_scene) _scene = ScenePlant._plant;
		_id = GenID();
		_layerGroupID = _proto._layerID;
		this.transform.parent = _scene._objGroup;
		_field = fObj;
		_child = GetComponentsInChildren<SimplePlaneObj>();
		// The index i comes from GetComponentsInChildren order and keeps child layer ids distinct
		// for the same proto.
		for (int i = 0, cnt = _child.Length; i < cnt; i++) {
			if (_child[i] != this) _child[i]._layerGroupID = (_field._protoID) + (i << 18);
			_scene._field.SetGroupAni(_child[i]);
		}
	}
	public void SetExistAni() {
		_existAni = true;
		// Animation counts as absent only with at most one frame and every TRS channel either
		// empty or with zero blend.
		if (_animIdx.Length <= 1 && (_animTRS._pos.Length == 0 || _animTRS._blendPos == 0)  && (_animTRS._rot.Length  == 0 || _animTRS._blendRot == 0) && (_animTRS._scale.Length == 0 || _animTRS._blendScale == 0)) _existAni = false;
	}
	public void Set(float scale) {
		spriteAtlas atlas = this.GetComponent<spriteAtlas>();
		if (atlas == null) {
			return;
		}
		// Builds the proto frames from the spriteAtlas entries, each at the given scale, then
		// applies the default frame. Without a spriteAtlas the data is left unchanged.
		_proto._data = new TextureEle2[atlas.textureSelectList.Count];
		for( int i = 0 ; i < atlas.textureSelectList.Count ; ++i ){
			SmoothMoves.TextureSelect textureSelect = atlas.textureSelectList[ i ];
			_proto._data[ i ] = new TextureEle2( );
			_proto._data[ i ].SetEle( this, textureSelect.atlas, textureSelect.textureGUID, scale );
		}
		if (_proto._data != null && _proto._data.Length > 0) _proto.SetProto(_proto._data[_proto._defIdx]);
	}

	void Awake() {
		if (!_scene) _scene = ScenePlant._plant;
		if (_rootObj!=null) _field = _rootObj._field;
		_orgPos = this.transform.localPosition;
		// Depth offsets apply only to roots and to planes with a sub-layer.
		if (_rootObj == null || _subLayer != 0) {
			if (_rootObj == null) _layerPos += (_scene._camRot * (_idBaseVec * _layerGroupID));
			if (_subLayer != 0 ) _layerPos += (_scene._camRot * (_layerBaseVec * _subLayer));
			_orgPos += _layerPos;
			this.transform.localPosition = _orgPos;
		}
		_curPos = _orgPos;
		// Planes without a field build their own frames and face the camera root.
		if (_field == null) {
			Set(_scene._pixelScale);
			this.transform.rotation = uim._this._CameraRoot.transform.rotation;
		}
		_meshFilter = this.gameObject.AddComponent<MeshFilter>();
		_meshRenderer = this.gameObject.AddComponent<MeshRenderer>();
		_meshRenderer.castShadows = _meshRenderer.receiveShadows = false;
		_meshCollider = this.gameObject.AddComponent<MeshCollider>();
		_meshFilter.mesh = GetCurMesh();
		_meshRenderer.sharedMaterial =  GetCurImg()._mtrl;
		// The collider shares the render mesh, so picking matches the current frame.
		_meshCollider.sharedMesh = _meshFilter.sharedMesh;
		_animTRS.Init(_animIdx.Length > 1? true : false);
		_animLen = _animIdx.Length;
		// A pending map registration is done here, once the mesh exists.
		if (_setData) {
			_setData = false;
			ScenePlant._plant._map.SetData(this, false);
		}
	}
	public void AnimUpdate() {
		float ds = _animTRS.Update(_scene._camRot, 1f, gu._uiDeltaTime2);
		_prevIdx = _curIdx;
		// Frame scales ds by the frame count and is clamped: with 4 frames, ds 0.5 gives 2 and ds
		// 1.0 gives 4, clamped to 3.
		int frame = (int)(ds * _animLen);
		if (frame >= _animLen) frame = _animLen-1;
		_curIdx = _animIdx[frame];
	}

	void SetEntryMtrl() {
		// Positive entry uses mono_1. Entry of -100 or lower uses mono_2 with a monotone value
		// from _mnMono. Other negatives use mono_2, and zero uses the frame's own material.
		// Reading .material creates a per-renderer instance.
		if (_entry > 0) {
			_meshRenderer.sharedMaterial = _scene._mtrlObj_mono_1;
			_meshRenderer.material.renderQueue = GetCurImg()._mtrl.renderQueue;
			_meshRenderer.material.mainTexture = GetCurImg()._texture;
		} else if (_entry <= -100) {
			_meshRenderer.sharedMaterial = _scene._mtrlObj_mono_2;
			_meshRenderer.material.renderQueue = GetCurImg()._mtrl.renderQueue;
			_meshRenderer.material.mainTexture = GetCurImg()._texture;
			_meshRenderer.material.SetFloat("_Monotone", _scene._mnMono[_mnPos]);
		} else if (_entry < 0) {
			_meshRenderer.sharedMaterial = _scene._mtrlObj_mono_2;
			_meshRenderer.material.renderQueue = GetCurImg()._mtrl.renderQueue;
			_meshRenderer.material.mainTexture = GetCurImg()._texture;
		} else {
			_meshRenderer.sharedMaterial = GetCurImg()._mtrl;
			_meshRenderer.material.renderQueue = GetCurImg()._mtrl.renderQueue;
			_meshRenderer.material.mainTexture = GetCurImg()._texture;
		}
	}

	void LateUpdate() {
		_select = false;
		// Selected only when entry is at most zero and the plane is visible. It must be the
		// selected object, or the edited one with an open edit window, either itself or through
		// its root.
		if (_entry <= 0 && _hide==0 && (_scene._selObj == this ||
			(( _rootObj != null && _scene._selObj == _rootObj ) ||
			 ( ( _scene._editObj == this ) && _editBtn != null && !_editBtn._IsStClose ) ||
			 ( ( _rootObj != null && _scene._editObj == _rootObj ) && _rootObj._editBtn != null && !_rootObj._editBtn._IsStClose ) ) ) ) _select = true;

		// pos_ is a static scratch value shared by all instances, reset from _orgPos each frame.
		pos_ = _orgPos;
		if (_existAni) {
			if (!_groupAni) {
				AnimUpdate();
				_animTRS.ApplyRotScale(this.transform, _scene._camRot, _field._hFlip);
				pos_ += _animTRS._dstPos;
			} else {
				_prevIdx = _delegateAnimObj._prevIdx;
				_curIdx = _delegateAnimObj._curIdx;
				_delegateAnimObj._animTRS.ApplyRotScale(this.transform, _scene._camRot, _field._hFlip);
				pos_ += _delegateAnimObj._animTRS._dstPos;
			}
		}
		if (_curPos != pos_) {
			_curPos = pos_;
			this.transform.localPosition = _curPos;
		}

		// Alpha falls by 10 per second, so a full fade takes about 0.1 s. Hide value 2 then
		// deletes the field object and returns, skipping the rest of the frame.
		if (_hide != 0 && _alpha > 0) {
			_alpha -= Time.deltaTime * 10f;
			if (_alpha < 0) {
				_alpha = 0;
				if (_hide == 2) {
                    _scene._field.DeleteFieldObj(_field);
                    return;
                }
			}
		}

		_curColor.a = _alpha;

		if (_scene._mapSelectMode && _setMtrl) {
			_setMtrl = false;
			SetEntryMtrl();
		}

		// _curColor starts white and only its alpha changes here, so a fading plane tints its
		// instance material. Returning to white restores the shared material.
		if (_oldColor != _curColor) {
			_oldColor = _curColor;
			if (_oldColor != gu._colorWhite) _meshRenderer.material.color = _curColor;
			else _meshRenderer.sharedMaterial = GetCurImg()._mtrl;
		}

		if (_alpha > 0) {
			// A frame or flip change swaps the mesh and collider, and inverting _oldSelect forces
			// the material block below to run.
			if (_prevIdx != _curIdx || (_field != null && _field._hFlip != _curHFlip)) {
				_curHFlip = _field._hFlip;
				_meshFilter.mesh = GetCurMesh();
				_meshCollider.sharedMesh = _meshFilter.sharedMesh;
				_oldSelect = !_select;
			}
			// Materials are refreshed on a selection change, or while selected when the scene's
			// collision flag flips.
			if (_oldSelect != _select || (_select && _oldColl != _scene._collision)) {
				_oldSelect = _select;
				_oldColl   = _scene._collision;

				if (!_select) {
					if (_scene._mapSelectMode) {
						SetEntryMtrl();
					} else _meshRenderer.sharedMaterial = GetCurImg()._mtrl;
				} else {
					if (_scene._editMode) _meshRenderer.sharedMaterial = _scene._collision? _scene._mtrlObj_mono_2 : _scene._mtrlObj_mono_1; 
					else _scene._mtrlObj_sel.mainTexture = GetCurImg()._texture;
					_meshRenderer.material.renderQueue = GetCurImg()._mtrl.renderQueue;
					_meshRenderer.material.mainTexture = GetCurImg()._texture;
					// The scene's shared outline materials take this frame's texture and render
					// queue so SelectUpdate draws them correctly.
					_scene._mtrlObj_mono_1o.mainTexture = GetCurImg()._texture;
					_scene._mtrlObj_mono_2o.mainTexture = GetCurImg()._texture;
					_scene._mtrlObj_oline.renderQueue = GetCurImg()._mtrl.renderQueue;
					_scene._mtrlObj_oline.mainTexture = GetCurImg()._texture;
				}
			}
		}
		SelectUpdate();
	}

	static Vector3 pos_;
	static Vector3 v_;
	void SelectUpdate() {
		if (_hide==0) {
			bool collison = false;
			// Draws a second pass of the same mesh and transform with the outline or selection
			// material.
			if (_select) {
				pos_ = this.transform.position;
				if (_scene._collision) collison = true;
				if (_scene._editMode) Graphics.DrawMesh(GetCurMesh(), Matrix4x4.TRS(pos_, this.transform.rotation, this.transform.lossyScale), _scene._collision? _scene._mtrlObj_mono_2o : _scene._mtrlObj_mono_1o, 0);
				else Graphics.DrawMesh(GetCurMesh(), Matrix4x4.TRS(pos_, this.transform.rotation, this.transform.lossyScale), _scene._mtrlObj_sel, 0);
			}

			// While pressing in edit mode, a root draws a ground footprint scaled by proto width
			// and height. The edited root uses bg_2 when colliding.
			if (_scene._editMode && _field!=null && _rootObj == null && _proto != null && _scene._selObj != null && _scene._IsPress) {
				pos_ = _field._pos;
				v_.x = _proto._w;
				v_.y = 1f;
				v_.z = _proto._h;
				if (_scene._editObj == this) Graphics.DrawMesh(_scene._ground._mesh, Matrix4x4.TRS(pos_, gu._qIdentity, v_), collison? _scene._mtrlObj_bg_2 : _scene._mtrlObj_bg_1, 0);
				else Graphics.DrawMesh(_scene._ground._mesh, Matrix4x4.TRS(pos_, gu._qIdentity, v_), _scene._mtrlObj_bg_o, 0);
			}
		}
		// The edit window follows the root and closes when edit mode ends or another object is
		// edited.
		if (_editBtn != null && _rootObj == null) {
			_editBtn.UpdatePos(GetPos(), _proto._menuHeight);
			if (!_scene._editMode || _scene._editObj != this) DestoryEditBtn();
		}
		if (_deferredCreateEditBtn && _editBtn==null && _scene._editObj == this ) {
			_deferredCreateEditBtn = false;
			CreateEditBtn();
		}

		if (_deferredCreateCropBtn && _cropBtn==null && _scene._selObj == this ) {
			_deferredCreateCropBtn = false;
			CreateCropBtn();
		}

		// An existing stat window cancels a deferred request. While stat_win is running, the
		// request is left pending and _pileUp is set instead.
		if(_statBtn!=null) _deferredCreateStatBtn = false;
		if (_deferredCreateStatBtn && _statBtn==null && _scene._selObj == this ) {
			if (!stat_win._isRunning) {
				_deferredCreateStatBtn = false;
				CreateStatBtn();
			} else {
				stat_win._pileUp = true;
			}
		}

		if(_scene._mapSelectMode) {
			// The first time it is selected, this becomes the select zone and is repositioned with
			// its icon before the window opens.
			if (_entry <= 0 && _deferredCreateZoneSelWin && _scene._selObj == this ) {
				if (_scene._selectZone != this) {
					_scene._selectZone = this;
					ScenePlant._plant.SetObjPos(this, true, false);
					ScenePlant._plant.SetSelectZoneIcon(this);
				}
				if (!stat_win._isRunning) {
					_deferredCreateZoneSelWin = false;
					CreateZoneSelWin();
				} else {
					stat_win._pileUp = true;
				}
			}

			// Only when no inventory or mission window is open, the zone window closes if a
			// message popup exists or the zone selector is not shown.
			if(scene_lobby._this!=null && UIManagerGame._this._winGameInven==null && UIManagerGame._this._winMission==null) {
				if( UIManagerGame._this._messagePopup!=null || scene_lobby._this._zoneSelect.IsShow() != 1) DestoryZoneSelWin();
			}
		}

		if( _harvestBtn != null && _rootObj == null ) {
			_harvestBtn.UpdatePos(GetPos(), _proto._menuHeight);
			if( _scene._editMode ) DestoryHarvestBtn();
		}

		// Unlike the other deferred windows, this creation does not wait for selection.
		if( _deferredCreateHarvestBtn && _harvestBtn == null ) {
			_deferredCreateHarvestBtn = false;
			CreateHarvestBtn();
		}
	}
}
