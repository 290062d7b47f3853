using UnityEngine;

/// <summary>
/// One UI texture as TextureResolutionManager picked it for the current screen: the texture and
/// the size it is drawn at. _tw and _th are screen pixels, so a texture made for a wider screen
/// band comes back with a size smaller than its pixel size (see TextureResolutionManager).
/// The manager hands out one object per type, so holders of the same type share it.
/// </summary>
public class texResolution
{
	public texResType	_type;
	public Texture		_texture;
	public float		_tw;
	public float		_th;
}
