using UnityEngine;

/// <summary>
/// A bar drawn across any width from three pieces: the left and right pieces keep their width and
/// the centre piece stretches between them. A piece comes from its texResType through
/// TextureResolutionManager, or from the texture set on it.
/// _oTexL/_oTexC/_oTexR keep the pieces Init found, so a caller can put a rendered caption over
/// the piece that used its background and still tell which piece that was.
/// </summary>
[System.Serializable]
public class HorizontalBar3
{
	public texResType		_texResTypeL;
	public texResType		_texResTypeC;
	public texResType		_texResTypeR;
	public Texture			_texL;
	public Texture			_texC;
	public Texture			_texR;

	[System.NonSerialized]
	public texResolution	_texRL;
	[System.NonSerialized]
	public texResolution	_texRC;
	[System.NonSerialized]
	public texResolution	_texRR;
	[System.NonSerialized]
	public Texture			_oTexL;
	[System.NonSerialized]
	public Texture			_oTexC;
	[System.NonSerialized]
	public Texture			_oTexR;

	/// <summary>
	/// Takes each piece from its texResType when it has one, and keeps the pieces as the originals.
	/// </summary>
	public void Init()
	{
		if(_texResTypeL != texResType.none)
		{
			_texRL = TextureResolutionManager.GetTexRes(_texResTypeL);
			if(_texRL != null)	_texL = _texRL._texture;
		}
		if(_texResTypeC != texResType.none)
		{
			_texRC = TextureResolutionManager.GetTexRes(_texResTypeC);
			if(_texRC != null)	_texC = _texRC._texture;
		}
		if(_texResTypeR != texResType.none)
		{
			_texRR = TextureResolutionManager.GetTexRes(_texResTypeR);
			if(_texRR != null)	_texR = _texRR._texture;
		}

		_oTexL = _texL;
		_oTexC = _texC;
		_oTexR = _texR;
	}

	/// <summary>
	/// Draws the bar with its top at y, from x0 to x1. A piece is drawn at the size of its
	/// resolution when it has one (also when a caption texture has replaced it), else at its pixel
	/// size; when x1 - x0 is shorter than the two ends, no centre is drawn.
	/// </summary>
	public void Draw(float y, float x0, float x1, Color color, bool alpha = true, bool viewport = false)
	{
		float wl = Width(_texRL, _texL);
		float wr = Width(_texRR, _texR);
		float cx0 = x0 + wl;
		float cx1 = x1 - wr;

		if(_texL != null)
			gu.DrawTexture(_texL, x0, y, wl, Height(_texRL, _texL), color, alpha, viewport);
		if(_texC != null && cx1 > cx0)
			gu.DrawTexture(_texC, cx0, y, cx1 - cx0, Height(_texRC, _texC), color, alpha, viewport);
		if(_texR != null)
			gu.DrawTexture(_texR, cx1, y, wr, Height(_texRR, _texR), color, alpha, viewport);
	}

	/// <summary>
	/// Draws the bar as it appears: adv (0 to 1, more is taken as 1) is both its opacity and how far
	/// it has opened out from the middle of x0..x1.
	/// </summary>
	public void DrawAH(float y, float x0, float x1, float adv, Color color, bool viewport)
	{
		if(adv <= 0f)	return;
		if(adv > 1f)	adv = 1f;

		float cx = (x0 + x1) * 0.5f;
		float hw = (x1 - x0) * 0.5f * adv;
		color.a *= adv;

		Draw(y, cx - hw, cx + hw, color, true, viewport);
	}

	static float Width(texResolution texR, Texture tex)
	{
		if(texR != null)	return texR._tw;
		if(tex != null)		return tex.width;
		return 0f;
	}

	static float Height(texResolution texR, Texture tex)
	{
		if(texR != null)	return texR._th;
		if(tex != null)		return tex.height;
		return 0f;
	}
}
