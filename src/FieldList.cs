/*
 * Keeps the field objects and characters of a ScenePlant scene, and makes the game object of each
 * from its prototype's prefab, placed at its position and turned as the camera root is. Add
 * methods record an entry and make its object with setData false, while SetAll methods make
 * objects for entries already in the lists with setData true. Objects of an animated group share
 * one leader; Update steps only the leaders. Deleting or hiding an object that is being edited
 * drops the scene's selection, and Edit_Confirm deletes the hidden objects and empties the undo
 * list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FieldList
{
	public ScenePlant _scene;
	/// <summary>
	/// Local clock in 100-nanosecond ticks, taken again at the start of each Update.
	/// </summary>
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
		
		// Only group leaders are in this list; the other members are linked to a leader by
		// SetGroupAni.
		for(int c=0,max=_listGroupAniObj.Count;c<max;c++){
			_listGroupAniObj[c].AnimUpdate();
		}
	}

	/// <summary>
	/// The first animated group object of a layer group becomes its leader and joins the list;
	/// later objects with the same _layerGroupID link to that leader.
	/// </summary>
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
	/// Orders by prototype, then x, then z; for example, two objects of prototype 5 at x 2 and x 3
	/// compare as -1.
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

	/// <summary>
	/// Fetches the prototype only when none is set yet, and returns false when the prototype, the
	/// instance or its SimplePlaneObj is missing.
	/// </summary>
	public bool SetFieldObj(fieldObj fObj, bool setData)
	{
		if(fObj._proto == null){
			fObj._proto = gProtoSNG._this.GetProtoObj(fObj._protoID);
			if(fObj._proto == null){
				Debug.Log("error "+fObj._protoID);
				return false;
			}
		}
		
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

				// Removing inside the foreach works only because the loop breaks before the
				// enumerator moves on.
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
					// The map entry is cleared by the object's id while hidden and set again when
					// shown.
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
		// Each deletion changes the list, so the scan starts again; with three hidden objects it
		// runs four passes, and the last one finds none.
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
