using UnityEngine;

/// <summary>
/// The caption of a button, rendered by makeTextEffect over the button's own state textures and
/// put in their place. Init keeps the button's state textures as the backgrounds; Make renders:
/// with _sizeButton, one render over the first background the text fits in, used for every state;
/// otherwise one render per distinct background, written back to the state _idx (0 to 3), or to
/// every state with -1, so that several captions can share one button state by state.
/// </summary>
[System.Serializable]
public class TextEffectEleBtn : TextEffectEle
{
	public bool				_sizeButton = true;
	public int				_idx = -1;

	[System.NonSerialized]
	public RenderTexture[]	_rt = new RenderTexture[4];
	[System.NonSerialized]
	public Texture			_oTexture1;
	[System.NonSerialized]
	public Texture			_oTexture2;
	[System.NonSerialized]
	public Texture			_oTexture3;
	[System.NonSerialized]
	public Texture			_oTexture4;

	bool					_made;

	/// <summary>
	/// Keeps the button's state textures, as its texture resolution gives them, as the backgrounds
	/// of the caption.
	/// </summary>
	public void Init(BtnBase btn)
	{
		btn.Init_TexResolution();

		_oTexture1 = btn._Texture1;
		_oTexture2 = btn._Texture2;
		_oTexture3 = btn._Texture3;
		_oTexture4 = btn._Texture4;
		_made = false;
	}

	/// <summary>
	/// Renders the caption onto the button the first time, again when redraw asks for it (the text
	/// has changed) and after the device was reset. Returns true when it rendered, so that the
	/// button takes its new textures in.
	/// </summary>
	public bool Make(BtnBase btn, bool redraw = false)
	{
		if(_made && !redraw && !uim._resetDependentDevice)	return false;

		Destroy();

		// The states this caption writes get their backgrounds back before it renders again.
		bool all = _sizeButton || _idx == -1;
		if(all || _idx == 0)	btn._Texture1 = _oTexture1;
		if(all || _idx == 1)	btn._Texture2 = _oTexture2;
		if(all || _idx == 2)	btn._Texture3 = _oTexture3;
		if(all || _idx == 3)	btn._Texture4 = _oTexture4;

		makeTextEffect.MakeBtnTexture(btn.gameObject, this, ref btn._Texture1, ref btn._Texture2, ref btn._Texture3, ref btn._Texture4,
										Width(_oTexture1), Height(_oTexture1), Width(_oTexture2), Height(_oTexture2),
										Width(_oTexture3), Height(_oTexture3), Width(_oTexture4), Height(_oTexture4));
		_made = true;

		return true;
	}

	/// <summary>
	/// Gives back this caption's renders; the next Make renders again.
	/// </summary>
	public void Destroy()
	{
		for(int i = 0; i < _rt.Length; i++)
		{
			if(_rt[i] != null)
			{
				makeTextEffect.RemoveCacheTextRT(_rt[i]);
				_rt[i] = null;
			}
		}
		_made = false;
	}

	/// <summary>
	/// Greys the colour of a button drawn disabled: its caption render stands for its state
	/// textures, so the disabled state shows through the colour. No channel is left brighter than
	/// gu._colorDisable; the alpha is kept, and a colour already grey enough is left as it is, so
	/// calling it each frame on the same colour changes nothing more.
	/// </summary>
	public void SetButtonDisableColor(BtnBase btn, ref Color color)
	{
		if(btn.GetDrawBtnStat() != BtnStat.BtnStat_D)	return;

		color.r = Mathf.Min(color.r, gu._colorDisable.r);
		color.g = Mathf.Min(color.g, gu._colorDisable.g);
		color.b = Mathf.Min(color.b, gu._colorDisable.b);
	}

	static float Width(Texture tex)
	{
		return (tex != null) ? tex.width : 0f;
	}

	static float Height(Texture tex)
	{
		return (tex != null) ? tex.height : 0f;
	}
}
