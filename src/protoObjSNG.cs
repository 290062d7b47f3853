using UnityEngine;
using System;

/// <summary>
/// One object that can stand on a plant map (a crop, a building, a decoration, or a zone icon of
/// the world map), a row of gProtoSNG._protoObj. Its frames (_data) and the values taken from the
/// default frame are built at run time from the prefab's sprite atlas (SimplePlaneObj.Set).
/// </summary>
[System.Serializable]
public class protoObjSNG
{
	public int			_protoID;
	public objTypeSNG	_type;
	public GameObject	_prefabObj;		// the prefab placed on the map; it holds a SimplePlaneObj
	public int			_layerID;		// depth group of the object's sprites
	public int			_defIdx;		// the frame shown in the shop and while dragging
	public int			_bunchSt;		// 0: a single object, otherwise a bunch (its own edit window)
	public float		_w;				// footprint on the ground along x, in world units
	public float		_h;				// footprint on the ground along z, in world units
	public float		_menuHeight;	// height above the object's base where its pop-ups stand

	public int			_buyGold;
	public int			_buyStar;

	// world map zone icons
	public int			_zoneID;		// the zone proto (gProto) the icon opens
	public int			_limitLV;		// the character level needed, 0 for none
	public int			_limitMission;	// 9999 closes the zone
	public bool			_limitPrev;		// opens only after the zone before it of the same type

	[System.NonSerialized]
	public TextureEle2[]	_data;		// the frames
	[System.NonSerialized]
	public Texture		_defTex;		// the atlas texture of the default frame
	[System.NonSerialized]
	public Rect			_imgRect;		// the default frame's place in _defTex, in texture coordinates
	[System.NonSerialized]
	public Rect			_dragRect;		// the default frame's size in pixels
	[System.NonSerialized]
	public int			_imgH;			// the default frame's height in pixels

	/// <summary>
	/// Takes the image values from the default frame: the part of the atlas texture that its mesh
	/// maps, and that part's size in pixels.
	/// </summary>
	public void SetProto( TextureEle2 ele )
	{
		_defTex = ele._texture;

		Vector2[]	uv = ele._mesh.uv;
		float	minX = float.MaxValue, minY = float.MaxValue;
		float	maxX = float.MinValue, maxY = float.MinValue;
		for( int i = 0; i < uv.Length; i++ )
		{
			if( uv[i].x < minX ) minX = uv[i].x;
			if( uv[i].y < minY ) minY = uv[i].y;
			if( uv[i].x > maxX ) maxX = uv[i].x;
			if( uv[i].y > maxY ) maxY = uv[i].y;
		}
		_imgRect = new Rect( minX, minY, maxX - minX, maxY - minY );

		_dragRect = new Rect( 0, 0, _imgRect.width * _defTex.width, _imgRect.height * _defTex.height );
		_imgH = (int)_dragRect.height;
	}
}
