/*
 * Wraps one Unity Material and swaps its shader or writes its colour properties to run
 * per-material effects: quality-level downgrades, dissolve, colour tint, alpha fade and MatCap.
 * Init must run first; it classifies the material by its shader name into a shaderType and saves
 * the starting colour, rim brightness and render queue that later restores write back. Each effect
 * is a pair of methods guarded by its own flag: Default2X sets the flag, captures the current
 * shader into _defShader if none is held yet, and usually switches to a shader taken from
 * shaderManager._shader by shaderType index, while X2Default clears the flag and restores.
 * UpdateDissolve, UpdateColored and UpdateAlpha do nothing unless their flag is set, and otherwise
 * multiply _orgColor by the given colour into the material. All effects share the single
 * _defShader slot, so whichever effect swaps first decides which shader every later restore puts
 * back.
 */
using UnityEngine;

public class Mtrl {
	/// <summary>
	/// The material every method reads and writes; Init sets it, and every other method uses it, so
	/// Init must run before any of them.
	/// </summary>
	public Material _mtrl = null;
	/// <summary>
	/// Shader the material had when Init ran. SetShaderLevel branches on its name rather than on
	/// _shaderType, so each call starts from the same original case however often it is repeated.
	/// </summary>
	public Shader _orgShader = null;
	/// <summary>
	/// Read from _Color in Init for the Unlit and Legacy types; every other type keeps
	/// gu._colorWhite. The Update methods multiply it by the frame's colour, and the restore
	/// methods write it back unchanged.
	/// </summary>
	public Color _orgColor;
	/// <summary>
	/// Read from _RimBright in Init only for the Rim variants and otherwise left at 0. It is
	/// rewritten after each swap to a shader with a rim term, and halved for MatCap.
	/// </summary>
	public float _orgRim = 0.0f;
	public int _orgQueue = 0;

	/// <summary>
	/// Shader to restore when an effect ends. It is filled only while null, by whichever Default2X
	/// method swaps first, and nothing here clears it, so later effects reuse that same value.
	/// </summary>
	public Shader _defShader = null;

	/// <summary>
	/// Classification that every effect method branches on. SetShaderLevel can lower it to a
	/// cheaper type, after which the effects pick their shaders for the lowered type.
	/// </summary>
	public shaderType _shaderType;
	/// <summary>
	/// Copy of _shaderType taken at the end of Init, before SetShaderLevel can change it.
	/// </summary>
	public shaderType _orgShaderType;

	/// <summary>
	/// Effect flags. Each is set by its Default2X method and cleared by its X2Default method, so
	/// calling either one twice does nothing the second time. The flags are independent, so several
	/// effects can be active at once while sharing _defShader.
	/// </summary>
	public bool _changedColor = false;
	public bool _changedAlpha = false;
	public bool _changedMatCap = false;

	/// <summary>
	/// Same flag scheme for the dissolve pair; UpdateDissolve writes nothing while it is false.
	/// </summary>
	public bool _dissolve = false;

	//...constructor
	public Mtrl ()
	{
	}

	/// <summary>
	/// Classifies mtrl by exact, case-sensitive comparison of its shader name, and the chain stops
	/// at the first match. Unlit and Legacy types read _Color into _orgColor, and Rim variants also
	/// read _RimBright. A name that matches no branch leaves _shaderType as it was before the call,
	/// which on a fresh object is the enum's zero value.
	/// </summary>
	public Material Init(Material mtrl)
	{
		this._mtrl = mtrl;
		// Saved before any swap so SetShaderLevel can keep branching on the original name after
		// the material's shader has changed.
		this._orgShader = this._mtrl.shader;
		// Default for the branches that do not read _Color: Mobile, Particles and unmatched names.
		this._orgColor = gu._colorWhite;
		this._orgQueue = this._mtrl.renderQueue;

		// Some types accept two spellings, a bare name and a Transparent/ name, and both map to
		// one type.
		if(this._orgShader.name == "Unlit/unlit_Color")
		{			
			this._shaderType = shaderType.UnlitTexture;
			this._orgColor = this._mtrl.GetColor("_Color");
		}
		//...Legacy Shaders/
		else if(this._orgShader.name == "Diffuse")
		{
			this._shaderType = shaderType.Diffuse;
			this._orgColor = this._mtrl.GetColor("_Color");
		}
		else if(this._orgShader.name == "Diffuse Rim")
		{
			this._shaderType = shaderType.Diffuse_Rim;
			this._orgColor = this._mtrl.GetColor("_Color");
			// Only Rim shaders have _RimBright read here. The restore methods write _orgRim back
			// only for Rim types, so the 0 kept by other types is never written by those methods.
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "DiffuseAlpha" || this._orgShader.name == "Transparent/Diffuse")
		{
			this._shaderType = shaderType.DiffuseAlpha;
			this._orgColor = this._mtrl.GetColor("_Color");
		}
		else if(this._orgShader.name == "DiffuseAlpha Rim" || this._orgShader.name == "Transparent/Diffuse Rim")
		{
			this._shaderType = shaderType.DiffuseAlpha_Rim;
			this._orgColor = this._mtrl.GetColor("_Color");
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "Transparent/Cutout/Diffuse")
		{
			this._shaderType = shaderType.DiffuseAlphaTest;
			this._orgColor = this._mtrl.GetColor("_Color");
		}
		else if(this._orgShader.name == "Diffuse2side")
		{
			this._shaderType = shaderType.Diffuse2side;
			this._orgColor = this._mtrl.GetColor("_Color");
		}
		else if(this._orgShader.name == "Diffuse2side Rim")
		{
			this._shaderType = shaderType.Diffuse2side_Rim;
			this._orgColor = this._mtrl.GetColor("_Color");
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "DiffuseAlpha2side")
		{
			this._shaderType = shaderType.DiffuseAlpha2side;
			this._orgColor = this._mtrl.GetColor("_Color");
		}
		else if(this._orgShader.name == "Transparent/Diffuse 2Side Rim")
		{
			this._shaderType = shaderType.DiffuseAlpha2side_Rim;
			this._orgColor = this._mtrl.GetColor("_Color");
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "Transparent/Diffuse_2Pass_ATest")
		{
			this._shaderType = shaderType.DiffuseAlpha2pass;
			this._orgColor = this._mtrl.GetColor("_Color");
		}
		else if(this._orgShader.name == "Transparent/Diffuse_2Pass_ATest Rim")
		{
			this._shaderType = shaderType.DiffuseAlpha2pass_Rim;
			this._orgColor = this._mtrl.GetColor("_Color");
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "Bumped Diffuse")
		{
			this._shaderType = shaderType.BumpedDiffuse;
			this._orgColor = this._mtrl.GetColor("_Color");
		}
		else if(this._orgShader.name == "Bumped Diffuse Rim")
		{
			this._shaderType = shaderType.BumpedDiffuse_Rim;
			this._orgColor = this._mtrl.GetColor("_Color");
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "Bumped Specular")
		{
			this._shaderType = shaderType.BumpedSpecular;
			this._orgColor = this._mtrl.GetColor("_Color");
		}
		else if(this._orgShader.name == "Bumped Specular Rim")
		{
			this._shaderType = shaderType.BumpedSpecular_Rim;
			this._orgColor = this._mtrl.GetColor("_Color");
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "Transparent/Bumped Diffuse")
		{
			this._shaderType = shaderType.BumpedDiffuseAlphaBlend;
			this._orgColor = this._mtrl.GetColor("_Color");
		}
		else if(this._orgShader.name == "Transparent/Bumped Diffuse Rim")
		{
			this._shaderType = shaderType.BumpedDiffuseAlphaBlend_Rim;
			this._orgColor = this._mtrl.GetColor("_Color");
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "Transparent/Cutout/Bumped Diffuse")
		{
			this._shaderType = shaderType.BumpedDiffuseAlphaTest;
			this._orgColor = this._mtrl.GetColor("_Color");
		}
		else if(this._orgShader.name == "Transparent/Cutout/Bumped Diffuse Rim")
		{
			this._shaderType = shaderType.BumpedDiffuseAlphaTest_Rim;
			this._orgColor = this._mtrl.GetColor("_Color");
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "Transparent/Cutout/Bumped Diffuse 2Side Rim")
		{
			this._shaderType = shaderType.BumpedDiffuseAlphaTest2Side_Rim;
			this._orgColor = this._mtrl.GetColor("_Color");
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		//.../Legacy Shaders
		//...Mobile/
		else if(this._orgShader.name == "Mobile/Diffuse")
		{
			this._shaderType = shaderType.Mobile_Diffuse;
			// Mobile types set the material's main colour to gu._colorWhite instead of reading it,
			// so _orgColor stays gu._colorWhite and the Update methods write curColor times that
			// value.
			this._mtrl.color = gu._colorWhite;
		}
		else if(this._orgShader.name == "Mobile/Diffuse Rim")
		{
			this._shaderType = shaderType.Mobile_Diffuse_Rim;
			this._mtrl.color = gu._colorWhite;
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "Mobile/Bumped Diffuse")
		{
			this._shaderType = shaderType.Mobile_BumpedDiffuse;
			this._mtrl.color = gu._colorWhite;
		}
		else if(this._orgShader.name == "Mobile/Bumped Diffuse Rim")
		{
			this._shaderType = shaderType.Mobile_BumpedDiffuse_Rim;
			this._mtrl.color = gu._colorWhite;
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "Mobile/Bumped Specular")
		{
			this._shaderType = shaderType.Mobile_BumpedSpecular;
			this._mtrl.color = gu._colorWhite;
		}
		else if(this._orgShader.name == "Mobile/Bumped Specular Rim")
		{
			this._shaderType = shaderType.Mobile_BumpedSpecular_Rim;
			this._mtrl.color = gu._colorWhite;
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		else if(this._orgShader.name == "Mobile/Bumped Specular (1 Directional Light)")
		{
			this._shaderType = shaderType.Mobile_BumpedSpecular1Light;
			this._mtrl.color = gu._colorWhite;
		}
		else if(this._orgShader.name == "Mobile/Bumped Specular (1 Directional Light) Rim")
		{
			this._shaderType = shaderType.Mobile_BumpedSpecular1Light_Rim;
			this._mtrl.color = gu._colorWhite;
			this._orgRim = this._mtrl.GetFloat("_RimBright");
		}
		//...Particles/
		else if(this._orgShader.name == "Particles/Additive")
		{
			// Both particle shader names map to one type and no colour is read. For this type
			// UpdateAlpha writes _TintColor instead of _Color.
			this._shaderType = shaderType.Particles_Additive;
		}
		else if(this._orgShader.name == "Particles/Additive Simple")
		{
			this._shaderType = shaderType.Particles_Additive;
		}
		//...Mobile/
		else if(this._orgShader.name == "Mobile/VertexLit (Only Directional Lights)")
		{
		}

		// Records the classification before SetShaderLevel can overwrite _shaderType.
		this._orgShaderType = this._shaderType;

		return null;
	}

	/// <summary>
	/// Picks a cheaper shader for a quality level by branching on the original shader name. Traced
	/// through the branches, level 0 drops normal maps, specular and rim: opaque bumped types
	/// become Mobile_Diffuse, and transparent bumped types become DiffuseAlpha or DiffuseAlphaTest.
	/// Level 1 drops only the rim term, and level 2 assigns nothing. Each change also rewrites
	/// _shaderType, so the effect methods use the lowered type. For example, "Bumped Specular Rim"
	/// becomes BumpedSpecular at level 1 and Mobile_Diffuse at level 0.
	/// </summary>
	public void SetShaderLevel(int level)
	{
		// Names with no rim term and no cheaper counterpart in this method keep their shader at
		// every level: unlit, non-bumped alpha, 2side and Mobile/Diffuse.
		if(this._orgShader.name == "Unlit/unlit_Color")
		{			
		}
		//...Legacy Shaders/
		else if(this._orgShader.name == "Diffuse")
		{
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				// The shader array is indexed by the enum's integer value, so
				// shaderManager._shader must hold the shaders in shaderType order.
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Diffuse Rim")
		{
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
				this._shaderType = shaderType.Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "DiffuseAlpha" || this._orgShader.name == "Transparent/Diffuse")
		{
		}
		else if(this._orgShader.name == "DiffuseAlpha Rim" || this._orgShader.name == "Transparent/Diffuse Rim")
		{
			// For alpha Rim names, levels 0 and 1 both land here, and so does any negative level.
			// The result is the non-rim alpha shader, since this method has no cheaper alpha step.
			if(level <= 1) {
				this._shaderType = shaderType.DiffuseAlpha;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Diffuse2side")
		{
		}
		else if(this._orgShader.name == "Diffuse2side Rim")
		{
			if(level <= 1) {
				this._shaderType = shaderType.Diffuse2side;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "DiffuseAlpha2side")
		{
		}
		else if(this._orgShader.name == "Transparent/Diffuse 2Side Rim")
		{
			if(level <= 1) {
				this._shaderType = shaderType.DiffuseAlpha2side;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Transparent/Diffuse_2Pass_ATest")
		{
		}
		else if(this._orgShader.name == "Transparent/Diffuse_2Pass_ATest Rim")
		{
			if(level <= 1) {
				this._shaderType = shaderType.DiffuseAlpha2pass;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Bumped Diffuse")
		{
			// For these "== 0" branches a negative level matches nothing, and levels above 2
			// change nothing anywhere in this method.
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Bumped Diffuse Rim")
		{
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
				this._shaderType = shaderType.BumpedDiffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Bumped Specular")
		{
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Bumped Specular Rim")
		{
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
				this._shaderType = shaderType.BumpedSpecular;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Transparent/Bumped Diffuse")
		{
			// Transparent bumped types keep blending at level 0 by falling back to DiffuseAlpha
			// rather than to an opaque shader.
			if(level == 0) {
				this._shaderType = shaderType.DiffuseAlpha;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Transparent/Bumped Diffuse Rim")
		{
			if(level == 0) {
				this._shaderType = shaderType.DiffuseAlpha;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
				this._shaderType = shaderType.BumpedDiffuseAlphaBlend;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Transparent/Cutout/Bumped Diffuse")
		{
			// Cutout bumped types fall back to the non-bumped cutout shader, DiffuseAlphaTest.
			if(level == 0) {
				this._shaderType = shaderType.DiffuseAlphaTest;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Transparent/Cutout/Bumped Diffuse Rim")
		{
			if(level == 0) {
				this._shaderType = shaderType.DiffuseAlphaTest;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
				this._shaderType = shaderType.BumpedDiffuseAlphaTest;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		//.../Legacy Shaders
		//...Mobile/
		else if(this._orgShader.name == "Mobile/Diffuse")
		{
		}
		else if(this._orgShader.name == "Mobile/Diffuse Rim")
		{
			if(level <= 1) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Mobile/Bumped Diffuse")
		{
			// Mobile bumped types without rim have only a level 0 branch, so levels 1 and 2 leave
			// them as they are.
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
		}
		else if(this._orgShader.name == "Mobile/Bumped Diffuse Rim")
		{
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
				this._shaderType = shaderType.Mobile_BumpedDiffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Mobile/Bumped Specular")
		{
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
		}
		else if(this._orgShader.name == "Mobile/Bumped Specular Rim")
		{
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
				this._shaderType = shaderType.Mobile_BumpedSpecular;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
		else if(this._orgShader.name == "Mobile/Bumped Specular (1 Directional Light)")
		{
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
		}
		else if(this._orgShader.name == "Mobile/Bumped Specular (1 Directional Light) Rim")
		{
			if(level == 0) {
				this._shaderType = shaderType.Mobile_Diffuse;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 1) {
				this._shaderType = shaderType.Mobile_BumpedSpecular1Light;
				this._mtrl.shader = shaderManager._shader[(int)_shaderType];
			}
			else if(level == 2) {
			}
		}
	}

	/// <summary>
	/// Ends the dissolve effect by putting _defShader back for every type that has a branch here.
	/// The dissolve texture, emission and power values written on the material stay on it.
	/// </summary>
	public void Dissolve2DefaultShader()
	{
		// The flag is cleared before the swap, so a second call returns at once.
		if(!this._dissolve)
			return;
		else
			this._dissolve = false;

		// Every branch assigns the same _defShader, which is the shader captured by whichever
		// effect swapped first.
		if(this._shaderType == shaderType.UnlitTexture)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Diffuse)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Diffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.DiffuseAlpha)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.DiffuseAlpha_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Diffuse2side)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Diffuse2side_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2side)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2side_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2pass)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2pass_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.BumpedDiffuse)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.BumpedDiffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.BumpedSpecular)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.BumpedSpecular_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest2Side_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular1Light)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular1Light_Rim)
		{
			this._mtrl.shader = this._defShader;
		}
	}

	/// <summary>
	/// Sorts types into dissolve shader families: unlit, diffuse, diffuse alpha, diffuse with
	/// normal map, normal map with specular, and normal-map alpha-test. Each family except unlit
	/// has a _Rim twin that also rewrites _RimBright. Every branch sets the same emission colour,
	/// thickness and pattern texture taken from UIManagerGame._this, so that object must exist
	/// before this is called.
	/// </summary>
	public void Default2DissolveShader()
	{
		// Setting the flag first makes a repeated start call return, so it neither re-randomises
		// the pattern offset nor swaps the shader again.
		if(this._dissolve)
			return;
		else
			this._dissolve = true;
		
		if(this._shaderType == shaderType.UnlitTexture)
		{
			// Captures the pre-dissolve shader only if no other effect already holds one, so a
			// later restore returns the first shader rather than another effect's shader.
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_Unlit2Side];

			this._mtrl.SetColor ("_DissolveEmissionColor", UIManagerGame._this._dissolveEmissionColor);
			this._mtrl.SetFloat ("_DissolveEmissionThickness", -0.05f);
			this._mtrl.SetTexture ("_DissolveTex", UIManagerGame._this._texDissolvePattern);
			// Random.Range with float arguments gives a value from 1 to 10 on each axis, for
			// example (3.7, 8.2). Each material therefore starts its pattern at its own offset.
			this._mtrl.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
		}
		else if(this._shaderType == shaderType.Diffuse || this._shaderType == shaderType.Diffuse2side || this._shaderType == shaderType.Mobile_Diffuse)
		{
			// Diffuse, Diffuse2side and Mobile_Diffuse all share the two-sided diffuse dissolve
			// shader.
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_Diff2Side];

			this._mtrl.SetColor ("_DissolveEmissionColor", UIManagerGame._this._dissolveEmissionColor);
			this._mtrl.SetFloat ("_DissolveEmissionThickness", -0.05f);
			this._mtrl.SetTexture ("_DissolveTex", UIManagerGame._this._texDissolvePattern);
			this._mtrl.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
		}
		else if(this._shaderType == shaderType.Diffuse_Rim || this._shaderType == shaderType.Diffuse2side_Rim || this._shaderType == shaderType.Mobile_Diffuse_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_Diff2Side_Rim];

			this._mtrl.SetColor ("_DissolveEmissionColor", UIManagerGame._this._dissolveEmissionColor);
			this._mtrl.SetFloat ("_DissolveEmissionThickness", -0.05f);
			this._mtrl.SetTexture ("_DissolveTex", UIManagerGame._this._texDissolvePattern);
			this._mtrl.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
			// The rim brightness is written from _orgRim after the swap, so the dissolve shader
			// uses the value read in Init.
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha || this._shaderType == shaderType.DiffuseAlpha2side || this._shaderType == shaderType.DiffuseAlpha2pass)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_DiffAlpha2Side];

			this._mtrl.SetColor ("_DissolveEmissionColor", UIManagerGame._this._dissolveEmissionColor);
			this._mtrl.SetFloat ("_DissolveEmissionThickness", -0.05f);
			this._mtrl.SetTexture ("_DissolveTex", UIManagerGame._this._texDissolvePattern);
			this._mtrl.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
		}
		else if(this._shaderType == shaderType.DiffuseAlpha_Rim || this._shaderType == shaderType.DiffuseAlpha2side_Rim || this._shaderType == shaderType.DiffuseAlpha2pass_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_DiffAlpha2Side_Rim];

			this._mtrl.SetColor ("_DissolveEmissionColor", UIManagerGame._this._dissolveEmissionColor);
			this._mtrl.SetFloat ("_DissolveEmissionThickness", -0.05f);
			this._mtrl.SetTexture ("_DissolveTex", UIManagerGame._this._texDissolvePattern);
			this._mtrl.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedDiffuse || this._shaderType == shaderType.Mobile_BumpedDiffuse)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_DiffNormal2Side];

			this._mtrl.SetColor ("_DissolveEmissionColor", UIManagerGame._this._dissolveEmissionColor);
			this._mtrl.SetFloat ("_DissolveEmissionThickness", -0.05f);
			this._mtrl.SetTexture ("_DissolveTex", UIManagerGame._this._texDissolvePattern);
			// Copies the texture stored under _BumpMap into _NormalMap, the property these
			// dissolve shaders take. The trailing comment lists both names.
			this._mtrl.SetTexture ("_NormalMap", this._mtrl.GetTexture("_BumpMap"));	//_BumpMap, _NormalMap
			this._mtrl.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
		}
		else if(this._shaderType == shaderType.BumpedDiffuse_Rim || this._shaderType == shaderType.Mobile_BumpedDiffuse_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_DiffNormal2Side_Rim];

			this._mtrl.SetColor ("_DissolveEmissionColor", UIManagerGame._this._dissolveEmissionColor);
			this._mtrl.SetFloat ("_DissolveEmissionThickness", -0.05f);
			this._mtrl.SetTexture ("_DissolveTex", UIManagerGame._this._texDissolvePattern);
			this._mtrl.SetTexture ("_NormalMap", this._mtrl.GetTexture("_BumpMap"));	//_BumpMap, _NormalMap
			this._mtrl.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedSpecular || this._shaderType == shaderType.Mobile_BumpedSpecular || this._shaderType == shaderType.Mobile_BumpedSpecular1Light)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			// The one-light Mobile type gets its own dissolve variant, while BumpedSpecular and
			// Mobile_BumpedSpecular share the general one.
			if(this._shaderType == shaderType.Mobile_BumpedSpecular1Light)
				this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_DiffNormalSpecular2Side1Light];
			else
				this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_DiffNormalSpecular2Side];

			this._mtrl.SetColor ("_DissolveEmissionColor", UIManagerGame._this._dissolveEmissionColor);
			this._mtrl.SetFloat ("_DissolveEmissionThickness", -0.05f);
			this._mtrl.SetTexture ("_DissolveTex", UIManagerGame._this._texDissolvePattern);
			this._mtrl.SetTexture ("_NormalMap", this._mtrl.GetTexture("_BumpMap"));	//_BumpMap, _NormalMap
			// Reads _Shininess from the material after the swap and writes the same value back, so
			// the dissolve shader gets the material's existing shininess.
			this._mtrl.SetFloat ("_Shininess", this._mtrl.GetFloat("_Shininess"));		//_Shininess
			// The specular colour is set to gu._colorWhite on every dissolve start rather than
			// read from the material.
			this._mtrl.SetColor ("_SpecularColor", gu._colorWhite);						//_SpecularColor
			this._mtrl.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
		}
		else if(this._shaderType == shaderType.BumpedSpecular_Rim || this._shaderType == shaderType.Mobile_BumpedSpecular_Rim || this._shaderType == shaderType.Mobile_BumpedSpecular1Light_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			if(this._shaderType == shaderType.Mobile_BumpedSpecular1Light_Rim)
				this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_DiffNormalSpecular2Side1Light_Rim];
			else
				this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_DiffNormalSpecular2Side_Rim];

			this._mtrl.SetColor ("_DissolveEmissionColor", UIManagerGame._this._dissolveEmissionColor);
			this._mtrl.SetFloat ("_DissolveEmissionThickness", -0.05f);
			this._mtrl.SetTexture ("_DissolveTex", UIManagerGame._this._texDissolvePattern);
			this._mtrl.SetTexture ("_NormalMap", this._mtrl.GetTexture("_BumpMap"));		//_BumpMap, _NormalMap
			this._mtrl.SetFloat ("_Shininess", this._mtrl.GetFloat("_Shininess"));		//_Shininess
			this._mtrl.SetColor ("_SpecularColor", gu._colorWhite);						//_SpecularColor
			this._mtrl.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend || this._shaderType == shaderType.BumpedDiffuseAlphaTest)
		{
			// BumpedDiffuseAlphaBlend is grouped with the alpha-test type here, so blended bumped
			// materials dissolve with the alpha-test dissolve shader.
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_DiffNormalAlphaTest2Side];

			this._mtrl.SetColor ("_DissolveEmissionColor", UIManagerGame._this._dissolveEmissionColor);
			this._mtrl.SetFloat ("_DissolveEmissionThickness", -0.05f);
			this._mtrl.SetTexture ("_DissolveTex", UIManagerGame._this._texDissolvePattern);
			this._mtrl.SetTexture ("_NormalMap", this._mtrl.GetTexture("_BumpMap"));	//_BumpMap, _NormalMap
			// _Cutoff2 is written only for the two normal-map alpha-test dissolve families.
			this._mtrl.SetFloat ("_Cutoff2", 1.10f);
			this._mtrl.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend_Rim || this._shaderType == shaderType.BumpedDiffuseAlphaTest_Rim || this._shaderType == shaderType.BumpedDiffuseAlphaTest2Side_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.Dissolve_DiffNormalAlphaTest2Side_Rim];

			this._mtrl.SetColor ("_DissolveEmissionColor", UIManagerGame._this._dissolveEmissionColor);
			this._mtrl.SetFloat ("_DissolveEmissionThickness", -0.05f);
			this._mtrl.SetTexture ("_DissolveTex", UIManagerGame._this._texDissolvePattern);
			this._mtrl.SetTexture ("_NormalMap", this._mtrl.GetTexture("_BumpMap"));	//_BumpMap, _NormalMap
			this._mtrl.SetFloat ("_Cutoff2", 1.10f);
			this._mtrl.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
	}

	/// <summary>
	/// Per-frame driver while dissolve is active. It writes the tinted _Color and the dissolve
	/// amount dPow, and does nothing before Default2DissolveShader or after Dissolve2DefaultShader.
	/// </summary>
	public void UpdateDissolve(Color curColor, float dPow)
	{
		if(!this._dissolve)
			return;

		// Unity Color multiplication works per component. For example, _orgColor (1, 0.5, 0.5, 1)
		// times curColor (1, 1, 1, 0.25) gives (1, 0.5, 0.5, 0.25), so curColor scales the saved
		// colour rather than replacing it.
		this._mtrl.SetColor ("_Color", this._orgColor * curColor);
		// dPow passes straight through; nothing here clamps it.
		this._mtrl.SetFloat ("_DissolvePower", dPow);
	}

	/// <summary>
	/// Ends tinting. Non-Mobile types kept their own shader, so only _Color goes back to the Init
	/// value, plus _RimBright for Rim types. Mobile types had been moved to a Legacy shader, so
	/// they get _defShader back instead.
	/// </summary>
	public void Colored2DefaultShader()
	{
		if(!this._changedColor)
			return;
		else
			this._changedColor = false;

		if(this._shaderType == shaderType.UnlitTexture)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.Diffuse)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.Diffuse_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Diffuse2side)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.Diffuse2side_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2side)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2side_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2pass)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2pass_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedDiffuse)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.BumpedDiffuse_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedSpecular)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.BumpedSpecular_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest2Side_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse)
		{
			// Mobile types restore the shader; their Rim variants also rewrite _RimBright from
			// _orgRim.
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular_Rim)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular1Light)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular1Light_Rim)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
	}

	/// <summary>
	/// Starts tinting. Non-Mobile types need no swap and only set the flag, so UpdateColored writes
	/// _Color on their own shader. Mobile types are moved to the matching Legacy shader from
	/// shaderManager._shader.
	/// </summary>
	public void Default2ColoredShader()
	{
		if(this._changedColor)
			return;
		else
			this._changedColor = true;

		if(this._shaderType == shaderType.UnlitTexture)
		{
		}
		else if(this._shaderType == shaderType.Diffuse)
		{
		}
		else if(this._shaderType == shaderType.Diffuse_Rim)
		{
		}
		else if(this._shaderType == shaderType.DiffuseAlpha)
		{
		}
		else if(this._shaderType == shaderType.DiffuseAlpha_Rim)
		{
		}
		else if(this._shaderType == shaderType.Diffuse2side)
		{
		}
		else if(this._shaderType == shaderType.Diffuse2side_Rim)
		{
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2side)
		{
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2side_Rim)
		{
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2pass)
		{
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2pass_Rim)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuse)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuse_Rim)
		{
		}
		else if(this._shaderType == shaderType.BumpedSpecular)
		{
		}
		else if(this._shaderType == shaderType.BumpedSpecular_Rim)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend_Rim)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest_Rim)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest2Side_Rim)
		{
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse)
		{
			// Same capture-once rule as the other effects: a shader captured earlier by another
			// effect is kept.
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.Diffuse];
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.Diffuse_Rim];
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.BumpedDiffuse];
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.BumpedDiffuse_Rim];
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.BumpedSpecular];
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.BumpedSpecular_Rim];
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular1Light)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			// Both one-light Mobile specular types map to the general BumpedSpecular shaders,
			// since this method has no one-light variant.
			this._mtrl.shader = shaderManager._shader[(int)shaderType.BumpedSpecular];
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular1Light_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.BumpedSpecular_Rim];
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
	}

	/// <summary>
	/// Per-frame tint. While the flag is set it writes _orgColor times curColor into _Color; before
	/// Default2ColoredShader or after Colored2DefaultShader it writes nothing.
	/// </summary>
	public void UpdateColored(Color curColor)
	{
		if(!this._changedColor)
			return;

		// For example, _orgColor (0.8, 0.8, 0.8, 1) times curColor (1, 0, 0, 1) gives (0.8, 0, 0,
		// 1).
		this._mtrl.SetColor ("_Color", this._orgColor * curColor);
	}

	/// <summary>
	/// Ends a fade-out. Types that were swapped to a Transparent shader get _defShader back. Types
	/// that already blend alpha only get their colour restored. Bumped and specular types were not
	/// swapped by Default2AlphadShader, so they get _defShader only if another effect had set it.
	/// </summary>
	public void Alphad2DefaultShader()
	{
		if(!this._changedAlpha)
			return;
		else
			this._changedAlpha = false;

		if(this._shaderType == shaderType.UnlitTexture)
		{
			// Default2AlphadShader fills _defShader when it is null for this type, so it holds a
			// shader by the time this restore runs.
			this._mtrl.shader = this._defShader;
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.Diffuse)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.Diffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha)
		{
			// Types that already blend were not swapped, so setting _Color back to the Init value
			// undoes the faded alpha.
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Diffuse2side)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.Diffuse2side_Rim)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2side)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2side_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2pass)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2pass_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedDiffuse)
		{
			if(this._defShader != null)
				this._mtrl.shader = this._defShader;
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.BumpedDiffuse_Rim)
		{
			if(this._defShader != null)
				this._mtrl.shader = this._defShader;
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedSpecular)
		{
			if(this._defShader != null)
				this._mtrl.shader = this._defShader;
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.BumpedSpecular_Rim)
		{
			if(this._defShader != null)
				this._mtrl.shader = this._defShader;
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest2Side_Rim)
		{
			this._mtrl.SetColor ("_Color", this._orgColor);
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse)
		{
			// Mobile diffuse types were swapped to a Legacy alpha shader, so _defShader is set and
			// the shader goes back.
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse)
		{
			if(this._defShader != null)
				this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse_Rim)
		{
			if(this._defShader != null)
				this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular)
		{
			if(this._defShader != null)
				this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular_Rim)
		{
			if(this._defShader != null)
				this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular1Light)
		{
			if(this._defShader != null)
				this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular1Light_Rim)
		{
			if(this._defShader != null)
				this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
	}

	/// <summary>
	/// Starts a fade. Opaque unlit, diffuse, 2side and Mobile diffuse types move to their
	/// alpha-blending counterpart. Types that already blend or cut out, and the bumped and specular
	/// types, keep their shader and only get alpha through UpdateAlpha writing _Color.
	/// </summary>
	public void Default2AlphadShader()
	{
		if(this._changedAlpha)
			return;
		else
			this._changedAlpha = true;

		if(this._shaderType == shaderType.UnlitTexture)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			// UnlitAlpha is looked up in shaderManager._shader at that enum value's index, like
			// every other swap here.
			this._mtrl.shader = shaderManager._shader[(int)shaderType.UnlitAlpha];
		}
		else if(this._shaderType == shaderType.Diffuse)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.DiffuseAlpha];
		}
		else if(this._shaderType == shaderType.Diffuse_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			this._mtrl.shader = shaderManager._shader[(int)shaderType.DiffuseAlpha_Rim];
			// The rim brightness is copied from _orgRim onto the alpha rim shader right after the
			// swap.
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha)
		{
		}
		else if(this._shaderType == shaderType.DiffuseAlpha_Rim)
		{
		}
		else if(this._shaderType == shaderType.Diffuse2side)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;
			
			this._mtrl.shader = shaderManager._shader[(int)shaderType.DiffuseAlpha2side];
		}
		else if(this._shaderType == shaderType.Diffuse2side_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;
			
			this._mtrl.shader = shaderManager._shader[(int)shaderType.DiffuseAlpha2side_Rim];
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2side)
		{
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2side_Rim)
		{
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2pass)
		{
		}
		else if(this._shaderType == shaderType.DiffuseAlpha2pass_Rim)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuse)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuse_Rim)
		{
		}
		else if(this._shaderType == shaderType.BumpedSpecular)
		{
		}
		else if(this._shaderType == shaderType.BumpedSpecular_Rim)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaBlend_Rim)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest_Rim)
		{
		}
		else if(this._shaderType == shaderType.BumpedDiffuseAlphaTest2Side_Rim)
		{
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			// Mobile_Diffuse fades with the Legacy DiffuseAlpha shader, and Mobile_Diffuse_Rim
			// with DiffuseAlpha_Rim.
			this._mtrl.shader = shaderManager._shader[(int)shaderType.DiffuseAlpha];
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse_Rim)
		{
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;
			
			this._mtrl.shader = shaderManager._shader[(int)shaderType.DiffuseAlpha_Rim];
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse)
		{
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse_Rim)
		{
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular)
		{
		}
		else if(this._shaderType == shaderType.Mobile_BumpedSpecular_Rim)
		{
		}
	}

	/// <summary>
	/// Fade driver. While _changedAlpha is set it writes _orgColor times curColor, so curColor's
	/// alpha sets the opacity. For example, a curColor with a = 0.3 times an _orgColor with a = 1
	/// gives an alpha of 0.3.
	/// </summary>
	public void UpdateAlpha(Color curColor)
	{
		if(!this._changedAlpha)
			return;

		// Particle shaders take their colour from _TintColor. For them _orgColor is
		// gu._colorWhite, because Init never reads a colour for that type.
		if(this._shaderType != shaderType.Particles_Additive)
			this._mtrl.SetColor ("_Color", this._orgColor * curColor);
		else
			this._mtrl.SetColor ("_TintColor", this._orgColor * curColor);
	}

	/// <summary>
	/// Ends MatCap for the opaque diffuse and bumped-diffuse types. It puts _defShader back and,
	/// for Rim types, raises _RimBright from the halved value back to _orgRim.
	/// </summary>
	public void MatCap2DefaultShader() {
		if(!this._changedMatCap)
			return;
		else
			this._changedMatCap = false;

		// Only these eight types have a branch, matching the ones Default2MatCapShader swaps; for
		// any other type this method only clears the flag.
		if(this._shaderType == shaderType.Diffuse)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Diffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_Diffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.BumpedDiffuse)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.BumpedDiffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse)
		{
			this._mtrl.shader = this._defShader;
		}
		else if(this._shaderType == shaderType.Mobile_BumpedDiffuse_Rim)
		{
			this._mtrl.shader = this._defShader;
			this._mtrl.SetFloat ("_RimBright", this._orgRim);
		}
	}

	/// <summary>
	/// type 1 selects the body MatCap shader and texture, and type 2 the metal ones; bumped types
	/// use the bump variants. Any other type value still sets the flag, captures _defShader and
	/// halves the rim, but leaves the shader unchanged. Alpha types get no shader swap; only their
	/// render queue is raised.
	/// </summary>
	public void Default2MatCapShader(int type) {
		if(this._changedMatCap)
			return;
		else
			this._changedMatCap = true;

		// Plain and Rim diffuse share one path, and the rim value is halved for both.
		if(this._shaderType == shaderType.Diffuse || this._shaderType == shaderType.Diffuse_Rim) {
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			if (type == 1) {
				this._mtrl.shader = shaderManager._shader[(int)shaderType.MatCap_body];
				this._mtrl.SetTexture ("_MatCap", UIManagerGame._this._texMatCapBody);
			}
			else if (type == 2) {
				this._mtrl.shader = shaderManager._shader[(int)shaderType.MatCap_metal];
				this._mtrl.SetTexture ("_MatCap", UIManagerGame._this._texMatCapMetal);
			}

			// Halves the saved rim brightness, so 0.8 becomes 0.4. Non-Rim types have _orgRim of
			// 0, so they get 0.
			this._mtrl.SetFloat ("_RimBright", this._orgRim * 0.5f);
		} else if(this._shaderType == shaderType.Mobile_Diffuse || this._shaderType == shaderType.Mobile_Diffuse_Rim) {
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			if (type == 1) {
				this._mtrl.shader = shaderManager._shader[(int)shaderType.MatCap_body];
				this._mtrl.SetTexture ("_MatCap", UIManagerGame._this._texMatCapBody);
			}
			else if (type == 2) {
				this._mtrl.shader = shaderManager._shader[(int)shaderType.MatCap_metal];
				this._mtrl.SetTexture ("_MatCap", UIManagerGame._this._texMatCapMetal);
			}

			this._mtrl.SetFloat ("_RimBright", this._orgRim * 0.5f);
		} else if(this._shaderType == shaderType.BumpedDiffuse || this._shaderType == shaderType.BumpedDiffuse_Rim) {
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			if (type == 1) {
				this._mtrl.shader = shaderManager._shader[(int)shaderType.MatCap_bumpBody];
				this._mtrl.SetTexture ("_MatCap", UIManagerGame._this._texMatCapBody);
			}
			else if (type == 2) {
				this._mtrl.shader = shaderManager._shader[(int)shaderType.MatCap_bumpMetal];
				this._mtrl.SetTexture ("_MatCap", UIManagerGame._this._texMatCapMetal);
			}

			this._mtrl.SetFloat ("_RimBright", this._orgRim * 0.5f);
		} else if(this._shaderType == shaderType.Mobile_BumpedDiffuse || this._shaderType == shaderType.Mobile_BumpedDiffuse_Rim) {
			if(this._defShader == null)
				this._defShader = this._mtrl.shader;

			if (type == 1) {
				this._mtrl.shader = shaderManager._shader[(int)shaderType.MatCap_bumpBody];
				this._mtrl.SetTexture ("_MatCap", UIManagerGame._this._texMatCapBody);
			}
			else if (type == 2) {
				this._mtrl.shader = shaderManager._shader[(int)shaderType.MatCap_bumpMetal];
				this._mtrl.SetTexture ("_MatCap", UIManagerGame._this._texMatCapMetal);
			}

			this._mtrl.SetFloat ("_RimBright", this._orgRim * 0.5f);
		} else if(this._shaderType == shaderType.DiffuseAlpha || this._shaderType == shaderType.DiffuseAlpha_Rim
					|| this._shaderType == shaderType.DiffuseAlphaTest
					|| this._shaderType == shaderType.DiffuseAlpha2side || this._shaderType == shaderType.DiffuseAlpha2side_Rim
					|| this._shaderType == shaderType.DiffuseAlpha2pass || this._shaderType == shaderType.DiffuseAlpha2pass_Rim
					|| this._shaderType == shaderType.BumpedDiffuseAlphaBlend || this._shaderType == shaderType.BumpedDiffuseAlphaBlend_Rim
					|| this._shaderType == shaderType.BumpedDiffuseAlphaTest || this._shaderType == shaderType.BumpedDiffuseAlphaTest_Rim
					|| this._shaderType == shaderType.BumpedDiffuseAlphaTest2Side_Rim) {
			// 4000 is the value Unity names the Overlay queue, which comes after the Transparent
			// range starting at 3000, so these materials draw after ordinary transparent ones.
			this._mtrl.renderQueue = 4000;
		}
	}
}
