/*
 * Drives the gacha flare. The axis spins and spawns up to 70 gachaMtrl objects that orbit and fall
 * into it, and its child LensFlare brightens as they hit, with each gachaMtrl calling Collision
 * when it leaves its band. Once more than 25 exist, Update shortens the spawn interval and raises
 * _boostSpeed and _collision, which the materials read. After all 70 are spawned, the next hit
 * starts the flare timer, which shows the reward through the parent gacha_win, removes the white
 * overlay and destroys this object; the materials then destroy themselves.
 */
using UnityEngine;
using System;

public class gachaCenterAxis : MonoBehaviour
{
    public gachaMtrl _prefabMtrl;
    public GameObject _prefabEffect;
    public float _createTick;
    public AnimationCurve _curveFlare;
	public float _flareScale;

	[NonSerialized] public bool _isFlare;
    [NonSerialized] public float _boostSpeed = 1;
    [NonSerialized] public float _collision = 1;
    private int _mtrlCount;
    private float _advTime;
    private Vector3 _rot;

    private LensFlare _flare;
    private float _brightness;
    private float _brightSpeed;
    private float _advFlareTime = float.MaxValue;

    private gacha_win _parent;

    public void Collision(GameObject effect)
    {
        // An _mtrlCount of int.MaxValue marks the flare as started, so later hits do nothing. A
        // count of 70 means every material has been spawned, so this hit sets the final brightness
        // and starts the flare timer.
        if (_mtrlCount == int.MaxValue)
            return;
        else if (_mtrlCount == 70)
        {
            _mtrlCount = int.MaxValue;
			_brightness = 200.0f * _flareScale;
            _brightSpeed = 4.0f;
            _advFlareTime = 0;
        }
        else if (_mtrlCount >= 30)
        {
            _brightness += 0.2f * _flareScale;
            _brightSpeed = 1;
        }
    }

    private void Start()
    {
        _flare = GetComponentInChildren<LensFlare>();
        _parent = transform.parent.GetComponent<sceneGacha>()._parent;
        if (netPeer._this._gachaCount > 1)
        {
            Time.timeScale = gu._timeScale = 1.0f;
            gu.SetTimeScale(2.0f, 2.0f, false);
        }
    }
    private void CreateMaterial()
    {
        gachaMtrl _mtrl = (gachaMtrl)Instantiate(_prefabMtrl);
        _mtrl.Init(this, _prefabEffect, UnityEngine.Random.Range(0, 10));
    }
    private void Update()
    {
        _rot.y -= gu._deltaTime * 30;
        transform.eulerAngles = _rot;
        if (_mtrlCount > 25)
        {
            _createTick -= gu._deltaTime * 0.1f;
            if (_createTick < 0)
                _createTick = 0;
            _boostSpeed += gu._deltaTime * 2;
            if (_boostSpeed > 4.5f)
                _boostSpeed = 4.5f;
            _collision += gu._deltaTime * 0.4f;
        }
        _advTime += gu._deltaTime;
        if (_advTime > _createTick && _mtrlCount < 70)
        {
            // Catches up on missed spawns within one frame: with _createTick 0.1 and _advTime 0.35
            // it spawns three and leaves 0.05. Once _createTick has shrunk to 0, it spawns all
            // remaining materials up to 70 at once.
            for (; ; ) { 
                _mtrlCount++;
                CreateMaterial();
                if (_mtrlCount == 70)
                    break;

                _advTime -= _createTick;
                if (_advTime < _createTick)
                    break;
            }
        }

        // The flare brightness climbs by _brightSpeed per second and is clamped at the target set
        // by Collision.
        if (_brightness != _flare.brightness)
        {
            _flare.brightness += gu._deltaTime * _brightSpeed;
            if (_flare.brightness > _brightness)
                _flare.brightness = _brightness;
        }

        if (_advFlareTime != float.MaxValue)
        {
            _advFlareTime += gu._deltaTime;
            _brightSpeed = _curveFlare.Evaluate(_advFlareTime);
            if (_advFlareTime > 0.1f)
                _isFlare = true;
            if (_advFlareTime > 0.75f)
            {
                gu.SetTimeScale(1.0f, 4.0f, false); _parent.ShowItem(); // set timescale 4sec
            }
            if (_advFlareTime > 1)
            {
                _parent.RemoveWhite();
                GameObject.DestroyImmediate(gameObject);
            }
        }
    }
}
