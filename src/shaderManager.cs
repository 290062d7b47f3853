/*
 * Keeps a static table of shaders found by name, so other code can pick a shader by its integer
 * slot instead of by its name. Init fills the general slots and then calls InitDissolve and
 * InitMatCap, which fill the dissolve and MatCap ranges. Each of the three methods has its own
 * flag, so calling any of them again does nothing, and the two helpers can also be run on their
 * own. A slot stays null until the method that fills it has run.
 */
using UnityEngine;

public class shaderManager
{
	/// <summary>
	/// Set before any lookup, so every later call returns at once; nothing here clears it, so the
	/// general slots are looked up once.
	/// </summary>
	public static bool _isInit;
	/// <summary>
	/// Holds 107 slots, indices 0 to 106, and the highest index written is 106, by InitMatCap.
	/// Shader.Find returns null for a shader that is not in the build, so any slot may hold null
	/// and callers must check before use.
	/// </summary>
	public static Shader[] _shader=new Shader[107];
	public static void Init()
	{
		if(_isInit==true)	return;
		_isInit=true;

		// Slot 0 is set to null, so index 0 selects no shader.
		_shader[0]=null;
		_shader[1]=Shader.Find("Unlit/unlit_Color");
		_shader[2]=Shader.Find("Diffuse");
		_shader[3]=Shader.Find("Diffuse Rim");
		_shader[4]=Shader.Find("DiffuseAlpha");
		_shader[5]=Shader.Find("DiffuseAlpha Rim");
		_shader[6]=Shader.Find("Transparent/Cutout/Diffuse");
		_shader[7]=Shader.Find("Diffuse2side");
		_shader[8]=Shader.Find("Diffuse2side Rim");
		_shader[9]=Shader.Find("DiffuseAlpha2side");
		_shader[10]=Shader.Find("Transparent/Diffuse 2Side Rim");
		_shader[11]=Shader.Find("Transparent/Diffuse_2Pass_ATest");
		_shader[12]=Shader.Find("Transparent/Diffuse_2Pass_ATest Rim");
		_shader[13]=Shader.Find("Bumped Diffuse");
		_shader[14]=Shader.Find("Bumped Diffuse Rim");
		_shader[15]=Shader.Find("Bumped Specular");
		_shader[16]=Shader.Find("Bumped Specular Rim");
		_shader[17]=Shader.Find("Transparent/Bumped Diffuse");
		_shader[18]=Shader.Find("Transparent/Bumped Diffuse Rim");
		_shader[19]=Shader.Find("Transparent/Cutout/Bumped Diffuse");
		_shader[20]=Shader.Find("Transparent/Cutout/Bumped Diffuse Rim");
		_shader[21]=Shader.Find("Transparent/Cutout/Bumped Diffuse 2Side Rim");
		_shader[22]=Shader.Find("Mobile/Diffuse");
		_shader[23]=Shader.Find("Mobile/Diffuse Rim");
		_shader[24]=Shader.Find("Mobile/Bumped Diffuse");
		_shader[25]=Shader.Find("Mobile/Bumped Diffuse Rim");
		_shader[26]=Shader.Find("Mobile/Bumped Specular");
		_shader[27]=Shader.Find("Mobile/Bumped Specular Rim");
		_shader[28]=Shader.Find("Mobile/Bumped Specular (1 Directional Light)");
		_shader[29]=Shader.Find("Mobile/Bumped Specular (1 Directional Light) Rim");
		_shader[30]=Shader.Find("Particles/Additive");
		_shader[31]=Shader.Find("Particles/Additive Simple");
		_shader[32]=Shader.Find("Particles/Additive Zignore Simple");
		_shader[33]=Shader.Find("Particles/Alpha Blended");
		_shader[34]=Shader.Find("Particles/Alpha Blended Simple");
		_shader[35]=Shader.Find("Particles/Blend DistMask 1(dark.ignZWrite)");
		_shader[36]=Shader.Find("Particles/Blend Mask 1");
		_shader[37]=Shader.Find("Particles/Blend Mask 1(Sub)");
		_shader[38]=Shader.Find("Particles/Blend Mask 2");
		_shader[39]=Shader.Find("Particles/Blend Mask 3");
		_shader[40]=Shader.Find("Particles/Blend Mask 3(sub)");
		_shader[41]=Shader.Find("Particles/Blend Mask 3(subAlpha)");
		_shader[42]=Shader.Find("Particles/Blend Mask 3(StepDark)");
		_shader[43]=Shader.Find("Particles/Blend Mask 3(Step+Add)");
		// Slots are not written in index order. The index on each line is what callers pass, so
		// changing a line's index changes which shader that number selects.
		_shader[65]=Shader.Find("Effects/GlowAdditive");
		_shader[46]= Shader.Find("Effects/GlowAdditiveSimple");
		_shader[47]=Shader.Find("Mobile/Particles/Additive");
		_shader[48]=Shader.Find("Mobile/Particles/Alpha Blended");
		_shader[49]=Shader.Find("Mobile/Particles/Multiply");
		_shader[50]=Shader.Find("Particles/Blend DistMask 1");
		_shader[51]=Shader.Find("Particles/Blend Mask DARK(subAlpha)");
		_shader[52]=Shader.Find("Particles/Blend Dist x m1 x m2");
		_shader[53]=Shader.Find("ScreenDistort");
		_shader[54]=Shader.Find("ScreenDistort2");
		_shader[55]=Shader.Find("ScreenDistort3");
		_shader[56]=Shader.Find("Mobile/VertexLit (Only Directional Lights)");
		_shader[57]=Shader.Find("Transparent/VertexLit");
		_shader[58]=Shader.Find("Transparent/Cutout/VertexLit");
		_shader[59]=Shader.Find("Unlit/unlit_Zignore");
		_shader[60]=Shader.Find("Particles/Blend Particle_GroundCrack(Tex2)");
		_shader[61]=Shader.Find("Particles/Blend Spark_01");
		_shader[62]=Shader.Find("Particles/Multiply (Double) Simple");
		_shader[63]=Shader.Find("Particles/Blend DistMask 1(dark)");
		_shader[67]=Shader.Find("Particles/Blend BaseMask 1");
		_shader[68]=Shader.Find("Particles/Blend BaseMask 2");
		_shader[64]=Shader.Find("DirtyLens");
		_shader[66]=Shader.Find("atom/obj_ground");
		_shader[69]=Shader.Find("Unlit/unlit_AlphaBlend");
		_shader[70]=Shader.Find("atom/UI");
		_shader[71]=Shader.Find("Unlit/Texture");
		_shader[72]=Shader.Find("atom/UI_monotoneSimple");
		_shader[73]=Shader.Find("atom/UI_monotoneSimple");
		_shader[74]=Shader.Find("atom/UI_monotoneBlend");
		_shader[75]=Shader.Find("atom/UI_cooltime_GUI");
		_shader[76]=Shader.Find("Hidden/UI_light");
		_shader[77]=Shader.Find("Hidden/UI_detail");
		_shader[78]=Shader.Find("Hidden/UI_lightdetail");
		_shader[79]=Shader.Find("Hidden/UI_lightblend");
		_shader[80]=Shader.Find("Hidden/UI_icon");
		_shader[81]=Shader.Find("Hidden/UI_flash");
		_shader[82]=Shader.Find("atom/UI_sm");
		_shader[83]=Shader.Find("Hidden/MobileBloom");
		_shader[84]=Shader.Find("Hidden/EffectBlur");
		_shader[85]=Shader.Find("Hidden/EffectOuterGlow");
		_shader[86]=Shader.Find("Hidden/EffectOuterGlowEx");
		_shader[87]=Shader.Find("shadowCircle");
		_shader[88]=Shader.Find("atom/obj");
		_shader[89]=Shader.Find("Reflective/Specular");

		// The dissolve and MatCap ranges are filled last; if either helper was already called
		// directly, its own flag turns this call into a no-op.
		InitDissolve();
		InitMatCap();
	}
	/// <summary>
	/// Kept apart from _isInit, so slots 90 to 102 can be filled without the rest of the table.
	/// </summary>
	public static bool _isInitDissolve;
	public static void InitDissolve()
	{
		if(_isInitDissolve==true)	return;
		_isInitDissolve=true;

		// After the unlit shader at 90, each plain dissolve shader is followed by its Rim variant.
		_shader[90]=Shader.Find("Dissolve/DissolveM_Uint2side");
		_shader[91]=Shader.Find("Dissolve/DissolveM_Diff2side");
		_shader[92]=Shader.Find("Dissolve/DissolveM_Diff2side Rim");
		_shader[93]=Shader.Find("Dissolve/DissolveM_AlphaCutoutDiff2side");
		_shader[94]=Shader.Find("Dissolve/DissolveM_AlphaCutoutDiff2side Rim");
		_shader[95]=Shader.Find("Dissolve/DissolveM_NorDiff2side");
		_shader[96]=Shader.Find("Dissolve/DissolveM_NorDiff2side Rim");
		_shader[97]=Shader.Find("Dissolve/DissolveM_AlphaCutoutNorDiff2");
		_shader[98]=Shader.Find("Dissolve/DissolveM_AlphaCutoutNorDiff2 Rim");
		_shader[99]=Shader.Find("Dissolve/DissolveM_NorDiffSpec2");
		_shader[100]=Shader.Find("Dissolve/DissolveM_NorDiffSpec2 Rim");
		_shader[101]=Shader.Find("Dissolve/DissolveM_NorDiffSpec2_1Light");
		_shader[102]=Shader.Find("Dissolve/DissolveM_NorDiffSpec2_1Light Rim");
	}
	/// <summary>
	/// Fills slots 103 to 106 behind _isInitMatCap, which is declared below this method; a static
	/// field's position in the class does not affect its use.
	/// </summary>
	public static void InitMatCap()
	{
		if(_isInitMatCap==true)	return;
		_isInitMatCap=true;

		// The Vertex and Bumped MatCap shaders each come as a Multiply form followed by an Add
		// form.
		_shader[103]=Shader.Find("MatCap/Vertex/Textured Multiply Shadow");
		_shader[104]=Shader.Find("MatCap/Vertex/Textured Add Shadow");
		_shader[105]=Shader.Find("MatCap/Bumped/Textured Multiply Shadow");
		_shader[106]=Shader.Find("MatCap/Bumped/Textured Add Shadow");
	}
	public static bool _isInitMatCap;
}
