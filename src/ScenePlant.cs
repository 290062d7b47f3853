using UnityEngine;
using System;
using System.Collections.Generic;

public class FieldList
{
	public ScenePlant _scene;
	public long		_nowTick = 0;
	public List<fieldObj>		_listFieldObj;
	public List<fieldChar>		_listFieldChar;
	public List<SimplePlaneObj> _listGroupAniObj;
	
	public FieldList()
	{
	}

	public void Init(ScenePlant scene)
	{
		_scene = scene;
		
		_listFieldObj = new List<fieldObj>();
		_listFieldChar = new List<fieldChar>();
		_listGroupAniObj = new List<SimplePlaneObj>();
	}
	
	public void Update()
	{
		_nowTick = System.DateTime.Now.Ticks;
		
		for(int c=0,max=_listGroupAniObj.Count;c<max;c++){
			_listGroupAniObj[c].AnimUpdate();
		}
	}

	public void SetGroupAni(SimplePlaneObj obj)
	{
		obj.SetExistAni();
		if(obj._existAni && obj._groupAni){
			bool	exist = false;
			for(int c=0,max=_listGroupAniObj.Count;c<max;c++){
				if(obj._layerGroupID == _listGroupAniObj[c]._layerGroupID){
					obj.SetGroupAni(_listGroupAniObj[c]);
					exist = true;
					break;
				}
			}
			if(!exist){
				obj.SetGroupAni(obj);
				_listGroupAniObj.Add(obj);
			}
		}
	}

	/// <summary>
	/// Orders by proto ID, then x, then z.
	/// </summary>
	public int FieldSort(fieldObj a, fieldObj b)
	{
		if(a._protoID > b._protoID){	return 1;		}
		if(a._protoID < b._protoID){	return -1;	}
		
		if(a._pos.x > b._pos.x){	return 1;		}
		if(a._pos.x < b._pos.x){	return -1;	}
		
		if(a._pos.z > b._pos.z){	return 1;		}
		if(a._pos.z < b._pos.z){	return -1;	}
		
		return 0;
	}

	public bool SetFieldObj(fieldObj fObj, bool setData)
	{
		if(fObj._proto == null){
			fObj._proto = gProtoSNG._this.GetProtoObj(fObj._protoID);
			if(fObj._proto == null){
				Debug.Log("error "+fObj._protoID);
				return false;
			}
		}
		
		// Objects are rotated to face the camera root.
		GameObject	obj = (GameObject)UnityEngine.Object.Instantiate(fObj._proto._prefabObj, fObj._pos, uim._this._CameraRoot.transform.rotation);

		if(obj == null){
			Debug.Log("error ");
			return false;
		}
		
		fObj._obj = obj.GetComponent<SimplePlaneObj>();
		if(fObj._obj == null){
			Debug.Log("error ");
			return false;
		}

		fObj._obj.SetRootObj(fObj);
		fObj._obj._setData = setData;

		return true;
	}

	public bool SetFieldChar(fieldChar fChar, bool setData)
	{
		if(fChar._proto == null){
			fChar._proto = gProtoSNG._this.GetProtoChar(fChar._protoID);
			if(fChar._proto == null){
				Debug.Log("error "+fChar._protoID);
				return false;
			}
		}
		
		GameObject	obj = (GameObject)UnityEngine.Object.Instantiate(fChar._proto._prefabObj, fChar._pos, uim._this._CameraRoot.transform.rotation);

		if(obj == null){
			Debug.Log("error ");
			return false;
		}
		
		fChar._char = obj.GetComponent<charObj>();
		if(fChar._char == null){
			Debug.Log("error ");
			return false;
		}
		
		fChar._char.SetRootObj(fChar);

		return true;
	}
	
	public void SetAllFieldObj()
	{
		foreach(fieldObj fObj in _listFieldObj){
			SetFieldObj(fObj, true);
		}
	}

	public void SetAllFieldChar()
	{
		foreach(fieldChar fChar in _listFieldChar){
			SetFieldChar(fChar, true);
		}
	}
	
	public fieldObj AddFieldObj(int protoID, Vector3 pos, bool hFlip = false)
	{
		fieldObj	fObj = new fieldObj();
		
		fObj._protoID = protoID;
		fObj._pos = pos;
		fObj._hFlip = hFlip;

		SetFieldObj(fObj, false);
		
		_listFieldObj.Add(fObj);
		
		return fObj;
	}
	
	public void DeleteFieldObj(fieldObj obj)
	{
		foreach(fieldObj fObj in _listFieldObj){
			if(fObj == obj){
				if(_scene._editObj == fObj._obj){
					_scene._selGameObject = null;
					_scene._editObj = _scene._selObj = null;
				}
				UnityEngine.Object.DestroyImmediate(fObj._obj.gameObject);

				// Breaking right after Remove avoids continuing an enumeration of a modified list.
				_listFieldObj.Remove(fObj);
				break;
			}
		}
	}
	
	public void HideFieldObj(bool hide, fieldObj obj)
	{
		foreach(fieldObj fObj in _listFieldObj){
			if(fObj == obj){
				if(hide){
					if(_scene._editObj == fObj._obj){
						_scene._selGameObject = null;
						_scene._editObj = _scene._selObj = null;
					}
					
					fObj._obj.SetHide();
					_scene._map.Clear(fObj._obj._id);
				} else {
					if(_scene._editObj == fObj._obj){
						_scene._selGameObject = fObj._obj.gameObject;
						_scene._editObj = _scene._selObj = fObj._obj;
					}
					
					fObj._obj.SetShow();
					_scene._map.SetData(fObj._obj, false);
				}
				break;
			}
		}
	}
	
	public fieldChar AddFieldChar(int protoID, Vector3 pos, bool hFlip)
	{
		fieldChar	fChar = new fieldChar();
		
		fChar._protoID = protoID;
		fChar._pos = pos;
		fChar._left = hFlip;

		SetFieldChar(fChar, false);
		
		_listFieldChar.Add(fChar);
		
		return fChar;
	}
	
	public void DeleteFieldChar(fieldChar Char)
	{
		foreach(fieldChar fChar in _listFieldChar){
			if(fChar == Char){
				UnityEngine.Object.DestroyImmediate(fChar._char.gameObject);

				_listFieldChar.Remove(fChar);
				break;
			}
		}
	}

	public void Edit_Confirm()
	{
		bool	deleted = true;
		// Restarts the scan after each delete, since deleting inside foreach would invalidate the
		// enumerator.
		while(deleted){
			deleted = false;
			foreach(fieldObj obj in _listFieldObj){
				if(obj._obj && obj._obj._hide != 0){
					DeleteFieldObj(obj);
					deleted = true;
					break;
				}
			}
		}

		_scene._undo.Clear();
	}
}

public class undoObj
{
	public SimplePlaneObj	_obj = null;
	public int				_action;
	public Vector3			_pos;
	public bool				_hFlip;
}

public class PlantUndo
{
	public ScenePlant		_scene;
	
	public List<undoObj>	_listUndo;
	public int				_curUndoPos = 0;
	public undoObj			_undo = null;
	
	public PlantUndo()
	{
	}
	
	public void Init(ScenePlant scene)
	{
		_scene = scene;
		
		_listUndo = new List<undoObj>();
	}
	
	public void Clear()
	{
		_curUndoPos = 0;
		_listUndo.RemoveRange(0, _listUndo.Count);
	}
	
	public void Edit_AddUndo(SimplePlaneObj obj, int action, bool imm = false)
	{
		_undo = new undoObj();
		
		_undo._obj = obj;
		_undo._action = action;
		_undo._pos = obj.GetPos();
		_undo._hFlip = obj.GetHFlip();
		
		if(imm){
			// Drops entries past the current position so a new action discards the redo tail.
			_listUndo.RemoveRange(0, _listUndo.Count-_curUndoPos);
			_curUndoPos++;

			_listUndo.Add(_undo);
			
			// History is capped at 100; the oldest entry is dropped and the position shifted back.
			if(_listUndo.Count > 100){
				_curUndoPos--;
				_listUndo.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Commits the pending entry from Edit_AddUndo only if position or flip actually changed.
	/// </summary>
	public void Edit_SetUndo(SimplePlaneObj obj)
	{
		if(_undo._pos != obj.GetPos() ||
		   _undo._hFlip != obj.GetHFlip()){

			_listUndo.RemoveRange(0, _listUndo.Count-_curUndoPos);
			_curUndoPos++;
			
			_listUndo.Add(_undo);

			if(_listUndo.Count > 100){
				_curUndoPos--;
				_listUndo.RemoveAt(0);
			}
		}
	}
	
	public bool IsUndoData()
	{
		if(_curUndoPos <= 0 || _listUndo.Count <= 0){
			return false;
		}
		return true;
	}

	public void UndoCreate()
	{
		// Unwinds entries from the end until the most recent create (action 0), which is deleted;
		// the list must hold one or the index goes below zero.
		while(true){
			undoObj uObj = _listUndo[_curUndoPos-1];
			
			if(uObj._action == 0){
				uObj._obj.SetDelete(true);
				_curUndoPos--;
				_listUndo.RemoveAt(_listUndo.Count-1);
				break;
			}
			_curUndoPos--;
			_listUndo.RemoveAt(_listUndo.Count-1);
		}
	}

	public void Edit_ClearEndUndoData()
	{
		_curUndoPos--;
		_listUndo.RemoveAt(_listUndo.Count-1);
	}
	
	public void Edit_Undo()
	{
		if(!IsUndoData()){
			return;
		}
		
		undoObj	uObj = _listUndo[_curUndoPos-1];
		int		undoAction = uObj._action;
		
		if(uObj._action == 0){
			uObj._obj.SetDelete(true);
		} else if(uObj._action == 1){
			uObj._obj.SetPos1(uObj._pos);
			uObj._obj.SetPos2();
			uObj._obj.SetHFlip(uObj._hFlip);
			
			ScenePlant._plant._map.UpdatePathFind();
		} else if(uObj._action == 2){
			ScenePlant._plant._field.HideFieldObj(false, uObj._obj._field);
		} else if(uObj._action == 3){
			// Action 3 pairs with the entry before it: the new object is deleted, the earlier one
			// shown again and given the edit button.
			SimplePlaneObj	oldObj = uObj._obj;
			
			uObj._obj.SetDelete(false);

			Edit_ClearEndUndoData();
			
			uObj = _listUndo[_curUndoPos-1];
			
			ScenePlant._plant._field.HideFieldObj(false, uObj._obj._field);
			
			uObj._obj._editBtn = oldObj._editBtn;
			oldObj._editBtn = null;
			uObj._obj._editBtn._obj = ScenePlant._plant._editObj;
		}
		
		// Refunds the gold and stars of the object on the entry now being undone, unless it was a move or hide.
		if(undoAction != 1 && undoAction != 2){
			stat._gold += uObj._obj._proto._buyGold;
			stat._star += uObj._obj._proto._buyStar;
		}
		
		Edit_ClearEndUndoData();
		
		SimplePlaneObj	obj = uObj._obj;
		
		// After undoing a create, selection moves to the object of the previous entry, or none if
		// history is empty.
		if(uObj._action == 0){
			ScenePlant._plant._addMode = false;
			if(_curUndoPos > 0){
				obj = _listUndo[_curUndoPos-1]._obj;
			} else {
				obj = null;
			}
		}
		
		if(obj){
			ScenePlant._plant._editMode = true;
			ScenePlant._plant._selGameObject = obj.gameObject;
			ScenePlant._plant._selObj = obj;
			ScenePlant._plant._editObj = obj;
			ScenePlant._plant._collision = ScenePlant._plant.IsCollision(ScenePlant._plant._editObj);
			ScenePlant._plant._editObj._deferredCreateEditBtn = true;
		}
	}
}
