using UnityEngine;

/// <summary>
/// A text rendered by makeTextEffect.Make into a texture of its own (_rt), over the background
/// _texBG or the texture of _texResTypeBG. The render is shared with every element that asks for
/// the same text and look, so Destroy gives back this element's share.
/// </summary>
[System.Serializable]
public class TextEffectEleRT : TextEffectEle
{
	public texResType		_texResTypeBG;
	public Texture			_texBG;

	[System.NonSerialized]
	public texResolution	_texR;
	[System.NonSerialized]
	public RenderTexture	_rt;

	/// <summary>
	/// Takes the background from _texResTypeBG. With none, a background taken from an earlier type
	/// is dropped and one set directly in _texBG is kept.
	/// </summary>
	public void Init_TexResolution()
	{
		if(_texResTypeBG != texResType.none)
		{
			_texR = TextureResolutionManager.GetTexRes(_texResTypeBG);
			_texBG = (_texR != null) ? _texR._texture : null;
		}
		else if(_texR != null)
		{
			_texR = null;
			_texBG = null;
		}
	}

	public void Destroy()
	{
		if(_rt != null)
		{
			makeTextEffect.RemoveCacheTextRT(_rt);
			_rt = null;
		}
	}
}
