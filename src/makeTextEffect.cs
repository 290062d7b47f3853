/*
 * Renders a text element, optionally over a background texture and with outline, shadow or glow,
 * into a RenderTexture that UI code then uses as an ordinary texture. The static Make overloads
 * first look for an identical earlier render in a shared, reference-counted cache. On a miss they
 * resolve the text through the language data, add a makeTextEffect component to the given object,
 * size its two render textures in Init, and register the destination texture in the cache before
 * it holds any pixels. The component fills that texture on the next repaint in OnGUI: it draws the
 * text into the source texture, then blurs and composites it into the destination. It then
 * releases the source and removes itself. Device support and the shared materials are set up once,
 * lazily, by SetInit.
 */
using System.Collections.Generic;
using UnityEngine;

public class makeTextEffect : MonoBehaviour
{
	/// <summary>
	/// When set, this replaces the background passed to the first Make overload, including the
	/// background used as its cache key.
	/// </summary>
	public static	Texture					_interceptTexBG = null;

	/// <summary>
	/// Support state: 0 means not yet checked, 1 means supported with materials created, and -1
	/// means unsupported. SetInit sets it once, and nothing here resets it.
	/// </summary>
	static int						_init = 0;
	static Shader					_shaderBlur = null;
	static Shader					_shaderGlow = null;
	static Shader					_shaderGlowEx = null;
	static Material					_mtrlBlur = null;
	static Material					_mtrlText = null;
	static Material					_mtrlTextEx = null;
	/// <summary>
	/// Each entry holds the element a render was made from, its background, its resolution, the
	/// texture and a reference count.
	/// </summary>
	static public List<cacheTextRT>	_listTextRT = new List<cacheTextRT>();
	
	TextEffectEle					_param;
	string							_text;
	int								_fontSize;
	float							_x;
	float							_y;
	float							_blurSpread = 0f;
	Texture							_texBG = null;
	bool							_richText = false;
	/// <summary>
	/// Number of blur passes run by the instance Make. Init overwrites it with 3 or 2 from the
	/// static Make overloads.
	/// </summary>
	int								_iterations = 2;
	/// <summary>
	/// When true and a background exists, the render texture takes the background's size instead of
	/// a size measured from the text.
	/// </summary>
	bool							_sizeButton = true;
	/// <summary>
	/// _rtSrc receives the plain text drawn in OnGUI. _rtDst receives the final composite and is
	/// the texture that is handed out and cached.
	/// </summary>
	RenderTexture					_rtSrc = null;
	RenderTexture					_rtDst = null;

	/// <summary>
	/// CheckSupport may replace this with a fallback format that the device supports.
	/// </summary>
	static RenderTextureFormat _rtFormat = RenderTextureFormat.ARGB32;
	
	/// <summary>
	/// The first call runs the one-time check, so every entry point can use this as its guard.
	/// </summary>
	public static bool NoSupport()
	{
		SetInit();
		if(_init == -1)
			return true;
		return false;
	}
	
	static void SetInit()
	{
		if(_init == 0)
		{
			if(CheckSupport())
			{
				CreateMaterials();
				_init = 1;
			}
			else
			{
				_init = -1;
			}
		}
	}

	/// <summary>
	/// An entry matches only if each listed element field is equal and the background and
	/// resolution are the same objects. Textures compare by reference. A hit raises the entry's
	/// count, so each successful lookup should be balanced by a RemoveCacheTextRT call. A miss
	/// returns null.
	/// </summary>
	public static RenderTexture GetCacheTextRT(TextEffectEle t, Texture texBG, texResolution texR)
	{
		foreach(cacheTextRT rts in _listTextRT)
		{
			if(t._fontType != rts._t._fontType)							continue;
			if(t._fontStyle != rts._t._fontStyle)							continue;
			if(t._fontShadow != rts._t._fontShadow)							continue;
			if(t._textAlign != rts._t._textAlign)							continue;
			
			if(t._fontSize != rts._t._fontSize)								continue;
			if(t._x != rts._t._x)											continue;
			if(t._y != rts._t._y)											continue;
			
			if(t._w != rts._t._w)											continue;
			if(t._h != rts._t._h)											continue;
			
			if(t._fgColor != rts._t._fgColor)								continue;
			if(t._bgColor != rts._t._bgColor)								continue;
			
			if(t._texFG != rts._t._texFG)									continue;
			
			if(texBG != rts._texBG)											continue;
			if(texR != rts._texR)											continue;
			
			if(t._text != rts._t._text)										continue;
			if(t._enableMLScale != rts._t._enableMLScale)					continue;
			
			rts._refCount++;
			return rts._rt;
		}
		
		return null;
	}
	
	public static void AddCacheTextRT(TextEffectEle t, Texture texBG, texResolution texR, RenderTexture rt)
	{
		// Appends without checking for an existing matching entry.
		_listTextRT.Add(new cacheTextRT(t, texBG, texR, rt));
	}
	
	/// <summary>
	/// Finds the entry holding this exact texture. At count zero it releases the texture and drops
	/// the entry; otherwise it only lowers the count, so an entry with count 2 needs three calls
	/// before release. Returning right after Remove stops the foreach from continuing over the
	/// changed list.
	/// </summary>
	public static bool RemoveCacheTextRT(RenderTexture rt)
	{
		if(rt == null)	return false;
		
		foreach(cacheTextRT rts in _listTextRT)
		{
			if(rt != rts._rt)	continue;
			if(rts._refCount == 0)
			{
				rts._rt.Release();
				rts._rt = null;
				_listTextRT.Remove(rts);
			}
			else
			{
				rts._refCount--;
			}
			return true;
		}
		
		return false;
	}
	
	public static void RemoveAllCache()
	{
		// Walks backwards so that RemoveAt does not shift entries still to be visited. Every
		// texture is released whatever its count.
		for(int i=_listTextRT.Count-1; i>=0; i--)
		{
			_listTextRT[i]._rt.Release();
			_listTextRT[i]._rt = null;
			_listTextRT[i] = null;
			_listTextRT.RemoveAt(i);
		}
		_listTextRT.Clear();
	}
	
	public static void GetTextData(TextEffectEle textEle, bool setColor = true)
	{
		// Skips the work when _data already equals the key text, unless a device reset is flagged.
		if(uim._resetDependentDevice == false && textEle._data != null && textEle._data == textEle._text)	return;
		textEle._data = textEle._text;
		
		languageData ldata = LanguageManager.GetData(textEle._text, true);
		if(ldata != null)
		{
			textEle._data = ldata._data;
			// An entry flagged _ex also overrides font size, type, style and shadow, plus the
			// colour when setColor is true.
			if(ldata._ex)
			{
				textEle._fontSize = ldata._fontSize;
				textEle._setFontSize = false;
				textEle._fontType = ldata._fontType;
				textEle._fontStyle = ldata._fontStyle;
				textEle._fontShadow = ldata._fontShadow;
				if(setColor)
				{
					textEle._fgColor = ldata._color;
				}
			}
			// _setFontSize marks the size as already scaled, so the scale is applied once: with a
			// scale of 1.2 and size 20 the size becomes 24, and without an _ex override a later
			// call leaves it at 24.
			if(textEle._setFontSize == false && ldata._fontScale != 1f)
			{
				textEle._setFontSize = true;
				textEle._fontSize = (int)(ldata._fontScale * textEle._fontSize);
			}
		}
	}
	
	/// <summary>
	/// Returns null when effects are unsupported, when the resolved text is empty or when
	/// AddComponent fails. It uses 3 blur passes for UI size L and above, otherwise 2. Cache
	/// entries from this overload carry a null resolution.
	/// </summary>
	public static RenderTexture Make(GameObject obj, TextEffectEle param, Texture texBG)
	{
		if(NoSupport())	return null;
		
		if(_interceptTexBG != null)
			texBG = _interceptTexBG;
		
		// The lookup runs before GetTextData, so the key compares the element's key text rather
		// than the resolved text.
		RenderTexture rt = GetCacheTextRT(param, texBG, null);
		if(rt != null)	return rt;
		
		GetTextData(param);
		if(param._data.Length == 0)	return null;
		
		makeTextEffect		ref_this = obj.AddComponent<makeTextEffect>();
		if(ref_this == null)	return null;

		ref_this.Init(param, param._data, texBG, param._w, param._h, true, UIElement._UIsize >= UIsize.L ? 3 : 2, 0f);
		AddCacheTextRT(param, texBG, null, ref_this._rtDst);
		
		return ref_this._rtDst;
	}

	/// <summary>
	/// Works like the first overload, but is keyed by the element's own background and resolution.
	/// It measures the text instead of taking the background size (sizeButton false) and stores the
	/// result in param._rt as well.
	/// </summary>
	public static RenderTexture Make(GameObject obj, TextEffectEleRT param, params object[] args)
	{
		if(NoSupport())	return null;

		// _texR is prepared here because it is part of the cache key used next.
		param.Init_TexResolution();
		// With args the text differs from the element's, so no cached render is taken for it.
		RenderTexture rt = (args.Length > 0) ? null : GetCacheTextRT(param, param._texBG, param._texR);
		if(rt != null)
		{
			param._rt = rt;
			return param._rt;
		}

		GetTextData(param);
		if(param._data.Length == 0)	return null;

		makeTextEffect ref_this = obj.AddComponent<makeTextEffect>();
		if(ref_this == null)	return null;

		// When args are given, they are formatted into the resolved text.
		ref_this.Init(param, ((args.Length > 0) ? string.Format(param._data, args) : param._data), param._texBG, param._w, param._h, false, UIElement._UIsize >= UIsize.L ? 3 : 2, 0f);
		AddCacheTextRT(param, param._texBG, param._texR, ref_this._rtDst);
		param._rt = ref_this._rtDst;

		return param._rt;
	}
	
	/// <summary>
	/// Uses a rough size estimate: each character is one font size wide, plus half a font size of
	/// padding. For example, 5 characters at size 20 give 110 by 30. The first non-null state
	/// texture larger than that in both dimensions gets the render; otherwise Texture4 is used,
	/// then Texture1. All four refs end up pointing at that single render. When effects are
	/// unsupported, all four are set to Texture1.
	/// </summary>
	public static void Make1BtnTexture(GameObject obj, TextEffectEleBtn textEle,	ref Texture Texture1, ref Texture Texture2, ref Texture Texture3, ref Texture Texture4,
														float tw1, float th1, float tw2, float th2, float tw3, float th3, float tw4, float th4)
	{
		if(NoSupport())
		{
			Texture2 = Texture3 = Texture4 = Texture1;
			return;
		}
		
		if(textEle != null && textEle._data != null && textEle._data.Length > 0)
		{
			int textW = textEle._data.Length * textEle._fontSize + (textEle._fontSize >> 1);
			int textH = textEle._fontSize + (textEle._fontSize >> 1);
			
			if(Texture1 != null && tw1 > textW && th1 > textH)			{ textEle._rt[0] = Make(obj, textEle, Texture1); Texture4 = textEle._rt[0]; Texture3 = textEle._rt[0]; Texture1 = Texture2 = Texture4; }
			else if(Texture2 != null && tw2 > textW && th2 > textH)		{ textEle._rt[0] = Make(obj, textEle, Texture2); Texture4 = textEle._rt[0]; Texture3 = textEle._rt[0]; Texture1 = Texture2 = Texture4; }
			else if(Texture3 != null && tw3 > textW && th3 > textH)		{ textEle._rt[0] = Make(obj, textEle, Texture3); Texture4 = textEle._rt[0]; Texture3 = textEle._rt[0]; Texture1 = Texture2 = Texture4; }
			else if(Texture4 != null)									{ textEle._rt[0] = Make(obj, textEle, Texture4); Texture4 = textEle._rt[0]; Texture3 = textEle._rt[0]; Texture1 = Texture2 = Texture4; }
			else														{ textEle._rt[0] = Make(obj, textEle, Texture1); Texture4 = textEle._rt[0]; Texture3 = textEle._rt[0]; Texture1 = Texture2 = Texture4; }
		}
	}
	
	/// <summary>
	/// Renders once per distinct original state texture (_oTexture1..4), and reuses that render for
	/// later states that share the same original.
	/// </summary>
	public static void Make2BtnTexture(GameObject obj, TextEffectEleBtn textEle, ref Texture Texture1, ref Texture Texture2, ref Texture Texture3, ref Texture Texture4)
	{
		if(NoSupport())	return;
		
		if(textEle != null && textEle._data != null && textEle._data.Length > 0)
		{
			Texture[]	oTextures	= new Texture[]{textEle._oTexture1, textEle._oTexture2, textEle._oTexture3, textEle._oTexture4};
			Texture[]	textures	= new Texture[]{Texture1, Texture2, Texture3, Texture4};
			// Each slot gets a code: positive means render its own texture, 0 means it has no
			// original, and a negative value -k means copy slot k-1. If _oTexture3 equals
			// _oTexture1, slot 2 gets -1 and copies textures[0].
			int[]		dupTexIndex	= new int[]{1, 2, 3, 4};
			
			for (int i=0, cnt=oTextures.Length; i<cnt; ++i)
			{
				if(oTextures[i] == null)
				{
					dupTexIndex[i] = 0;
					continue;
				}

				for (int j=0; j<i; ++j)
				{
					if(i == j)	continue;
					// Scanning from slot 0 finds the earliest equal slot, which is never itself a
					// duplicate, so the value stored here is always negative.
					if(dupTexIndex[i] > 0 && oTextures[i] == oTextures[j])
					{
						dupTexIndex[i] = -dupTexIndex[j];
						break;
					}
				}
			}
			
			for (int i=0, cnt=dupTexIndex.Length; i<cnt; ++i)
			{
				if(dupTexIndex[i] > 0)
				{
					textEle._rt[i] = Make(obj, textEle, oTextures[i]);
					textures[i] = textEle._rt[i];
				}
				else if(dupTexIndex[i] < 0)
				{
					// The slot referenced here has a lower index, so it was already filled earlier
					// in this same loop.
					textures[i] = textures[-dupTexIndex[i]-1];
				}
			}
			
			// An _idx of -1 writes all four refs, 0 to 3 writes only that slot, and any other
			// value writes none.
			if(textEle._idx == -1)
			{
				Texture1	= textures[0];
				Texture2	= textures[1];
				Texture3	= textures[2];
				Texture4	= textures[3];
			}
			else
			if(textEle._idx == 0)
			{
				Texture1	= textures[0];
			}
			else
			if(textEle._idx == 1)
			{
				Texture2	= textures[1];
			}
			else
			if(textEle._idx == 2)
			{
				Texture3	= textures[2];
			}
			else
			if(textEle._idx == 3)
			{
				Texture4	= textures[3];
			}
		}

	}
	
	public static bool MakeBtnTexture(GameObject obj, TextEffectEleBtn textEle,	ref Texture Texture1, ref Texture Texture2, ref Texture Texture3, ref Texture Texture4,
														float tw1, float th1, float tw2, float th2, float tw3, float th3, float tw4, float th4)
	{
		// The text is resolved first so that both paths see _data. The method returns true in
		// every case.
		GetTextData(textEle);
		if(textEle._sizeButton)
			Make1BtnTexture(obj, textEle, ref Texture1, ref Texture2, ref Texture3, ref Texture4, tw1, th1, tw2, th2, tw3, th3, tw4, th4);
		else
			Make2BtnTexture(obj, textEle, ref Texture1, ref Texture2, ref Texture3, ref Texture4);
		
		return true;
	}
	
	void Start()
	{
		// On an unsupported device the whole game object holding the component is destroyed, not
		// only the component.
		SetInit();
		if(_init == -1)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		if(uim._this != null && uim._this.GetCamera() != null)
			uim._this.GetCamera().SetRTCorrection();
	}
	
	public void Init(TextEffectEle param, string text, Texture texBG, int bgW, int bgH, bool sizeButton, int iterations, float blurSpread)
	{
		_param = param;
		_text = text;
		// Font size and origin are scaled by UIElement._UIscale, so the render is in screen
		// pixels.
		_fontSize = (int)(_param._fontSize * UIElement._UIscale);
		_x = _param._x * UIElement._UIscale;
		_y = _param._y * UIElement._UIscale;
		_texBG = texBG;
		_sizeButton = sizeButton;
		_richText = gu.IsRichText(_text);
		_iterations = iterations;
		_blurSpread = blurSpread;
		
		// The foreground texture is loaded by name on first use when only its name is set.
		if(_param._texFG == null && _param._texFGName != null && _param._texFGName.IsValid())
		{
			_param._texFG = (Texture)wwwManager.Load(_param._texFGName.GetBundle(null), _param._texFGName._name, wwwLoadType.Texture);
		}
		
		// Moves the origin up and left by 5% of the font size, which is 1 pixel at size 20, when a
		// foreground or a drop shadow is used.
		if(_param._texFG != null || _param._fontShadow == fontShadow.Shadow || _param._fontShadow == fontShadow.ShadowOutline)
		{
			float gap = 0.05f * _fontSize;
			_x -= gap;
			_y -= gap;
		}
		
		// Right-aligned italic text moves left by half the font size. Other styles move inward by
		// an eighth: at size 24 that is 12 and 3 pixels.
		if(_param._fontStyle == FontStyle.BoldAndItalic || _param._fontStyle == FontStyle.Italic)
		{
			if(_param._textAlign == TextAnchor.UpperRight || _param._textAlign == TextAnchor.MiddleRight || _param._textAlign == TextAnchor.LowerRight)
			{
				_x -= _fontSize >> 1;
			}
		}
		else
		{
			if(_param._textAlign == TextAnchor.UpperRight || _param._textAlign == TextAnchor.MiddleRight || _param._textAlign == TextAnchor.LowerRight)
			{
				_x -= _fontSize >> 3;
			}
			else
			if(_param._textAlign == TextAnchor.UpperLeft || _param._textAlign == TextAnchor.MiddleLeft || _param._textAlign == TextAnchor.LowerLeft)
			{
				_x += _fontSize >> 3;
			}
		}
		
		// A width of 0 means the background's own size is used.
		if(bgW == 0 && _texBG != null)
		{
			bgW = _texBG.width;
			bgH = _texBG.height;
		}
		
		int textW, textH;
		
		// Measures the text by counting visible characters per line and lines split at '\n'. For
		// rich text, characters from '<' to '>' are not counted.
		if(_sizeButton == false || _texBG == null)
		{
			int max_w = 0, cur_w = 0;
			int cur_h = 1;
			bool rt = false;
			for (int i=0, cnt=_text.Length; i<cnt; ++i)
			{
				if(_richText && _text[i] == '<')
				{
					rt = true;
				}
				else if(_richText && _text[i] == '>')
				{
					rt = false;
				}
				else if(_text[i] == '\n')
				{
					if(max_w < cur_w)
						max_w = cur_w;
					cur_w = 0;
					cur_h++;
				}
				else if(rt == false)
				{
					cur_w++;
				}
			}
			
			if(max_w < cur_w)
				max_w = cur_w;
			
			// For "ab\ncde" at size 20, max_w is 3 and cur_h is 2. Plain text gives 70 by 55; rich
			// text gets a full font size of padding and gives 80 by 65.
			if(_richText)
			{
				textW = max_w * _fontSize + _fontSize;
				textH = cur_h * _fontSize + _fontSize + (_fontSize >> 2);
			}
			else
			{
				textW = max_w * _fontSize + (_fontSize >> 1);
				textH = cur_h * _fontSize + (_fontSize >> 1) + (_fontSize >> 2);
			}
			
			// A background can only enlarge the measured size, never shrink it.
			if(_texBG != null)
			{
				if(bgW > textW)	textW = bgW;
				if(bgH > textH)	textH = bgH;
			}
			
			// For multi-line text with a default font scale other than 1, either the font shrinks
			// by the inverse scale or each extra line adds one font height.
			if(cur_h > 1 && gu._defFontScale != 1f)
			{
				if(param._enableMLScale == false)
				{
					_fontSize = (int)(1f / gu._defFontScale * _fontSize);
				}
				else
				{
					textH = textH + (cur_h-1) * _fontSize;
				}
			}
		}
		else
		{
			textW = bgW;
			textH = bgH;
		}
		
		// Right-aligned italic text is widened by a quarter, for example from 80 to 100.
		if(_param._fontStyle == FontStyle.BoldAndItalic || _param._fontStyle == FontStyle.Italic)
		{
			if(_param._textAlign == TextAnchor.UpperRight || _param._textAlign == TextAnchor.MiddleRight || _param._textAlign == TextAnchor.LowerRight)
			{
				textW += textW >> 2;
			}
		}
		
		// OnGUI draws into _rtSrc using _rtDst's size, so both are created the same size.
		_rtSrc = new RenderTexture(textW, textH, 0, _rtFormat);
		_rtDst = new RenderTexture(textW, textH, 0, _rtFormat);
	}

	static void CreateMaterials()
	{
		// Shaders come from shaderManager. Each material is made only if it is still null and is
		// flagged DontSave.
		_shaderBlur = shaderManager._shader[(int)shaderType.EffectBlur];
		_shaderGlow = shaderManager._shader[(int)shaderType.EffectOuterGlow];
		_shaderGlowEx = shaderManager._shader[(int)shaderType.EffectOuterGlowEx];
		
		if(_mtrlBlur == null)
		{
			_mtrlBlur = new Material(_shaderBlur);
			_mtrlBlur.hideFlags = HideFlags.DontSave;
		}
		
		if(_mtrlText == null)
		{
			_mtrlText = new Material(_shaderGlow);
			_mtrlText.hideFlags = HideFlags.DontSave;
		}
		
		if(_mtrlTextEx == null)
		{
			_mtrlTextEx = new Material(_shaderGlowEx);
			_mtrlTextEx.hideFlags = HideFlags.DontSave;
		}
	}
	
	/// <summary>
	/// Requires image effects and render textures. If ARGB32 is unavailable it tries ARGB4444 and
	/// then ARGBHalf, storing whichever works.
	/// </summary>
	static bool CheckSupport()
	{
		if(SystemInfo.supportsImageEffects == false || SystemInfo.supportsRenderTextures == false)
			return false;
		
		if(SystemInfo.SupportsRenderTextureFormat(_rtFormat) == false)
		{
			if(SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB4444))
				_rtFormat = RenderTextureFormat.ARGB4444;
			else if(SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf))
				_rtFormat = RenderTextureFormat.ARGBHalf;
			else
				return false;
		}
		
		return true;
	}
	
	public void FourTapCone (RenderTexture src, RenderTexture dst, int iteration, float shadowX, float shadowY)
	{
		// The four taps sit at the square's corners at distance off. With _blurSpread at 0, off
		// stays 0.5 for every pass. The shadow values shift every tap together.
		float off = 0.5f + iteration * _blurSpread;
		Graphics.BlitMultiTap (src, dst, _mtrlBlur,
			new Vector2(-off-shadowX, -off+shadowY),
			new Vector2(-off-shadowX,  off+shadowY),
			new Vector2( off-shadowX,  off+shadowY),
			new Vector2( off-shadowX, -off+shadowY)
		);
	}
	
	void DownSample4x (RenderTexture src, RenderTexture dst)
	{
		// Samples corners one unit away while blitting to the half-size target.
		float off = 1f;
		Graphics.BlitMultiTap (src, dst, _mtrlBlur,
			new Vector2(-off, -off),
			new Vector2(-off,  off),
			new Vector2( off,  off),
			new Vector2( off, -off)
		);
	}
	
	void Make(RenderTexture src, RenderTexture dst)
	{
		// For None and Outline, the background and text are drawn directly into dst.
		if(_param._fontShadow == fontShadow.None || _param._fontShadow == fontShadow.Outline)
		{
			// render to dst from src
			Graphics.SetRenderTarget(dst);
			GL.Clear (false, true, gu._colorWhiteA0);
			
			gu.drawTexture(_texBG, new Rect(0, -0.5f, dst.width, dst.height), gu._colorWhite, true, false);
			
			gu.DrawText(_text, new Rect(0, 0, dst.width, dst.height), _x, _y, _fontSize, _param._textAlign,
						_param._fgColor, _param._fontType, _param._fontStyle, _richText, true);
			
			Graphics.SetRenderTarget(null);
		}
		else
		{
			// downsample
			int	rtW = src.width >> 1;
			int	rtH = src.height >> 1;
			RenderTexture rtSrc = RenderTexture.GetTemporary(rtW, rtH, 0);
			DownSample4x(src, rtSrc);
			
			// down+blur
			float	shadowX = 0f, shadowY = 0f;
			// The offset grows with font size: size 20 gives 0.3. Bottom and top shadows use half
			// that amount, with opposite signs.
			if(_param._fontShadow == fontShadow.Shadow || _param._fontShadow == fontShadow.ShadowOutline)
				shadowX = shadowY = 0.2f + 0.005f * _fontSize;
			if(_param._fontShadow == fontShadow.ShadowBottom)
				shadowY = (0.2f + 0.005f * _fontSize) * 0.5f;
			if(_param._fontShadow == fontShadow.ShadowTop)
				shadowY = (-(0.2f + 0.005f * _fontSize)) * 0.5f;
			// Each pass blurs into a new temporary and releases the previous one, so only one
			// blurred texture remains.
			for (int i = 0; i < _iterations; i++)
			{
				RenderTexture rtFourTap = RenderTexture.GetTemporary(rtW, rtH, 0);
				FourTapCone(rtSrc, rtFourTap, i, shadowX, shadowY);
				RenderTexture.ReleaseTemporary(rtSrc);
				rtSrc = rtFourTap;
			}
			
			// render to dst from src blur
			Graphics.SetRenderTarget(dst);
			GL.Clear (false, true, gu._colorWhiteA0);
			
			// The Ex material is used when a background texture must be blended in.
			Material	mtrl = (_texBG==null) ? _mtrlText : _mtrlTextEx;
			
			mtrl.SetTexture("_MainTex", src);
			mtrl.SetTexture("_texFG",	(_param._texFG!=null) ? _param._texFG : src);
			mtrl.SetTexture("_GlowTex",	rtSrc);
			mtrl.SetVector("_fgColor",	(_param._texFG!=null) ? gu._colorWhite : _param._fgColor);
			
			// The background colour's alpha is raised by 0.2 and capped at 1, so 0.9 becomes 1.
			if(_param._texFG != null || _param._fontShadow == fontShadow.Shadow || _param._fontShadow == fontShadow.ShadowOutline)
			{
				gu._tmpC = _param._bgColor;
				gu._tmpC.a = gu._tmpC.a + 0.2f;
				if(gu._tmpC.a > 1f)	gu._tmpC.a = 1f;
				mtrl.SetVector("_bgColor",	(Vector4)(gu._tmpC));
			}
			else
				mtrl.SetVector("_bgColor",	(Vector4)(_param._bgColor));
			
			if(_texBG != null)
				mtrl.SetTexture("_texBG", _texBG);

			mtrl.color = gu._colorWhite;
			gu.drawTexture(src, new Rect(0, -0.5f, dst.width, dst.height), mtrl);

			// destination
			Graphics.SetRenderTarget(null);
			// The final blurred temporary is released only after the composite has been drawn.
			RenderTexture.ReleaseTemporary(rtSrc);
		}
	}
	
	void OnGUI()
	{
		bool		beginEvent = false;
		
		// Only Repaint does the rendering; a Layout event just sets the depth.
		if (Event.current.type == EventType.Repaint)	beginEvent = true;
		if(Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)	return;
		
		GUI.depth = gu.GetLayer(UILayer.Layer00);
		
		if(beginEvent && _rtSrc != null)
		{
			GUI.matrix = Matrix4x4.Scale(new Vector3(UIElement._screenW / _rtDst.width, UIElement._screenH / _rtDst.height, 1f));
			
			// With no shadow, _rtSrc stays unwritten because Make draws straight into dst.
			if((int)_param._fontShadow != (int)fontShadow.None)
			{
				Graphics.SetRenderTarget(_rtSrc);
				GL.Clear (false, true, gu._colorWhiteA0);
				
				gu._tmpR.x = 0f;
				gu._tmpR.y = 0f;
				gu._tmpR.width = _rtDst.width;
				gu._tmpR.height = _rtDst.height;
				
				// Draws half-alpha copies of the text at offsets from -s to +s on both axes, where
				// s is twice the UI scale truncated. It skips the centre row and column, so s = 2
				// draws 16 copies around the main text.
				if(_param._fontShadow == fontShadow.Outline || _param._fontShadow == fontShadow.ShadowOutline || _param._fontShadow == fontShadow.GlowOutline)
				{
					Color	c = _param._fgColor;
					c.a = 0.5f;
					
					int		s = (int)(UIElement._UIscale * 2f);
					int		range = s * 2;
					float	offset = s;
					for (int ix=0; ix<=range; ++ix)
					{
						for (int iy=0; iy<=range; ++iy)
						{
							if(ix != s && iy != s)
								gu.DrawText(_text, gu._tmpR, _x-offset+ix, _y-offset+iy, _fontSize, _param._textAlign, c, _param._fontType, _param._fontStyle, _richText, true);
						}
					}
				}
				
				gu.DrawText(_text, gu._tmpR, _x, _y, _fontSize, _param._textAlign, _param._fgColor, _param._fontType, _param._fontStyle, _richText, true);
				
				// When _calcSize is set, the label size is measured with gu._FontStyle's font,
				// size and style and stored on the element.
				if(_param._calcSize)
				{
					GUI.skin.label.font 		= gu._FontStyle.font;
					GUI.skin.label.fontSize 	= gu._FontStyle.fontSize;
					GUI.skin.label.fontStyle	= gu._FontStyle.fontStyle;

					_param._size = GUI.skin.label.CalcSize(new GUIContent(_text));
				}
			}
			
			Make(_rtSrc, _rtDst);
			GUI.matrix = Matrix4x4.identity;

			// Only the source is released. _rtDst stays alive because the cache and callers hold
			// it.
			if(_rtSrc != null)
			{
				_rtSrc.Release();
				_rtSrc = null;
			}
			
			// Only this component is removed, so each component renders exactly once.
			DestroyImmediate(this);
		}
	}
}
