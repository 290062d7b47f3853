/*
 * Turns this object into a hidden trigger on its own layer that holds a texture, either loaded
 * through Init from a bundle or taken from its renderer's material.
 */
using UnityEngine;

public class aroundColor : MonoBehaviour {
    public const float _mulFactor = 2.1f;
    public Texture2D _aroundColorTex;

    public bool _awakeLoad;
    public string _bundle;
    public string _base;

    void Awake() {
        if (_awakeLoad) Init(_bundle);
        gameObject.layer = (int)ObjLayer._around_color;
        Collider col = gameObject.GetComponent<Collider>();
        if (gameObject.renderer != null) gameObject.renderer.enabled = false;
        col.isTrigger = true;
        // The material texture is used only when Init loaded nothing.
        if (_aroundColorTex == null && renderer != null) _aroundColorTex = (Texture2D)renderer.material.mainTexture;
        enabled = false;
    }

    public void Init(string defBundle) {
        // Blank fields fall back to the caller's bundle and the object's name.
        string bundle = (_bundle == null || _bundle.Length < 1) ? defBundle : _bundle;
        string fileName = (_base == null || _base.Length < 1) ? name : _base;
        _aroundColorTex = (Texture2D)wwwManager.Load(bundle, fileName, wwwLoadType.Texture);
    }
}
