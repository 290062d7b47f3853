using UnityEngine;

/// <summary>
/// One atlas sprite as TextureResolutionManager.GetAtlasRes picked it for a screen band: _atlas
/// names the sprite, the atlas that holds it and the scale that brings it to screen pixels, in
/// the form AtlasName.Init reads.
/// </summary>
public class atlasResolution
{
	public AtlasName	_atlas;
}
