/*
 * Adds a flash overlay to a next-frame text button. InitFlash builds a per-button material from a
 * shader and a flash texture and gives it to the uvAnim component on the same object. LateUpdate
 * follows whether the owning frame is shown: it starts, pauses or stops the effect, and it
 * computes a level lock. DrawButton reads and advances the shared _showDir and _showAdv fields to
 * fade the button, draws a lock icon when locked, and then draws the flash. InitFlash runs from
 * Awake; without a uvAnim, _effEnable stays false and LateUpdate returns at once.
 */
using UnityEngine;

public class btn_nextFrameTextFlash : btn_nextFrameText
{
    public Texture _flashTex;
    public bundleEleName _flashTexName;

    protected bool _effEnable;
    protected Material _material;
    protected uvAnim _effMtrl;

    public float _flashIntensity = 1.0f;
    public float _stTime = 0.6f;
    protected float _showSpeed = 2.0f;

    bool _lock;

    protected int _showDir;
    protected float _showAdv;
    protected float _saveLoop;

    void Awake()
    {
        InitFlash();
    }

    public void InitFlash()
    {
        _effMtrl = GetComponent<uvAnim>();
        // With no uvAnim there is nothing to drive, so the method leaves the effect disabled.
        if (_effMtrl == null) return;

        // The flash texture is loaded by name from a bundle when the button is bundle-loaded or no
        // texture was assigned. A null or invalid name leaves _flashTex unchanged.
        if (_isBundleLoad || _flashTex == null)
        {
            if (_flashTexName != null && _flashTexName.IsValid()) _flashTex = (Texture)wwwManager.Load(_flashTexName.GetBundle(_defBundle), _flashTexName._name, wwwLoadType.Texture);
        }

        // A new Material is created so that SetTexture and SetFloat affect only this button.
        _material = new Material(shaderManager._shader[81]);
        _material.SetTexture("_ReflTex", _flashTex);
        _material.SetFloat("_mul", _flashIntensity);
        _effMtrl._material = _material;
        _effMtrl._useUITime = true;
        // The effect is kept disabled until LateUpdate sees the frame shown.
        _effMtrl.enabled = false;
        _effEnable = true;
        // _saveLoop keeps the configured loop value so LateUpdate can restore it after setting
        // _loop to 0 while pressed.
        _saveLoop = _effMtrl._loop;
    }

    void OnDestroy()
    {
        _material = null;
    }

    public void LateUpdate()
    {
        if (!_effEnable) return;

        if (_showDir != 2 && _frame.IsShow() > 0)
        {
            _showDir = 1;
            _setHide = false;

            // The main texture is set to _Texture1 when the hide branch cleared it or when
            // uim._resetDependentDevice is set.
            if (_material.mainTexture == null || uim._resetDependentDevice) _material.mainTexture = _Texture1;
            // Rewinding only while the effect is disabled keeps a running effect from restarting
            // every frame.
            if (!_effMtrl.enabled) _effMtrl.Rewind(_stTime);

            // While the button is pressed (P1 or P2), looping is turned off; otherwise the saved
            // loop value is restored.
            if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2)
                _effMtrl._loop = 0f;
            else
                _effMtrl._loop = _saveLoop;
        }
        else if (_frame.IsShow() == 0)
        {
            _showDir = 0;
            _showAdv = 0f;
            _setHide = true;

            if (_effMtrl.enabled)
            {
                _effMtrl.enabled = false;
                _material.mainTexture = null;
            }
        }

        // The lock is recomputed from scratch each frame and stays false unless the button is
        // shown and character data exists.
        _lock = false;

        if (_Show && netPeer._this != null && netPeer._this.GetCurCharData() != null)
        {
            if (_type == LobbyBtnType._singleGameType)
            {
                // For example, a single-game button leading to GameDS is locked for a level-9
                // character when _dsLimitLevel is 10.
                if (_nextFrameType == frameType.GameDS && netPeer._this.GetCurCharData()._level < gProto._this._dsLimitLevel) _lock = true;
                else if (_nextFrameType == frameType.GameIW && netPeer._this.GetCurCharData()._level < gProto._this._iwLimitLevel) _lock = true;
            }
            else if(_type == LobbyBtnType._multiplay || _type == LobbyBtnType._multiplayMatching)
            {
                if (_nextFrameType == frameType.ZoneSelect && netPeer._this.GetCurCharData()._level < gProto._this._zoneLimitLevel) _lock = true;
                else if (_nextFrameType == frameType.ZoneSelectRaid && netPeer._this.GetCurCharData()._level < gProto._this._raidLimitLevel) _lock = true;
                else if (_nextFrameType == frameType.ZoneSelectPvP && netPeer._this.GetCurCharData()._level < gProto._this._pvpLimitLevel) _lock = true;
            }
        }
    }

    public override void DrawButton()
    {
        if (_PosSize.width == 0) return;

        if (_showDir > 0)
        {
            // The fade rises by delta time times _showSpeed, so at speed 2 a full fade-in takes
            // 0.5 s of UI time. At 1 it is clamped and _showDir returns to 0.
            _showAdv += gu._uiDeltaTime * _showSpeed;

            if (_showAdv > 1f)
            {
                _showDir = 0;
                _showAdv = 1f;
            }

            _curColor.a *= _showAdv;
        }
        else if (_showDir < 0)
        {
            // Counting down reverses the fade. At zero the button is marked hidden and the effect
            // disabled.
            _showAdv -= gu._uiDeltaTime * _showSpeed;

            if (_showAdv < 0f)
            {
                _showDir = 0;
                _showAdv = 0f;

                _setHide = true;
                _effMtrl.enabled = false;
            }

            _curColor.a *= _showAdv;
        }

        // Nothing is drawn while the fade is at zero.
        if (_showAdv <= 0f) return;

        DrawBtnBasePressAnim();

        if (_lock)
        {
            gu._tmpC = _curColor;
            // The lock icon uses a copy of the color with alpha capped at 1.
            if (gu._tmpC.a > 1.0f) gu._tmpC.a = 1f;
            gu.DrawTexture(scene_lobby._this._lockTex._texture, gu.ps_, gu._tmpC, true, _UsingViewport);
        }

        if (_effEnable)
        {
            if (_ignPress)
            {
                // For ignore-press buttons, a press hides the base by zeroing alpha. With a zero
                // saved loop, the flash is suppressed through _showDir = 2; otherwise the effect
                // is simply disabled.
                if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_P3)
                {
                    _curColor.a = 0f;

                    if (_saveLoop == 0f) _showDir = 2;
                    else _effMtrl.enabled = false;
                }
            }

            // The flash is drawn only while uvAnim's _advTime is below 1. Colors with alpha under
            // 1/255 are skipped as invisible.
            if (_showDir != 2 && _effMtrl._advTime < 1f)
            {
                gu._tmpC = _CurColor * _curColor * _effMtrl._curColor;

                if (gu._tmpC.a >= 1f/255)
                {
                    _material.SetVector(_effMtrl._colorName, gu._tmpC);
                    gu.drawTexture(_material.mainTexture, gu.ps_, _material);
                }
            }
        }
    }
}
