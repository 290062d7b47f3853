/*
 * Builds the material for one renderer slot from textures held in downloaded bundles, in one of
 * two phases. When bundleLoader._isPreLoad is set, Awake only queues with bundleLoader each
 * texture name the material will need. Otherwise, or later when Init is called (as
 * mtrlBundleCreate does for its children), Init fetches a Material from mtrlManager's cache, fills
 * it through SetMaterialValue and puts it into slot _idx of this object's renderer through
 * SetMaterial. SetMaterialValue picks a branch by _type and maps the generic mtrlParam fields onto
 * that shader's property names. _isInit makes Init do its work at most once per component.
 */
using UnityEngine;
using System.Collections.Generic;

public class mtrlBundle : MonoBehaviour
{
    /// <summary>
    /// Chooses both the shader that mtrlManager instantiates and the branch taken in
    /// SetMaterialValue; a type that no branch lists gets a material with no texture or property
    /// set.
    /// </summary>
    public shaderType _type;
    /// <summary>
    /// Read only outside preload mode: when true, Awake builds and applies the material at once
    /// with _bundle as its own default; when false, another component must call Init.
    /// </summary>
    public bool _awakeLoad;
    /// <summary>
    /// Bundle holding this material's textures. In Init a null or zero-length value falls back to
    /// the defBundle argument; in the preload path a value equal to gu._strEmpty falls back to
    /// bundleLoader._preLoadBundle when that is set.
    /// </summary>
    public string _bundle       = null;
    /// <summary>
    /// Slot in the renderer's material array that Init replaces; it must be below the renderer's
    /// material count, or SetMaterial throws IndexOutOfRangeException.
    /// </summary>
    public int _idx             = 0;
    /// <summary>
    /// Texture names, colors and numbers for the material. The same fields feed different shader
    /// properties depending on _type (for example _shininess becomes _Cutoff, _Shininess, _Distort,
    /// _SollaliaMultiplier or _shadow), and the whole value is also part of the cache key in
    /// mtrlManager.
    /// </summary>
    public mtrlParam _value;
    /// <summary>
    /// Set at the start of Init, before any loading, so a later call returns 2 even if the first
    /// one threw or returned 0.
    /// </summary>
    private bool _isInit        = false;

    //material毎にバンドルファイルを既に用意してある前提
    void Awake()
    {
        //mobileArenaではpreloadが必須
        if(wwwManager._downloadURL == wwwManager._downloadURL2)
        {
            // When the two download URLs match, the normal map name is cleared here, so it is
            // neither queued for preload nor loaded later; Init repeats the same check, so the
            // result holds whichever of the two runs first.
            _value._normalMap = gu._strEmpty;
        }

        // In preload mode nothing is loaded: each texture name is only queued with bundleLoader,
        // and the material must be built later by a call to Init.
        if(bundleLoader._isPreLoad)
        {
            // Example: with _bundle equal to gu._strEmpty and bundleLoader._preLoadBundle set to
            // "fx", every name is queued under "fx"; with _bundle "stage", the names go under
            // "stage" whatever the preload bundle is. This test compares with gu._strEmpty,
            // whereas Init tests for null or zero length.
            string bundleName = (_bundle != gu._strEmpty || bundleLoader._preLoadBundle == null) ? _bundle : bundleLoader._preLoadBundle;

            // Every entry records bundleName in its element name.
            if(_value._base       != gu._strEmpty) bundleLoader.AddPreLoadName(new bundleEleName() {_bundle = bundleName, _name = _value._base      }, bundleName, wwwLoadType.Texture);
            if(_value._normalMap  != gu._strEmpty) bundleLoader.AddPreLoadName(new bundleEleName() {_bundle = bundleName, _name = _value._normalMap }, bundleName, wwwLoadType.Texture);
            // The mask, distortion and screen-distortion names in _exValue are queued whatever
            // _type is; SetMaterialValue loads each one only in the branches that use it.
            if(_value._exValue._maskTex != gu._strEmpty) bundleLoader.AddPreLoadName(new bundleEleName() {_bundle = bundleName, _name = _value._exValue._maskTex     }, bundleName, wwwLoadType.Texture);
            if(_value._exValue._maskAdd != gu._strEmpty) bundleLoader.AddPreLoadName(new bundleEleName() {_bundle = bundleName, _name = _value._exValue._maskAdd     }, bundleName, wwwLoadType.Texture);
            if(_value._exValue._uvDistortTex != gu._strEmpty) bundleLoader.AddPreLoadName(new bundleEleName() {_bundle = bundleName, _name = _value._exValue._uvDistortTex}, bundleName, wwwLoadType.Texture);
            if(_value._exValue._distScrMap   != gu._strEmpty) bundleLoader.AddPreLoadName(new bundleEleName() {_bundle = bundleName, _name = _value._exValue._distScrMap  }, bundleName, wwwLoadType.Texture);

            // Disabling the component does not stop other components from calling Init later,
            // since Init is public.
            enabled = false;
        }
        else
        {
            // Init gets _bundle as both its own bundle and the fallback, so a null or empty
            // _bundle reaches SetMaterialValue unchanged.
            if(_awakeLoad)
            {
                //バンドルからmaterialを生成
                Init(_bundle, true);
            }

            enabled = false;
        }
    }

    /// <summary>
    /// Replaces a single slot of the renderer's material list. Renderer.materials returns a copy of
    /// the array, so the slot is changed in that copy and the whole array is assigned back; writing
    /// into the getter's result alone would leave the renderer unchanged.
    /// </summary>
    void SetMaterial(Renderer r, Material newM, int idx)
    {
        Material[] mtrls = new Material[r.materials.Length];
        r.materials.CopyTo(mtrls, 0);
        mtrls[idx] = newM;
        r.materials = mtrls;
    }

    /// <summary>
    /// Builds the material once and returns a status: 1 once the material is set up (and applied
    /// when apply is true), 2 on every call after the first, and 0 if SetMaterialValue reports
    /// failure, which leaves the renderer untouched. For example, mtrlBundleCreate passes its
    /// _bundleName, so a child with _bundle "a" loads from "a", while a child with no _bundle loads
    /// from the parent's bundle.
    /// </summary>
    public int Init(string defBundle, bool apply)
    {
        if(_isInit) return 2;
        _isInit = true;

        //mobileArenaではpreloadが必須
        if(wwwManager._downloadURL == wwwManager._downloadURL2)
        {
            _value._normalMap = gu._strEmpty;
        }

        //バンドルから指定名のマテリアルを取得
        //マテリアルの生成
        string mtrlName = (_value._base != null && _value._base.Length > 0) ? _value._base : name;
        // mtrlName falls back to the GameObject's name when _value._base is null or empty.
        // Together with _type and _value it selects a cached Material, so components with the same
        // key receive the same Material object, and the property writes below reach every renderer
        // that shares it.
        Material mtrl = mtrlManager.GetMaterial(_type, mtrlName, _value);

        // Same fallback rule as mtrlName: _bundle wins when it has characters, otherwise
        // defBundle, which may itself be null.
        string bundleName = (_bundle != null && _bundle.Length > 0) ? _bundle : defBundle;
        // first is passed as true here, so textures are loaded as well as colors and numbers.
        if(!SetMaterialValue(mtrl, true, bundleName, mtrlName)) return 0;

        // With apply false, the material is prepared and cached but not put on the renderer.
        if(apply)
        {
            // renderer is this GameObject's Renderer, and only slot _idx is replaced.
            SetMaterial(renderer, mtrl, _idx);
        }
        return 1;
    }

    /// <summary>
    /// Maps _value onto the property names of the shader selected by _type, with one else-if branch
    /// per group of types. Textures are fetched through wwwManager.Load only when first is true,
    /// while colors and numbers are written on every call, so a call with first false would refresh
    /// only those. bundle and mtrlName default to null; mtrlName is read only by the first branch,
    /// and the other branches load _value._base directly.
    /// </summary>
    bool SetMaterialValue(Material mtrl, bool first = false, string bundle = null, string mtrlName = null)
    {
        // Diffuse and unlit group. Here the main texture name is mtrlName, so when _base is empty
        // the texture is looked up under the GameObject's name; for example, an object named
        // "rock01" with no _base loads texture "rock01" from the bundle.
        if(_type == shaderType.Mobile_Diffuse            || _type == shaderType.Mobile_Diffuse_Rim       ||
           _type == shaderType.Diffuse                   || _type == shaderType.Diffuse_Rim              ||
           _type == shaderType.DiffuseAlpha              || _type == shaderType.DiffuseAlpha_Rim         ||
           _type == shaderType.UnlitTexture              || _type == shaderType.UnlitAlpha               ||
           _type == shaderType.Unlit_Zignore             || _type == shaderType.UI2_UnlitTexture         ||
           _type == shaderType.atom_obj_ground           || _type == shaderType.UI_SM                    ||
           _type == shaderType.OBJ_2side_20              || _type == shaderType.DiffuseAlphaTest         ||
           _type == shaderType.Diffuse2side              || _type == shaderType.Diffuse2side_Rim         ||
           _type == shaderType.DiffuseAlpha2side         || _type == shaderType.DiffuseAlpha2side_Rim    ||
           _type == shaderType.DiffuseAlpha2pass         || _type == shaderType.DiffuseAlpha2pass_Rim    )
        {
            if(first) 		                                   mtrl.mainTexture = (Texture)wwwManager.Load(bundle, mtrlName, wwwLoadType.Texture);
            // Color is skipped for the two mobile diffuse types and for UI2_UnlitTexture, and also
            // for any value equal to gu._colorClear, which leaves the shader's default color.
            if(_type != shaderType.Mobile_Diffuse          &&
               _type != shaderType.Mobile_Diffuse_Rim      &&
               _type != shaderType.UI2_UnlitTexture        &&
               _value._color != gu._colorClear          )  mtrl.color = _value._color;   //0 0 0 0 は透明
            // Every _Rim type in this group gets _RimBright: the stored _rimBright passed through
            // option_win.RimBrightValue together with this GameObject.
            if(_type == shaderType.Mobile_Diffuse_Rim      ||
               _type == shaderType.Diffuse_Rim             ||
               _type == shaderType.DiffuseAlpha_Rim        ||
               _type == shaderType.Diffuse2side_Rim        ||
               _type == shaderType.DiffuseAlpha2side_Rim   ||
               _type == shaderType.DiffuseAlpha2pass_Rim   ) mtrl.SetFloat("_RimBright", option_win.RimBrightValue(gameObject, _value._rimBright));
            // The alpha-tested types reuse _shininess as the alpha cutoff.
            if(_type == shaderType.DiffuseAlphaTest         ||
               _type == shaderType.DiffuseAlpha2pass        ||
               _type == shaderType.DiffuseAlpha2pass_Rim    ) mtrl.SetFloat("_Cutoff", _value._shininess);   //0.5
        }
        else if(_type == shaderType.BumpedDiffuse                   ||
                _type == shaderType.BumpedDiffuse_Rim               ||
                _type == shaderType.Mobile_BumpedDiffuse            ||
                _type == shaderType.Mobile_BumpedDiffuse_Rim        ||
                _type == shaderType.BumpedDiffuseAlphaBlend         ||
                _type == shaderType.BumpedDiffuseAlphaBlend_Rim     ||
                _type == shaderType.BumpedDiffuseAlphaTest          ||
                _type == shaderType.BumpedDiffuseAlphaTest_Rim      ||
                _type == shaderType.BumpedDiffuseAlphaTest2Side_Rim )
        {
            // Bumped diffuse group: main texture from _base, plus _BumpMap only when _normalMap
            // has characters.
            if(first)
            {
                mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                if(_value._normalMap.Length > 0) {
                    mtrl.SetTexture("_BumpMap", (Texture)wwwManager.Load(bundle, _value._normalMap, wwwLoadType.Texture));
                }
            }
            // The mobile bumped types take no color; the others take it unless it equals
            // gu._colorClear.
            if(_type != shaderType.Mobile_BumpedDiffuse     &&
               _type != shaderType.Mobile_BumpedDiffuse_Rim &&
               _value._color != gu._colorClear           )  mtrl.color = _value._color;   //0 0 0 0 は透明
            // Rim variants, including the two-sided alpha-test one, get _RimBright as in the
            // diffuse group.
            if(_type == shaderType.BumpedDiffuse_Rim               ||
               _type == shaderType.Mobile_BumpedDiffuse_Rim        ||
               _type == shaderType.BumpedDiffuseAlphaBlend_Rim     ||
               _type == shaderType.BumpedDiffuseAlphaTest_Rim      ||
               _type == shaderType.BumpedDiffuseAlphaTest2Side_Rim ) mtrl.SetFloat("_RimBright", option_win.RimBrightValue(gameObject, _value._rimBright));
            // _Cutoff again comes from _shininess, for the three alpha-test types.
            if(_type == shaderType.BumpedDiffuseAlphaTest          ||
               _type == shaderType.BumpedDiffuseAlphaTest_Rim      ||
               _type == shaderType.BumpedDiffuseAlphaTest2Side_Rim ) mtrl.SetFloat("_Cutoff", _value._shininess);   //0.5
        }
        else if(_type == shaderType.BumpedSpecular                   ||
                _type == shaderType.BumpedSpecular_Rim               ||
                _type == shaderType.Mobile_BumpedSpecular            ||
                _type == shaderType.Mobile_BumpedSpecular_Rim        ||
                _type == shaderType.Mobile_BumpedSpecular1Light      ||
                _type == shaderType.Mobile_BumpedSpecular1Light_Rim  )
        {
            // Bumped specular group: textures are loaded as in the bumped diffuse group, then
            // _Shininess is set for all six types.
            if(first)
            {
                mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                if(_value._normalMap.Length > 0) mtrl.SetTexture("_BumpMap", (Texture)wwwManager.Load(bundle, _value._normalMap, wwwLoadType.Texture));
            }
            mtrl.SetFloat("_Shininess", _value._shininess);    //1

            // Only the two non-mobile specular types take a color.
            if(_type == shaderType.BumpedSpecular || _type == shaderType.BumpedSpecular_Rim)
            {
                if(_value._color != gu._colorClear) mtrl.color = _value._color;   //0 0 0 0 は透明
            }
            // The three rim variants get _RimBright.
            if(_type == shaderType.BumpedSpecular_Rim            ||
               _type == shaderType.Mobile_BumpedSpecular_Rim     ||
               _type == shaderType.Mobile_BumpedSpecular1Light_Rim) mtrl.SetFloat("_RimBright", option_win.RimBrightValue(gameObject, _value._rimBright));
        }
        else if(_type == shaderType.Particles_Additive         ||
                _type == shaderType.Particles_Additive_Simple  ||
                _type == shaderType.Particles_Additive_Zignore_Simple ||
                _type == shaderType.Particles_AlphaBlend       ||
                _type == shaderType.Particles_AlphaBlend_Simple )
        {
            // Simple particle types get the main texture and _TintColor, which is written even
            // when _value._color equals gu._colorClear, unlike in the lit groups.
            if(first) 		mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
            mtrl.SetColor("_TintColor", _value._color);  //0.5 0.5 0.5 0.5
        }
        else if(_type == shaderType.Particles_Blend_DistMask_1_dark_ignZWrite   ||  //マスクテクスチャで歪むブレンドシェーダー
                _type == shaderType.Particles_Blend_DistMask_1_dark             ||  //マスクテクスチャで歪むブレンドシェーダー
                _type == shaderType.Particles_Blend_DistMask_1                  ||  //マスクテクスチャで歪むブレンドシェーダー
                _type == shaderType.Particles_Blend_Mask_DARK_subAlpha          ||  //マスク入り
                _type == shaderType.Particles_Blend_Dist_x_m1_x_m2 )                //マスク入り 歪み
        {
            // Distortion-mask group: up to three extra textures, each loaded only when its name
            // has characters.
            if(first)
            {
                mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                if(_value._exValue._maskTex.Length > 0) mtrl.SetTexture("_MaskTex", (Texture)wwwManager.Load(bundle, _value._exValue._maskTex, wwwLoadType.Texture));
                if(_value._exValue._maskAdd.Length > 0) mtrl.SetTexture("_MaskAdd", (Texture)wwwManager.Load(bundle, _value._exValue._maskAdd, wwwLoadType.Texture));
                if(_value._exValue._uvDistortTex.Length > 0) mtrl.SetTexture("_DistortTex", (Texture)wwwManager.Load(bundle, _value._exValue._uvDistortTex, wwwLoadType.Texture));
            }
            // All eight floats come from _exValue and are written for every type in the group.
            mtrl.SetColor("_TintColor", _value._color);         //0.5 0.5 0.5 0.5
            mtrl.SetFloat("_MainTexAlpha", _value._exValue._textureAlpha);  //1
            mtrl.SetFloat("_MaskTexAlpha", _value._exValue._maskTexAlpha);  //1
            mtrl.SetFloat("_MainTexRot", _value._exValue._mainTexRot);      //0
            mtrl.SetFloat("_MaskTexRot", _value._exValue._maskTexRot);      //0
            mtrl.SetFloat("_DistortRot", _value._exValue._distortRot);      //0
            mtrl.SetFloat("_DistortPower", _value._exValue._distortPower);  //0
            mtrl.SetFloat("_DistScrRot", _value._exValue._distScrRot);      //0
            mtrl.SetFloat("_DistScrBump", _value._exValue._distScrBump);    //0
            // _DistMaskFactor and _MaskAddRot are left out for the ignZWrite variant only.
            if(_type != shaderType.Particles_Blend_DistMask_1_dark_ignZWrite)
            {
                mtrl.SetFloat("_DistMaskFactor", _value._exValue._distMaskFactor);  //0
                mtrl.SetFloat("_MaskAddRot", _value._exValue._maskAddRot);      //0
            }
        }
        else if(_type == shaderType.Particles_Blend_Mask_1             ||  //マスク入り
                _type == shaderType.Particles_Blend_Mask_1_Sub         )
        {
            // The Mask_1 group loads only the main and mask textures.
            if(first)
            {
                mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                if(_value._exValue._maskTex.Length > 0) mtrl.SetTexture("_MaskTex", (Texture)wwwManager.Load(bundle, _value._exValue._maskTex, wwwLoadType.Texture));
                if(_value._exValue._maskTex.Length > 0) mtrl.SetTexture("_MaskTex", (Texture)wwwManager.Load(bundle, _value._exValue._maskTex, wwwLoadType.Texture));
            }
            mtrl.SetColor("_TintColor", _value._color);         //0.5 0.5 0.5 0.5
            mtrl.SetFloat("_MainTexAlpha", _value._exValue._textureAlpha);  //1
            mtrl.SetFloat("_MaskTexAlpha", _value._exValue._maskTexAlpha);  //1
            // Only Mask_1 sets _uiColor from _exColor and the two rotations; the _Sub variant
            // stops at tint and the two alphas.
            if(_type == shaderType.Particles_Blend_Mask_1)
            {
                mtrl.SetColor("_uiColor", _value._exValue._exColor);      //0.5 0.5 0.5 0.5
                mtrl.SetFloat("_MainTexRot", _value._exValue._mainTexRot);      //0
                mtrl.SetFloat("_MaskTexRot", _value._exValue._maskTexRot);      //0
            }
        }
        else if(_type == shaderType.Particles_Blend_Mask_2)             //マスク入り と マスク入り 歪み
        {
            // Mask_2 uses main, mask and additive-mask textures, and _additiveFactor feeds
            // _AdditiveFactor.
            if(first)
            {
                mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                if(_value._exValue._maskTex.Length > 0) mtrl.SetTexture("_MaskTex", (Texture)wwwManager.Load(bundle, _value._exValue._maskTex, wwwLoadType.Texture));
                if(_value._exValue._maskAdd.Length > 0) mtrl.SetTexture("_MaskAdd", (Texture)wwwManager.Load(bundle, _value._exValue._maskAdd, wwwLoadType.Texture));
            }
            mtrl.SetColor("_TintColor", _value._color);             //0.5 0.5 0.5 0.5
            mtrl.SetFloat("_AdditiveFactor", _value._exValue._additiveFactor);   //0
            mtrl.SetFloat("_MainTexAlpha", _value._exValue._textureAlpha);      //1
            mtrl.SetFloat("_MaskTexAlpha", _value._exValue._maskTexAlpha);      //1
            mtrl.SetFloat("_MainTexRot", _value._exValue._mainTexRot);          //0
            mtrl.SetFloat("_MaskTexRot", _value._exValue._maskTexRot);          //0
            mtrl.SetFloat("_MaskAddRot", _value._exValue._maskAddRot);          //0
        }
        else if(_type == shaderType.Particles_Blend_Mask_3          ||              //マスク入り 歪み
                _type == shaderType.Particles_Blend_Mask_3_Sub      ||              //マスク入り 歪み
                _type == shaderType.Particles_Blend_Mask_3_SubAlpha ||              //マスク入り 歪み 黒アルファ抜き
                _type == shaderType.Particles_Blend_Mask_3_StepDark ||              //マスク入り 歪み 黒アルファ抜き
                _type == shaderType.Particles_Blend_Mask_3_StepPlusAdd ||           //マスク入り 歪み 黒アルファ抜き
                _type == shaderType.Particles_Blend_BaseMask_2 )                    //マスク入り 歪み
        {
            // The Mask_3 group, which also covers BaseMask_2, loads up to three extra textures as
            // the distortion-mask group does but sets no screen-distortion values.
            if(first)
            {
                mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                if(_value._exValue._maskTex.Length > 0) mtrl.SetTexture("_MaskTex", (Texture)wwwManager.Load(bundle, _value._exValue._maskTex, wwwLoadType.Texture));
                if(_value._exValue._maskAdd.Length > 0)      mtrl.SetTexture("_MaskAdd", (Texture)wwwManager.Load(bundle, _value._exValue._maskAdd, wwwLoadType.Texture));
                if(_value._exValue._uvDistortTex.Length > 0) mtrl.SetTexture("_DistortTex", (Texture)wwwManager.Load(bundle, _value._exValue._uvDistortTex, wwwLoadType.Texture));
            }
            mtrl.SetColor("_TintColor", _value._color);         //0.5 0.5 0.5 0.5
            // The plain Mask_3 type writes _distMaskFactor into _AdditiveFactor; every other type
            // in the group writes it into _DistMaskFactor.
            if(_type == shaderType.Particles_Blend_Mask_3)  mtrl.SetFloat("_AdditiveFactor", _value._exValue._distMaskFactor);  //0
            else                                            mtrl.SetFloat("_DistMaskFactor", _value._exValue._distMaskFactor);  //0
            mtrl.SetFloat("_MainTexAlpha", _value._exValue._textureAlpha);      //1
            mtrl.SetFloat("_MaskTexAlpha", _value._exValue._maskTexAlpha);      //1
            mtrl.SetFloat("_MainTexRot", _value._exValue._mainTexRot);          //0
            mtrl.SetFloat("_MaskTexRot", _value._exValue._maskTexRot);          //0
            mtrl.SetFloat("_MaskAddRot", _value._exValue._maskAddRot);          //0
            mtrl.SetFloat("_DistortRot", _value._exValue._distortRot);          //0
            mtrl.SetFloat("_DistortPower", _value._exValue._distortPower);      //0
        }
        else if(_type == shaderType.Particles_Blend_Mask_4)                     //マスク入り 歪み2
        {
            // Mask_4 is the only branch that loads _distScrMap, into _DistScrMap.
            if(first)
            {
                mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                if(_value._exValue._maskTex.Length > 0)      mtrl.SetTexture("_MaskTex", (Texture)wwwManager.Load(bundle, _value._exValue._maskTex, wwwLoadType.Texture));
                if(_value._exValue._uvDistortTex.Length > 0) mtrl.SetTexture("_DistortTex", (Texture)wwwManager.Load(bundle, _value._exValue._uvDistortTex, wwwLoadType.Texture));
                if(_value._exValue._distScrMap.Length > 0)   mtrl.SetTexture("_DistScrMap", (Texture)wwwManager.Load(bundle, _value._exValue._distScrMap, wwwLoadType.Texture));
            }
            mtrl.SetColor("_TintColor", _value._color);         //0.5 0.5 0.5 0.5
            mtrl.SetFloat("_MainTexAlpha", _value._exValue._textureAlpha);      //1
            mtrl.SetFloat("_MaskTexAlpha", _value._exValue._maskTexAlpha);      //1
            mtrl.SetFloat("_MainTexRot", _value._exValue._mainTexRot);          //0
            mtrl.SetFloat("_MaskTexRot", _value._exValue._maskTexRot);          //0
            mtrl.SetFloat("_DistortRot", _value._exValue._distortRot);          //0
            mtrl.SetFloat("_DistortPower", _value._exValue._distortPower);      //0
            mtrl.SetFloat("_DistScrRot", _value._exValue._distScrRot);          //0
            mtrl.SetFloat("_DistScrBump", _value._exValue._distScrBump);        //0
        }
        else if(_type == shaderType.Particles_Blend_Mask_4_1)               //マスク入り 歪み2から歪みと加算マスクを取った
        {
            // Mask_4_1 sets the same textures and values as Mask_4, minus the screen-distortion
            // map and its two floats.
            if(first)
            {
                mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                if(_value._exValue._maskTex.Length > 0)      mtrl.SetTexture("_MaskTex", (Texture)wwwManager.Load(bundle, _value._exValue._maskTex, wwwLoadType.Texture));
                if(_value._exValue._uvDistortTex.Length > 0) mtrl.SetTexture("_DistortTex", (Texture)wwwManager.Load(bundle, _value._exValue._uvDistortTex, wwwLoadType.Texture));
            }
            mtrl.SetColor("_TintColor", _value._color);         //0.5 0.5 0.5 0.5
            mtrl.SetFloat("_MainTexAlpha", _value._exValue._textureAlpha);      //1
            mtrl.SetFloat("_MaskTexAlpha", _value._exValue._maskTexAlpha);      //1
            mtrl.SetFloat("_MainTexRot", _value._exValue._mainTexRot);          //0
            mtrl.SetFloat("_MaskTexRot", _value._exValue._maskTexRot);          //0
            mtrl.SetFloat("_DistortRot", _value._exValue._distortRot);          //0
            mtrl.SetFloat("_DistortPower", _value._exValue._distortPower);      //0
        }
        else if(_type == shaderType.Particles_Blend_GroundCrack_Tex2   || //verridepaintで使われている
                _type == shaderType.Particles_Blend_Spark_01)
        {
            // Ground crack and spark types: main and mask textures, then tint, _DistMaskFactor,
            // the two alphas, three rotations and _DistortRot.
            if(first)
            {
                mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                if(_value._exValue._maskTex.Length > 0) mtrl.SetTexture("_MaskTex", (Texture)wwwManager.Load(bundle, _value._exValue._maskTex, wwwLoadType.Texture));
            }
            mtrl.SetColor("_TintColor", _value._color);         //0.5 0.5 0.5 0.5
            mtrl.SetFloat("_DistMaskFactor", _value._exValue._distMaskFactor);  //0
            mtrl.SetFloat("_MainTexAlpha", _value._exValue._textureAlpha);  //1
            mtrl.SetFloat("_MaskTexAlpha", _value._exValue._maskTexAlpha);  //1
            mtrl.SetFloat("_MainTexRot", _value._exValue._mainTexRot);      //0
            mtrl.SetFloat("_MaskTexRot", _value._exValue._maskTexRot);      //0
            mtrl.SetFloat("_MaskAddRot", _value._exValue._maskAddRot);      //0
            mtrl.SetFloat("_DistortRot", _value._exValue._distortRot);      //0
        }
        else if(_type == shaderType.Particles_Blend_BaseMask_1)         //マスク入り
        {
            // BaseMask_1 sets no _TintColor, only the two alphas and two rotations.
            if(first)
            {
                mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                if(_value._exValue._maskTex.Length > 0) mtrl.SetTexture("_MaskTex", (Texture)wwwManager.Load(bundle, _value._exValue._maskTex, wwwLoadType.Texture));
            }
            mtrl.SetFloat("_MainTexAlpha", _value._exValue._textureAlpha);  //1
            mtrl.SetFloat("_MaskTexAlpha", _value._exValue._maskTexAlpha);  //1
            mtrl.SetFloat("_MainTexRot", _value._exValue._mainTexRot);      //0
            mtrl.SetFloat("_MaskTexRot", _value._exValue._maskTexRot);      //0
        }
        else if(_type == shaderType.Effects_GlowAdditive) //旧
        {
            if(first) 		mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
            mtrl.SetColor("_TintColor", _value._color);  //0.5 0.5 0.5 0.5
            // _additiveFactor and _distMaskFactor are reused as _CutOutLightCore and _InvFade.
            mtrl.SetFloat("_CutOutLightCore", _value._exValue._additiveFactor); //1
            mtrl.SetFloat("_InvFade", _value._exValue._distMaskFactor);          //1
            // _distortRot and _distortPower become x and y of the main texture offset, which is
            // written only when the pair differs from gu._v2zero; for example, 0.25 and 0 give an
            // offset of (0.25, 0) when written.
            gu._tmpV2.x = _value._exValue._distortRot;      //0
            gu._tmpV2.y = _value._exValue._distortPower;    //0
            if(gu._tmpV2 != gu._v2zero) mtrl.mainTextureOffset = gu._tmpV2;

            // _distScrRot and _distScrBump likewise become the texture scale, with the same check
            // against gu._v2zero; when the pair equals it, the material keeps its existing scale.
            gu._tmpV2.x = _value._exValue._distScrRot;      //0
            gu._tmpV2.y = _value._exValue._distScrBump;    //0
            if(gu._tmpV2 != gu._v2zero) mtrl.mainTextureScale = gu._tmpV2;
        }
        else if(_type == shaderType.Effects_GlowAdditiveSimple) //新
        {
            if(first) 		mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
            mtrl.SetColor("_TintColor", _value._color);         //0.5 0.5 0.5 0.5
            // _exColor is the core color, and _additiveFactor, _distMaskFactor and _textureAlpha
            // feed _TintStrength, _CoreStrength and _CutOutLightCore.
            mtrl.SetColor("_CoreColor", _value._exValue._exColor);       //0.5 0.5 0.5 0.5
            mtrl.SetFloat("_TintStrength", _value._exValue._additiveFactor);     //1
            mtrl.SetFloat("_CoreStrength", _value._exValue._distMaskFactor);     //1
            mtrl.SetFloat("_CutOutLightCore", _value._exValue._textureAlpha);    //1
        }
        else if(_type == shaderType.Mobile_Particles_Additive                 ||
                _type == shaderType.Mobile_Particles_AlphaBlend               ||
                _type == shaderType.Mobile_Particles_Multiply                 ||
                _type == shaderType.Particles_Multiply_Double_Simple)
        {
            // These four particle types get only a main texture, with no tint or numbers.
            if(first) mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
        }
        else if(_type == shaderType.DistortWorld   || //スーパーヒーローパック
                _type == shaderType.DistortScreen  ||

                _type == shaderType.ScreenDistort3 )  //アクトマン
        {
            // Unlike most branches, the main texture is optional here and is loaded only when
            // _base has characters.
            if(first)
            {
                if(_value._base.Length > 0)      mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                if(_value._normalMap.Length > 0) mtrl.SetTexture("_BumpMap", (Texture)wwwManager.Load(bundle, _value._normalMap, wwwLoadType.Texture));
                // DistortScreen alone reuses _maskTex for _AlphaTex and _maskAdd for _GlowTex.
                if(_type == shaderType.DistortScreen)
                {
                    if(_value._exValue._maskTex.Length > 0) mtrl.SetTexture("_AlphaTex", (Texture)wwwManager.Load(bundle, _value._exValue._maskTex, wwwLoadType.Texture));
                    if(_value._exValue._maskAdd.Length > 0) mtrl.SetTexture("_GlowTex", (Texture)wwwManager.Load(bundle, _value._exValue._maskAdd, wwwLoadType.Texture));
                }
            }
            // ScreenDistort3 takes no color; all three types take _shininess as _Distort.
            if(_type == shaderType.DistortWorld || _type == shaderType.DistortScreen) if(_value._color != gu._colorClear) mtrl.color = _value._color;   //0 0 0 0 は透明
            mtrl.SetFloat("_Distort", _value._shininess);    //1
        }
        else if(_type == shaderType.Mobile_VertexLit) //旧
        {
            // Mobile_VertexLit gets only its main texture.
            if(first) 		mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
        }
        else if(_type == shaderType.Transparent_VertexLit       ||  //新
                _type == shaderType.Transparent_Cutout_VertexLit)
        {
            if(first) mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
            if(_value._color != gu._colorClear) mtrl.color = _value._color;     //0 0 0 0 は透明
            // _exColor feeds _SpecColor and _exColor2 feeds _Emission here; Reflective_Specular
            // below uses them the other way round.
            mtrl.SetColor("_SpecColor", _value._exValue._exColor);      //0 0 0 0
            mtrl.SetColor("_Emission", _value._exValue._exColor2);       //0 0 0 0
            mtrl.SetFloat("_Shininess", _value._shininess);     //0
        }
        else if(_type == shaderType.DirtyLens)
        {
            if(first)
            {
                // This shader takes no main texture: _base names the sollalia texture and _normalMap
                // the lens dirt texture.
                if(_value._base.Length > 0)      mtrl.SetTexture("_Sollalia", (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture));
                if(_value._normalMap.Length > 0) mtrl.SetTexture("_DirtyLensTexture", (Texture)wwwManager.Load(bundle, _value._normalMap, wwwLoadType.Texture));
            }
            // _shininess is reused as _SollaliaMultiplier.
            mtrl.SetColor("_TintColor", _value._color);         //0.5 0.5 0.5 0.5
            mtrl.SetFloat("_SollaliaMultiplier", _value._shininess);       //1
        }
        else if(_type == shaderType.ShadowCircle)
        {
            if(first) mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
            // _shininess is reused as _shadow.
            mtrl.SetFloat("_shadow", _value._shininess);    //1
        }
        else if(_type == shaderType.Reflective_Specular)//スーパーヒーローパック
        {
            if(first)
            {
                mtrl.mainTexture = (Texture)wwwManager.Load(bundle, _value._base, wwwLoadType.Texture);
                // _normalMap here names the texture assigned to _Cube, not a normal map.
                if(_value._normalMap.Length > 0) mtrl.SetTexture("_Cube", (Texture) wwwManager.Load(bundle, _value._normalMap, wwwLoadType.Texture));
            }
            if(_value._color != gu._colorClear) mtrl.color = _value._color;     //0 0 0 0 は透明
            mtrl.SetFloat("_Shininess", _value._shininess);    //1
            // _exColor2 drives _SpecColor and _exColor drives _ReflectColor.
            mtrl.SetColor("_SpecColor", _value._exValue._exColor2);     //0.5 0.5 0.5 0.5
            mtrl.SetColor("_ReflectColor", _value._exValue._exColor);   //0.5 0.5 0.5 0.5
        }
        // Every type reaches this line, whether listed or not, so the result never signals
        // failure.
        return true;
    }
}
