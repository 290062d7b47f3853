/*
 * Drives a LensFlare's brightness as the product of its original brightness, a fade factor, a
 * highlight pulse scale and the hide/off switches. Awake removes the object and its collider
 * objects when option_win._support2 is false; otherwise it caches the flare and can load its Flare
 * asset from a bundle. Each Update first works out the pulse scale, then fades in at _appSpeed,
 * counts _duration down, or fades out at _disappSpeed once _duration is zero, destroying
 * everything when the fade passes zero. SetEnd starts that fade-out, and SetHighLight starts the
 * pulse.
 */
using UnityEngine;

public class lensFlareCtrl : MonoBehaviour
{
    public bool _isBundleLoad;
    public string _bundle;
    public string _base;
    public GameObject[] _ColliderObj;

    private LensFlare _flare;
    private float _orgBrightness;
    /// <summary>
    /// A value of -1 means no fade-in: Awake then sets _appAdvTime to 1, and Update also sets -1
    /// here once a fade-in completes.
    /// </summary>
    public float _appSpeed = -1;
    public float _disappSpeed = 1;
    /// <summary>
    /// Values of 10000 or more never count down, so the flare stays until SetEnd is called.
    /// </summary>
    public float _duration = 10000;
    private float _show = 1;
    [System.NonSerialized] public float _on = 1;

    private bool _highLight = false;
    public float _highLightSpeed1 = 10;
    public float _highLightSpeed2 = 2;
    public float _highLightScale = 1.2f;
    public float _highLightDuration = 0.2f;
    private float _appAdvTime;
    private float _highAdvTime;
    float _highDuration;
    float _highSpeed1;
    float _highSpeed2;


    public void Hide(bool hide)
    {
        if(hide)
        {
            _show = 0;
            foreach (GameObject Obj in _ColliderObj)
                Obj.SetActive(false);
        }
        else
        {
            _show = 1;
            foreach (GameObject Obj in _ColliderObj)
                Obj.SetActive(true);
        }
    }

    public void Off(bool off)
    {
        if(off)
        {
            _on = 0;
            foreach (GameObject Obj in _ColliderObj)
                Obj.SetActive(false);
        }
        else
        {
            _on = 1;
            foreach (GameObject Obj in _ColliderObj)
                Obj.SetActive(true);
        }
    }


    public void SetEnd()
    {
        // Update fades out on a later frame only if the fade-in is over and _disappSpeed is not
        // -1.
        _duration = 0;
    }


    public void SetHighLight()
    {
        _highLight = true;

        // Update marks finished phases by setting these working copies to -1, so copying the
        // public settings again lets a later call restart the pulse.
        _highDuration = _highLightDuration;
        _highSpeed1 = _highLightSpeed1;
        _highSpeed2 = _highLightSpeed2;
    }


    void Awake()
    {
        if(!option_win._support2)
        {
            DestroyImmediate(gameObject);

            foreach (GameObject Obj in _ColliderObj)
            DestroyImmediate(Obj);

            return;
        }

        _flare = GetComponent<LensFlare>();
        _orgBrightness = _flare.brightness;

        // The flare starts dark; _appAdvTime starts at its default of 0 and rises in Update.
        if(_appSpeed != -1)
            _flare.brightness = 0;
        else
            _appAdvTime = 1;

        gameObject.layer = 0;
        foreach (GameObject Obj in _ColliderObj)
            Obj.layer = 0;


        if(_isBundleLoad)
            _flare.flare = (Flare)(wwwManager.Load(_bundle, _base, wwwLoadType.Flare));
    }


    void Update()
    {
        float highLightScale = 1;
        if(_highLight)
        {
            // The pulse rises at _highSpeed1 until _highAdvTime reaches 1, holds for _highDuration
            // seconds, then falls at _highSpeed2 to 0 and clears _highLight. With the defaults it
            // rises in 0.1 s, holds 0.2 s and falls in 0.5 s.
            if(_highSpeed1 != -1)
            {
        		_highAdvTime += gu._deltaTime * _highSpeed1;
                if(_highAdvTime > 1)
                {
                    _highAdvTime = 1;
                    _highSpeed1 = -1;
                }

                highLightScale = Mathf.Lerp(1, _highLightScale, _highAdvTime);
            }
            else if(_highDuration <= 0 && _highSpeed2 != -1)
        	{
        		_highAdvTime -= gu._deltaTime * _highSpeed2;
                if(_highAdvTime < 0)
                {
                    _highAdvTime = 0;
                    _highSpeed2 = -1;
                    _highLight = false;
                }

                highLightScale = Mathf.Lerp(1, _highLightScale, _highAdvTime);
        	}
            else if(_highDuration > 0)
            {
                _highDuration -= gu._deltaTime;
                if(_highDuration < 0)
                    _highDuration = 0;

                highLightScale = _highLightScale;
            }
        }


        // With _appSpeed 2, _appAdvTime reaches 1 after 0.5 s and the speed is set to -1, which
        // ends the fade-in.
        if(_appSpeed != -1)
        {
    		_appAdvTime += gu._deltaTime * _appSpeed;
            if(_appAdvTime > 1)
            {
                _appAdvTime = 1;
                _appSpeed = -1;
            }

            _flare.brightness = _orgBrightness * _appAdvTime * highLightScale * _show * _on;
        }
        else if(_duration <= 0 && _disappSpeed != -1)
    	{
    		// The fade starts from the current _appAdvTime, which is 1 after a finished fade-in,
    		// so _disappSpeed 1 takes one second. The return after destruction keeps the destroyed
    		// flare from being written.
    		_appAdvTime -= gu._deltaTime * _disappSpeed;
            if(_appAdvTime < 0)
            {
                DestroyImmediate(gameObject);
                foreach (GameObject Obj in _ColliderObj)
                    DestroyImmediate(Obj);
                return;
            }

            _flare.brightness = _orgBrightness * _appAdvTime * highLightScale * _show * _on;
    	}
        else
        {
            if(_duration < 10000)
            {
                _duration -= gu._deltaTime;
                if(_duration < 0)
                    _duration = 0;
            }
            // _appAdvTime is left out here because it is 1 whenever this branch is reached after a
            // fade-in.
            _flare.brightness = _orgBrightness * highLightScale * _show * _on;
        }
    }
}
