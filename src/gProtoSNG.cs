using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// The tables of the plant ("SNG") map: the objects that can stand on a ScenePlant map and the
/// characters that walk on it. It is a prefab, like gProto, named by SceneBase._prefabProtoSNG and
/// instantiated by the first SceneBase that wakes without one; it lives with that scene (it is not
/// kept across level loads).
/// </summary>
public class gProtoSNG : MonoBehaviour
{
	public static gProtoSNG _this = null;

	public protoObjSNG[]	_protoObj;
	public protoCharSNG[]	_protoChar;

	/// <summary>
	/// Orders the objects of a map as FieldList.FieldSort orders their fields (proto ID, then x,
	/// then z), so that after LoadMapData has sorted the field list, the sorted objects and the
	/// field list run in the same order.
	/// </summary>
	public class sortProtoObjSNG : IComparer
	{
		int IComparer.Compare( object x, object y )
		{
			SimplePlaneObj	a = (SimplePlaneObj)x;
			SimplePlaneObj	b = (SimplePlaneObj)y;

			if( a._proto._protoID < b._proto._protoID ) return -1;
			if( a._proto._protoID > b._proto._protoID ) return 1;

			Vector3	posA = a.GetPos();
			Vector3	posB = b.GetPos();

			if( posA.x < posB.x ) return -1;
			if( posA.x > posB.x ) return 1;

			if( posA.z < posB.z ) return -1;
			if( posA.z > posB.z ) return 1;

			return 0;
		}
	}

	void Awake()
	{
		// Only the first instance becomes the singleton; a later copy is left alone.
		if( _this != null )
			return;
		_this = this;
	}

	void OnDestroy()
	{
		// Only the registered singleton clears the static reference.
		if( _this != this )
			return;
		_this = null;
	}

	/// <summary>
	/// Builds the images of every object at the scene's pixel scale.
	/// </summary>
	public void SetAllProtoObj( float pixelScale )
	{
		for( int i = 0, count = _protoObj.Length; i < count; i++ )
		{
			SetProtoObj( _protoObj[i], pixelScale );
		}
	}

	/// <summary>
	/// The prefab's SimplePlaneObj takes the table's proto, so every copy placed on a map carries
	/// the table's values, and builds its frames from the prefab's sprite atlas.
	/// </summary>
	void SetProtoObj( protoObjSNG proto, float pixelScale )
	{
		SimplePlaneObj	obj = proto._prefabObj.GetComponent<SimplePlaneObj>();

		obj._proto = proto;
		obj.Set( pixelScale );
	}

	/// <summary>
	/// Reads the layout of map mapID (0: the player's own, saved in PlayerPrefs; otherwise the
	/// initial map text asset) into the scene's field lists, and sorts the objects by proto ID and
	/// position, the order that ScenePlant.SetZoneIcon reads them in. Each object gets its proto,
	/// whose images are built at pixelScale if no scene has built them yet.
	/// </summary>
	public void LoadMapData( ScenePlant scene, float pixelScale, int mapID )
	{
		SaveDataSNG.Load( scene, mapID );

		foreach( fieldObj fObj in scene._field._listFieldObj )
		{
			fObj._proto = GetProtoObj( fObj._protoID );
			if( fObj._proto != null && ( fObj._proto._data == null || fObj._proto._data.Length == 0 ) )
				SetProtoObj( fObj._proto, pixelScale );
		}
		scene._field._listFieldObj.Sort( scene._field.FieldSort );
	}

	public protoObjSNG	GetProtoObj( int protoID )
	{
		for( int i = 0, count = _protoObj.Length; i < count; i++ )
		{
			if( _protoObj[i]._protoID == protoID )
				return _protoObj[i];
		}
		return null;
	}

	public protoCharSNG	GetProtoChar( int protoID )
	{
		for( int i = 0, count = _protoChar.Length; i < count; i++ )
		{
			if( _protoChar[i]._protoID == protoID )
				return _protoChar[i];
		}
		return null;
	}
}
