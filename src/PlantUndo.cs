/*
 * Keeps an undo history of at most 100 entries for the plant-map editor, each a snapshot of one
 * object's position and flip with an action code. Before an edit, Edit_AddUndo takes the snapshot;
 * with imm it is pushed at once, otherwise Edit_SetUndo pushes it only if the object then moved or
 * flipped. _curUndoPos stays equal to the list's count, so undo always pops the last entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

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
	/// <summary>
	/// Snapshot from the last Edit_AddUndo, which Edit_SetUndo pushes, so Edit_AddUndo must come
	/// first.
	/// </summary>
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
			_listUndo.RemoveRange(0, _listUndo.Count-_curUndoPos);
			_curUndoPos++;

			_listUndo.Add(_undo);
			
			// Past 100 entries the oldest is dropped and the position follows the count.
			if(_listUndo.Count > 100){
				_curUndoPos--;
				_listUndo.RemoveAt(0);
			}
		}
	}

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

	/// <summary>
	/// Pops from the end until it pops an entry with action 0 and deletes that entry's object;
	/// entries above it are dropped without being reversed.
	/// </summary>
	public void UndoCreate()
	{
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
			// Action 3 uses two entries: this object is undeleted and its entry popped, then the
			// entry below shows its field object and takes the edit button, so the refund and the
			// pop below act on that lower entry.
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
		
		if(uObj._action == 0){
			ScenePlant._plant._addMode = false;
			// Undoing an add selects the object of the entry now on top, or nothing when the
			// history is empty.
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
