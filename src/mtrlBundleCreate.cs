/*
 * Sets up a loaded object once: it puts the lightmap named _lightMapName from _bundleName into
 * slot 0, then runs Init with apply on every mtrlBundle beneath it, inactive ones included.
 */
using UnityEngine;

[RequireComponent (typeof (applyPrefab))]               //applyPrefab
public class mtrlBundleCreate : MonoBehaviour
{
    public string _bundleName   = null;
    public string _lightMapName = null;
    public bool   _test         = false;
    bool _init = false;

    public void Init()
    {
        if(_init) return;
        _init = true;

        //ライトマップを含むのか・・・
        LightmapData lightmap  = new LightmapData();
        lightmap.lightmapFar   = (Texture2D)wwwManager.Load(_bundleName, _lightMapName, wwwLoadType.Texture);
        if(lightmap.lightmapFar != null)
        {
            // LightmapSettings.lightmaps returns a copy, so the edited array is assigned back; a
            // failed load leaves the lightmaps untouched.
            LightmapData[] lightmaps        = LightmapSettings.lightmaps;
            lightmaps[0]        = lightmap;
            LightmapSettings.lightmaps  = lightmaps;
        }

        mtrlBundle[] mbs = GetComponentsInChildren<mtrlBundle>(true);

        foreach(mtrlBundle m in mbs)
        {
            m.Init(_bundleName, true);
        }
    }

    void Awake()
    {
        Init();
        enabled = false;
    }
}
