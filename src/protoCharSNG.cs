using UnityEngine;
using System;

/// <summary>
/// One character that can walk on a plant map, a row of gProtoSNG._protoChar.
/// </summary>
[System.Serializable]
public class protoCharSNG
{
	public int			_protoID;
	public GameObject	_prefabObj;		// the prefab placed on the map; it holds a charObj
}
