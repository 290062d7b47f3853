/*
 * Wraps the materials of one renderer in Mtrl entries and switches them between shader variants
 * (quality level, dissolve, colored, alpha, matcap), render-queue offsets and emission state.
 * Every per-object call fans out to each entry and does nothing when no materials list was built.
 * Init must run first, either directly or through the overload that also stores the owning
 * charBase, skinned renderer and particle system. A static pass walks the live instances to
 * reapply the saved shader option. Visibility callbacks keep the owner's visible counter in step
 * and briefly leave updateWhenOffscreen on after the object leaves view.
 */
using UnityEngine;

public class objVisible : MonoBehaviour
{
	/// <summary>
	/// Unless enforced, nothing happens when the saved option already equals shaderMode. Each
	/// material is first reset to its original shader and type so levels do not stack. Modes 0 and
	/// 1 then apply SetShaderLevel, while higher modes keep the originals. Materials flagged as
	/// matcap are converted again with the object's stored matcap type. Flare, bloom and ambient
	/// are then refreshed from the saved option.
	/// </summary>
	static public void SetShaderLevelAll(int shaderMode, bool enforced)
	{
		if(enforced == false && SaveData._optShader == (byte)shaderMode)
			return;

		SaveData._optShader = (byte)shaderMode;

		// FindObjectsOfType returns only active objects, so inactive instances are not touched by
		// this pass.
		objVisible[] ary = FindObjectsOfType(typeof(objVisible)) as objVisible[];
		foreach(objVisible val in ary)
		{
			if(val._mtrl == null)
				continue;

			for(int i = 0, max = val._mtrl.Length; i < max; ++i)
			{
				val._mtrl[i]._mtrl.shader = val._mtrl[i]._orgShader;
				val._mtrl[i]._shaderType = val._mtrl[i]._orgShaderType;
			}

			if(shaderMode <= 1)				// for my custom rendering
			{
				val.SetShaderLevel(shaderMode);
			}

			if(val._matCapType != 0)
			{
				for(int i = 0, max = val._mtrl.Length; i < max; ++i)
				{
					if(val._mtrl[i]._changedMatCap == true)
					{
						val._mtrl[i]._changedMatCap = false;
						val._mtrl[i].Default2MatCapShader(val._matCapType);
					}
				}
			}
		}

		CameraBase.SetFlareEnableAll();
		CameraBase.SetBloomEnableAll();

        gu.SetAmbient((int)SaveData._optShader);
	}

	/// <summary>
	/// Only materials whose recorded shader type is one of the listed bumped variants lose their
	/// normal map. The _BumpMap slot is emptied before the texture asset is unloaded, so the
	/// material no longer points at it.
	/// </summary>
	public void UnloadExtraTexture()
	{
		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
			{
				if(	mtrl._shaderType == shaderType.BumpedDiffuse ||
					mtrl._shaderType == shaderType.BumpedSpecular ||
					mtrl._shaderType == shaderType.BumpedDiffuseAlphaBlend ||
					mtrl._shaderType == shaderType.BumpedDiffuseAlphaTest ||
					mtrl._shaderType == shaderType.BumpedDiffuse_Rim ||
					mtrl._shaderType == shaderType.BumpedSpecular_Rim ||
					mtrl._shaderType == shaderType.BumpedDiffuseAlphaBlend_Rim ||
					mtrl._shaderType == shaderType.BumpedDiffuseAlphaTest_Rim ||
					mtrl._shaderType == shaderType.BumpedDiffuseAlphaTest2Side_Rim ||
					mtrl._shaderType == shaderType.Mobile_BumpedDiffuse ||
					mtrl._shaderType == shaderType.Mobile_BumpedSpecular ||
					mtrl._shaderType == shaderType.Mobile_BumpedSpecular1Light ||
					mtrl._shaderType == shaderType.Mobile_BumpedDiffuse_Rim ||
					mtrl._shaderType == shaderType.Mobile_BumpedSpecular_Rim ||
					mtrl._shaderType == shaderType.Mobile_BumpedSpecular1Light_Rim)
				{
					Texture normalTex = mtrl._mtrl.GetTexture("_BumpMap");
					if(normalTex != null)
					{
						mtrl._mtrl.SetTexture("_BumpMap", null);
						Resources.UnloadAsset(normalTex);
						normalTex = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// One Mtrl is built per entry of renderer.materials. Without a renderer, _mtrl stays null and
	/// all later per-material calls do nothing. When the graphics shader level is below 20 or the
	/// saved shader option is 0, the object drops to level 0 at once. Normal maps are also unloaded
	/// in that case unless option_win._support2 is set.
	/// </summary>
	public void Init()
	{
		_renderer = gameObject.GetComponent<Renderer>();
		if(_renderer != null)
		{
			_mtrl = new Mtrl[_renderer.materials.Length];
			for(int i = 0, max = _mtrl.Length; i < max; ++i)
			{
				_mtrl[i] = new Mtrl();
				_mtrl[i].Init(_renderer.materials[i]);
			}
		}

		if(uim._graphicsShaderLevel < 20 || SaveData._optShader < 1)
		{
			if(option_win._support2 == false)
				UnloadExtraTexture();
			SetShaderLevel(0);
		}
	}

	/// <summary>
	/// The owner and particle system are stored before the shared Init. _skinned may be null, and
	/// the visibility code checks for that.
	/// </summary>
	public void Init(charBase obj, ParticleSystem p)
	{
		_obj = obj;
		_skinned = gameObject.GetComponent<SkinnedMeshRenderer>();
		_particleSys = p;
		Init();
	}

	public void SetShaderLevel(int level)
	{
		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
				mtrl.SetShaderLevel(level);
		}
	}

	/// <summary>
	/// This and the following shader-switch methods return early when the object is inactive in the
	/// hierarchy, so a switch requested while it is hidden is not applied.
	/// </summary>
	public void Dissolve2DefaultShader()
	{
		if(gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
				mtrl.Dissolve2DefaultShader();
		}
	}

	public void Default2DissolveShader()
	{
		if(gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
				mtrl.Default2DissolveShader();
		}
	}

	public void UpdateDissolve(Color curColor, float dPow)
	{
		if(gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
				mtrl.UpdateDissolve(curColor, dPow);
		}
	}

	public void Colored2DefaultShader()
	{
		if(gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
				mtrl.Colored2DefaultShader();
		}
	}

	public void Default2ColoredShader()
	{
		if(gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
				mtrl.Default2ColoredShader();
		}
	}

	public void UpdateColored(Color curColor)
	{
		if(gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
				mtrl.UpdateColored(curColor);
		}
	}

	public void Alphad2DefaultShader()
	{
		if(gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
				mtrl.Alphad2DefaultShader();
		}
	}

	public void Default2AlphadShader()
	{
		if(gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
				mtrl.Default2AlphadShader();
		}
	}

	/// <summary>
	/// Alpha below one 8-bit step (1/255) deactivates the object once, as recorded in _alphaZero. A
	/// later call with visible alpha reactivates it before forwarding the color. There is no active
	/// check here, which is what lets this call bring the object back.
	/// </summary>
	public void UpdateAlpha(Color curColor)
	{
		if(curColor.a < (1f/255f))
		{
			if(_alphaZero == false)
			{
				gameObject.SetActive(false);
				_alphaZero = true;
			}
		}
		else
		{
			if(_alphaZero == true)
			{
				gameObject.SetActive(true);
				_alphaZero = false;
			}

			if(_mtrl != null)
			{
				foreach(Mtrl mtrl in _mtrl)
					mtrl.UpdateAlpha(curColor);
			}
		}
	}

	/// <summary>
	/// Passing inactive as true applies the switch even to objects that are inactive in the
	/// hierarchy.
	/// </summary>
	public void MatCap2DefaultShader(bool inactive)
	{
		if(inactive == false && gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
				mtrl.MatCap2DefaultShader();
		}
	}

	public void Default2MatCapShader(bool inactive)
	{
		if(inactive == false && gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
			{
				// The matcap type is chosen on first use: 2 when the object name contains "C_WEP",
				// otherwise 1. SetShaderLevelAll reuses the stored value.
				if(_matCapType == 0)
				{
					if(gameObject.name.Contains("C_WEP"))
						_matCapType = 2;
					else
						_matCapType = 1;
				}
				mtrl.Default2MatCapShader(_matCapType);
			}
		}
	}

	/// <summary>
	/// The offset is always added to the material's original queue rather than the current one, so
	/// repeated calls do not accumulate: an original of 3000 with queue 10 gives 3010 every time.
	/// With alpha true only the listed transparent shader types move, while with alpha false every
	/// material does.
	/// </summary>
	public void SetRenderQueue(int queue, bool alpha = true)
	{
		if(gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
			{
				if(alpha == false)
				{
					mtrl._mtrl.renderQueue = mtrl._orgQueue + queue;
				}
				else
				{
					if(mtrl._shaderType == shaderType.DiffuseAlpha ||
						mtrl._shaderType == shaderType.DiffuseAlpha_Rim ||
						mtrl._shaderType == shaderType.DiffuseAlpha2side ||
						mtrl._shaderType == shaderType.DiffuseAlpha2side_Rim ||
						mtrl._shaderType == shaderType.DiffuseAlpha2pass ||
						mtrl._shaderType == shaderType.DiffuseAlpha2pass_Rim ||
						mtrl._shaderType == shaderType.BumpedDiffuseAlphaBlend ||
						mtrl._shaderType == shaderType.BumpedDiffuseAlphaBlend_Rim ||
						mtrl._shaderType == shaderType.BumpedDiffuseAlphaTest ||
						mtrl._shaderType == shaderType.BumpedDiffuseAlphaTest_Rim ||
						mtrl._shaderType == shaderType.BumpedDiffuseAlphaTest2Side_Rim)
					{
						mtrl._mtrl.renderQueue = mtrl._orgQueue + queue;
					}
				}
			}
		}

	}

	public void DefaultRenderQueue()
	{
		if(gameObject.activeInHierarchy == false)
			return;

		if(_mtrl != null)
		{
			foreach(Mtrl mtrl in _mtrl)
				mtrl._mtrl.renderQueue = mtrl._orgQueue;
		}
	}

	/// <summary>
	/// Emission changes only when the value differs from the last one, and after -1 has been passed
	/// every later call returns early. Positive values enable emission, and zero or negative values
	/// disable it.
	/// </summary>
	public void SetParticleEmit(int emit)
	{
		if(_emit == -1 || _emit == emit)
			return;

		_emit = emit;
		if(_particleSys)
			_particleSys.enableEmission = (_emit > 0 ? true : false);
	}

	/// <summary>
	/// Repeated callbacks while already visible are ignored, so the owner's counter rises once per
	/// transition.
	/// </summary>
	void OnBecameVisible()
	{
		if(_visible == true)
			return;

		_visible = true;

		if(_obj != null)
			++_obj._visible;

		if(_skinned && _skinned.updateWhenOffscreen == true)
			_skinned.updateWhenOffscreen = false ;		// GPU_SKINNING!
	}

	/// <summary>
	/// On leaving view from a visible state, the skinned renderer is set to update offscreen and
	/// _setUpdateWhenOffscreen marks that this just happened. The owner's counter is decremented on
	/// every call.
	/// </summary>
	void OnBecameInvisible()
	{
		if(_visible == true)
		{
			_setUpdateWhenOffscreen = true;
			if(_skinned && _skinned.updateWhenOffscreen == false)
				_skinned.updateWhenOffscreen = true;			// GPU_SKINNING!
		}
		else
		{
			if(_skinned && _skinned.updateWhenOffscreen == true)
				_skinned.updateWhenOffscreen = false;			// GPU_SKINNING!
		}

		_visible = false;

		if(_obj != null)
			--_obj._visible;
	}

	/// <summary>
	/// After the object becomes invisible, the first Update only clears the mark and the next one
	/// turns updateWhenOffscreen off, so offscreen updating lasts about one frame.
	/// </summary>
	void Update()
	{
		if(_visible == false)
		{
			if(_setUpdateWhenOffscreen == false && _skinned && _skinned.updateWhenOffscreen == true)
				_skinned.updateWhenOffscreen = false ;		// GPU_SKINNING!

			_setUpdateWhenOffscreen = false;
		}
	}

	[System.NonSerialized]
	public charBase				_obj;
	[System.NonSerialized]
	public Renderer				_renderer;
	[System.NonSerialized]
	public Mtrl[]				_mtrl;
	[System.NonSerialized]
	public SkinnedMeshRenderer	_skinned;
	[System.NonSerialized]
	public ParticleSystem		_particleSys;

	[System.NonSerialized]
	public int					_matCapType;

	/// <summary>
	/// _emit starts at 1, so a first SetParticleEmit(1) changes nothing.
	/// </summary>
	private int					_emit = 1;

	private bool				_visible;
	private bool				_setUpdateWhenOffscreen;

	private bool				_alphaZero;
}
