using UnityEngine;
using SmoothMoves;

/// <summary>
/// One image of a plant-map object (SimplePlaneObj), cut from a SmoothMoves atlas: the atlas
/// material and texture, and a quad mesh sized to the image in world units (its pixel size times
/// the scale) with the atlas UVs of the image. _meshI is the same image mirrored left to right,
/// which the object shows when its field is flipped. The quad stands in the object's XY plane,
/// centred as AtlasSpriteEle centres its sprites, with the atlas' pivot offset applied
/// (mirrored for _meshI). The picking code reads _texture at the hit's texture coordinate, which
/// are the atlas UVs.
/// </summary>
public class TextureEle2
{
	public Material		_mtrl;
	public Texture2D	_texture;
	public Mesh			_mesh;
	public Mesh			_meshI;

	public void SetEle( SimplePlaneObj obj, TextureAtlas atlas, string textureGUID, float scale )
	{
		_mtrl		= atlas.material;
		_texture	= (Texture2D)_mtrl.mainTexture;

		int		idx = atlas.GetTextureIndex( textureGUID );
		Rect	uv	= atlas.uvs[idx];
		float	w	= uv.width * _texture.width * scale;
		float	h	= uv.height * _texture.height * scale;
		Vector2	pivot = atlas.defaultPivotOffsets[idx];

		// Corners in the order of gu._face: top left, top right, bottom left, bottom right.
		Vector3[] vtx	= new Vector3[4];
		Vector3[] vtxI	= new Vector3[4];
		vtx[0] = new Vector3( -w * 0.5f,  h * 0.5f, 0f );
		vtx[1] = new Vector3(  w * 0.5f,  h * 0.5f, 0f );
		vtx[2] = new Vector3( -w * 0.5f, -h * 0.5f, 0f );
		vtx[3] = new Vector3(  w * 0.5f, -h * 0.5f, 0f );
		for( int i = 0; i < 4; i++ )
		{
			vtxI[i]		= vtx[i];
			vtx[i].x	-= pivot.x * w;
			vtx[i].y	-= pivot.y * h;
			vtxI[i].x	+= pivot.x * w;
			vtxI[i].y	-= pivot.y * h;
		}

		Vector2[] tex	= new Vector2[4];
		tex[0] = new Vector2( uv.x,		uv.yMax );
		tex[1] = new Vector2( uv.xMax,	uv.yMax );
		tex[2] = new Vector2( uv.x,		uv.y );
		tex[3] = new Vector2( uv.xMax,	uv.y );

		// The mirrored quad swaps the left and right UVs.
		Vector2[] texI	= new Vector2[4];
		texI[0] = tex[1];
		texI[1] = tex[0];
		texI[2] = tex[3];
		texI[3] = tex[2];

		_mesh			= new Mesh();
		_mesh.vertices	= vtx;
		_mesh.uv		= tex;
		_mesh.triangles	= gu._face;

		_meshI				= new Mesh();
		_meshI.vertices		= vtxI;
		_meshI.uv			= texI;
		_meshI.triangles	= gu._face;
	}
}
