/*
 * Lists shader kinds with implicit values counting up from Undef at 0, so each member's number is
 * its position. NumShaderType comes last and therefore equals the number of members before it. The
 * trailing comments give Unity shader paths for some members.
 */
using UnityEngine;

public enum shaderType
{
	Undef = 0,
	
	UnlitTexture, // Unlit/Texture
	
	Diffuse, // Legacy Shaders/Diffuse
	/// <summary>
	/// Many families pair a base member with a _Rim variant declared right after it, one value
	/// higher.
	/// </summary>
	Diffuse_Rim,
	DiffuseAlpha,
	DiffuseAlpha_Rim,
	DiffuseAlphaTest,

	Diffuse2side,
	Diffuse2side_Rim,
	DiffuseAlpha2side,
	DiffuseAlpha2side_Rim,
	DiffuseAlpha2pass,
	DiffuseAlpha2pass_Rim,

	BumpedDiffuse,
	BumpedDiffuse_Rim,
	BumpedSpecular,
	BumpedSpecular_Rim,
	BumpedDiffuseAlphaBlend,
	BumpedDiffuseAlphaBlend_Rim,
	BumpedDiffuseAlphaTest,
	BumpedDiffuseAlphaTest_Rim,

	BumpedDiffuseAlphaTest2Side_Rim,

	Mobile_Diffuse,
	Mobile_Diffuse_Rim,

	Mobile_BumpedDiffuse,
	Mobile_BumpedDiffuse_Rim,
	Mobile_BumpedSpecular,
	Mobile_BumpedSpecular_Rim,
	Mobile_BumpedSpecular1Light,
	Mobile_BumpedSpecular1Light_Rim,
	
	Particles_Additive,
	Particles_Additive_Simple,
	Particles_Additive_Zignore_Simple,
	Particles_AlphaBlend,
	Particles_AlphaBlend_Simple,
	Particles_Blend_DistMask_1_dark_ignZWrite,
	Particles_Blend_Mask_1,
	Particles_Blend_Mask_1_Sub,
	Particles_Blend_Mask_2,
	Particles_Blend_Mask_3,
	Particles_Blend_Mask_3_Sub,
	Particles_Blend_Mask_3_SubAlpha,
	Particles_Blend_Mask_3_StepDark,
	Particles_Blend_Mask_3_StepPlusAdd,
	Particles_Blend_Mask_4,
	Particles_Blend_Mask_4_1,
	Effects_GlowAdditiveSimple,
	
	
	/// <summary>
	/// Blank lines do not affect numbering. Adding or removing a member anywhere shifts every later
	/// value, so stored or compared raw numbers for later members would change meaning.
	/// </summary>
	Mobile_Particles_Additive,
	Mobile_Particles_AlphaBlend,
	Mobile_Particles_Multiply,
	
	Particles_Blend_DistMask_1,
	Particles_Blend_Mask_DARK_subAlpha,
	
	Particles_Blend_Dist_x_m1_x_m2,
	
	DistortWorld,
	DistortScreen,
	ScreenDistort3,
	
	Mobile_VertexLit, // Mobile/VertexLit
	Transparent_VertexLit, // Transparent/VertexLit
	Transparent_Cutout_VertexLit, // Transparent/Cutout/VertexLit
	
	Unlit_Zignore,
	Particles_Blend_GroundCrack_Tex2,
	Particles_Blend_Spark_01,
	Particles_Multiply_Double_Simple,
	
	Particles_Blend_DistMask_1_dark,
	
	DirtyLens,
	Effects_GlowAdditive,
	
	atom_obj_ground,
	
	Particles_Blend_BaseMask_1,
	Particles_Blend_BaseMask_2,
	
	UnlitAlpha, // Unlit/Alpha


	UI1, // UI/Test3
	UI2_UnlitTexture,
	UI_Monotone,
	Mesh_Monotone,
	UI_MonotoneBlend,
	UI_coolTimeGUI,
	
	UI_Light,
	UI_Detail,
	UI_LightDetail,
	UI_LightBlend,
	UI_IconEffect,
	UI_flash,
	UI_SM,
	MobileBloom,
	EffectBlur,
	EffectOuterGlow,
	EffectOuterGlowEx,

	ShadowCircle,

	OBJ_2side_20,

	Reflective_Specular,

	// asset 추가

	Dissolve_Unlit2Side,

	/// <summary>
	/// Each Dissolve base is followed by its _Rim form, so Dissolve_Diff2Side_Rim is one value
	/// above Dissolve_Diff2Side.
	/// </summary>
	Dissolve_Diff2Side,
	Dissolve_Diff2Side_Rim,
	Dissolve_DiffAlpha2Side,
	Dissolve_DiffAlpha2Side_Rim,
	Dissolve_DiffNormal2Side,
	Dissolve_DiffNormal2Side_Rim,
	Dissolve_DiffNormalAlphaTest2Side,
	Dissolve_DiffNormalAlphaTest2Side_Rim,
	Dissolve_DiffNormalSpecular2Side,
	Dissolve_DiffNormalSpecular2Side_Rim,
	Dissolve_DiffNormalSpecular2Side1Light,
	Dissolve_DiffNormalSpecular2Side1Light_Rim,

	
	MatCap_body,
	MatCap_metal,
	MatCap_bumpBody,
	MatCap_bumpMetal,
	
	/// <summary>
	/// Kept last so it keeps matching the member count; members added after it would not be
	/// counted.
	/// </summary>
	NumShaderType
};
