/*
 * Runs a scripted boss-appearance camera shot by reparenting the game camera under _cameraParent
 * for _endTime seconds and then returning it. StartCameraTrack saves the old parent, sets the
 * shared boss-camera flag and records this as the single current track. Update advances only the
 * current track: it eases the camera toward the new parent's origin, fires black-background
 * effects at set times, shows and hides a boss message, and at the end restores the parent and
 * eases back. A track that is no longer current destroys itself. A _curEndTime of -1 means no run
 * is pending.
 */
using UnityEngine;

public class cameraTrack : MonoBehaviour
{
    public static cameraTrack _curTrack;
    public bool _playOnAwake = true;
    public bool _setDestroy = true;
    public Transform _cameraParent;
    public float _endSmoothSpeed = 2.0f;
    public float _endTime = 3.0f;
    public float _blackBGStartTime = -1.0f;
    public float _blackBGEndTime = -1.0f;
    public bool _hideGameControl;
    public float _setFOV;
    public float _startSmoothSpeed;
    public bool _smoothRotation;
    private appManager _appManager;
    private float _curEndTime = -1.0f;
    private popupMessage1 _bossMessage;
    private int _showBossMessage;
    private bool _run;
    private bool _stCloseCamera;
    private float _advTime;
    private float _blackSt;
    private float _blackEd;
    private Transform _saveCameraParent;

    public void StartCameraTrack()
    {
        // Ignored while a run is in progress.
        if (_curEndTime != -1.0f)
        {
            return;
        }

        if (_run)
        {
            // On a rerun, the attached animation restarts from the beginning.
            animation.Stop();
            animation.Play();
        }

        _run = true;
        _advTime = 0.0f;
        _curEndTime = _endTime;
        _blackSt = _blackBGStartTime;
        _blackEd = _blackBGEndTime;
        // The sign of _startSmoothSpeed is state: positive means still easing in, and it is
        // flipped negative once the camera arrives. A negative configured value is made positive
        // here so easing can start.
        if (_startSmoothSpeed < 0.0f)
        {
            _startSmoothSpeed = -_startSmoothSpeed;
        }

        _saveCameraParent = uim._this.GetCamera().transform.parent;
        charBase._bossAppearCamera = true;
        uim._this.GetCamera().transform.parent = _cameraParent;

        // With no start smoothing, the camera snaps to the parent's origin and to the target field
        // of view.
        if (_startSmoothSpeed == 0.0f)
        {
            if (_setFOV > 0.0f)
            {
                uim._this.GetCamera().camera.fieldOfView = _setFOV;
            }

            uim._this.GetCamera().transform.localPosition = gu._v3zero;
            uim._this.GetCamera().transform.localRotation = gu._qIdentity;
        }

        uim._this.GetCamera().transform.localScale = gu._v3one;

        // Without smooth rotation, the rotation snaps even when the position eases.
        if (!_smoothRotation)
        {
            uim._this.GetCamera().transform.localRotation = gu._qIdentity;
        }

        if (_hideGameControl)
        {
            uim._this.ControlBtnHideVolumeDown(true, false);
        }

        _curTrack = this;
    }

    void Start()
    {
        if (_playOnAwake)
        {
            StartCameraTrack();
        }

        _appManager = SceneGame._game._appManager;

        if (uim._this._dmgEffect != null)
        {
            uim._this._dmgEffect.OffDanger(null, true);
        }
    }

    void OnDestroy()
    {
        if (_curTrack == this)
        {
            _curTrack = null;
        }
    }

    void Update()
    {
        if (_run && _curTrack == this)
        {
            _advTime += gu._deltaTime;

            // -1 disables an event. Each event fires once and then sets itself to -1.
            if (_blackSt != -1.0f && _blackSt < _advTime)
            {
                _blackSt = -1.0f;
                SceneGame._game._stageInfo.SetBlackBGEffect(0.8f);
            }

            // The end event counts back from the end time: endTime 3 with blackEnd 1 restores the
            // background at 2 seconds.
            if (_blackEd != -1.0f && _curEndTime - _blackEd < _advTime)
            {
                _blackEd = -1.0f;
                SceneGame._game._stageInfo.RestoreBlackBGEffect(1.0f);
            }

            if (_startSmoothSpeed > 0.0f)
            {
                // Moves a fraction of the remaining distance each frame, and stops easing once
                // within 0.025 units.
                uim._this.GetCamera().transform.localPosition = Vector3.Lerp(uim._this.GetCamera().transform.localPosition, gu._v3zero, gu._deltaTime * _startSmoothSpeed);

                if (_setFOV > 0.0f)
                {
                    uim._this.GetCamera().camera.fieldOfView = Mathf.Lerp(uim._this.GetCamera().camera.fieldOfView, _setFOV, gu._deltaTime * _startSmoothSpeed * 2.0f);
                }

                if (_smoothRotation)
                {
                    uim._this.GetCamera().transform.localRotation = Quaternion.Lerp(uim._this.GetCamera().transform.localRotation, gu._qIdentity, gu._deltaTime * _startSmoothSpeed * 2.0f);
                }

                if (uim._this.GetCamera().transform.localPosition.sqrMagnitude < (0.025f * 0.025f))
                {
                    _startSmoothSpeed = -_startSmoothSpeed;
                }
            }

            if (_curEndTime != -1.0f && _curEndTime < _advTime)
            {
                // The camera returns to its saved parent still carrying its local offset from the
                // track, then eases from there toward zero.
                uim._this.GetCamera().transform.parent = _saveCameraParent;

                // The shared flag makes the rotation, scale and control-button restore run once,
                // even though this branch runs on many frames.
                if (charBase._bossAppearCamera)
                {
                    if (!_smoothRotation)
                    {
                        uim._this.GetCamera().transform.localRotation = gu._qIdentity;
                    }

                    uim._this.GetCamera().transform.localScale = gu._v3one;
                    charBase._bossAppearCamera = false;

                    if (_hideGameControl)
                    {
                        uim._this.ControlBtnShowVolumeUp(false, false);
                    }
                }

                // With no end smoothing, the camera snaps back, field of view included, and the
                // track finishes on this frame.
                if (_endSmoothSpeed == 0.0f)
                {
                    _curEndTime = -1.0f;
                    uim._this.GetCamera().transform.localPosition = gu._v3zero;
                    uim._this.GetCamera().transform.localRotation = gu._qIdentity;
                    uim._this.GetCamera().transform.localScale = gu._v3one;
                    uim._this.GetCamera().camera.fieldOfView = uim._this.GetCamera()._defFOV;

                    if (_setDestroy)
                    {
                        if (transform.parent != null)
                        {
                            transform.parent = null;
                        }

                        DestroyImmediate(gameObject);
                    }
                }
                else
                {
                    uim._this.GetCamera().transform.localPosition = Vector3.Lerp(uim._this.GetCamera().transform.localPosition, gu._v3zero, gu._deltaTime * _endSmoothSpeed);

                    if (_setFOV > 0.0f)
                    {
                        uim._this.GetCamera().camera.fieldOfView = Mathf.Lerp(uim._this.GetCamera().camera.fieldOfView, uim._this.GetCamera()._defFOV, gu._deltaTime * _endSmoothSpeed * 2.0f);
                    }

                    if (_smoothRotation)
                    {
                        uim._this.GetCamera().transform.localRotation = Quaternion.Lerp(uim._this.GetCamera().transform.localRotation, gu._qIdentity, gu._deltaTime * _endSmoothSpeed * 2.0f);
                    }

                    // Once within 5 units, the damage effect is restored a single time.
                    if (uim._this.GetCamera().transform.localPosition.sqrMagnitude < (5.0f * 5.0f))
                    {
                        if (!_stCloseCamera)
                        {
                            _stCloseCamera = true;

                            if (uim._this._dmgEffect != null)
                            {
                                uim._this._dmgEffect.Set(_appManager._myPlayer._stat1, 0.0f);
                            }
                        }

                        if (uim._this.GetCamera().transform.localPosition.sqrMagnitude < (0.025f * 0.025f))
                        {
                            _curEndTime = -1.0f;
                            uim._this.GetCamera().transform.localPosition = gu._v3zero;
                            uim._this.GetCamera().transform.localRotation = gu._qIdentity;
                            uim._this.GetCamera().transform.localScale = gu._v3one;

                            if (_setDestroy)
                            {
                                if (transform.parent != null)
                                {
                                    transform.parent = null;
                                }

                                DestroyImmediate(gameObject);
                            }
                        }
                    }
                }
            }

            // The fade sets _blackSt to -1 when it fires, and an unset value is also -1. As a
            // result, the message normally appears on the first update at or after the fade, or on
            // the first frame if there is no fade.
            if (_showBossMessage == 0 && _blackSt + 0.5f < _advTime)
            {
                _showBossMessage = 1;
                string strBossMsg;

                if (_appManager != null && _appManager._protoZone != null)
                {
                    languageData ld = LanguageManager.getData(_appManager._protoZone._name, true);
                    string strZoneName = (ld != null) ? ld._data : _appManager._protoZone._name;
                    ld = LanguageManager.getData(_appManager._protoZone._name + "_boss", true);
                    // Placeholder text is used when the language table has no boss name.
                    string strBossName = (ld != null) ? ld._data : "이름없음";
                    protoZoneLevel curLevel = _appManager._protoZone.GetLevel(netPeer._this._curZoneProtoID);

                    // A zone level needing more than one coin selects the second message text.
                    if (curLevel != null && curLevel._needCoin > 1)
                    {
                        strBossMsg = string.Format(LanguageManager.getText("boss_app_02", true), strZoneName, strBossName);
                    }
                    else
                    {
                        strBossMsg = string.Format(LanguageManager.getText("boss_app_01", true), strZoneName, strBossName);
                    }
                }
                else
                {
                    strBossMsg = string.Format(LanguageManager.getText("boss_app_01", true), "정의되지 않은 존", "이름없음");
                }

                _bossMessage = UIManagerGame._this.CreateWin_BossMessage(30580.0f, 30400.0f, strBossMsg);
            }
            else if (_showBossMessage == 1 && _curEndTime - _blackEd - 2.0f < _advTime && 3.0f < _advTime)
            {
                _showBossMessage = -1;
                _bossMessage.DisApp();
            }
        }
        else
        {
            // Another track has replaced this one, so this object removes itself.
            if (_curTrack != this)
            {
                if (transform.parent != null)
                {
                    transform.parent = null;
                }

                DestroyImmediate(gameObject);

                if (_bossMessage != null && _bossMessage.IsDisApp())
                {
                    _bossMessage.DisApp();
                }
            }
        }
    }
}
