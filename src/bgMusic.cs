/*
 * Loads background-music clips into this object's AudioSource components in Awake, wraps each
 * source in a bgmControl, and publishes itself through the static _this. Callers play or stop
 * tracks by index; playing one track stops every other track first. Update advances each control's
 * fades every frame, using the UI delta time scaled by the fade-in and fade-out speeds.
 */
using UnityEngine;

public class bgMusic : MonoBehaviour
{
	public static bgMusic _this;
	public bool _useTimeScale;
	public bundleEleName[] _audioName;
	bgmControl[] _control;
	public bool _isBundleLoad = true;
	public string _defBundle = "sound";
	public float _fadeInSpeed = 0.5f;
	public float _fadeOutSpeed = 0.25f;


	public bool IsPlaying( int idx )
	{
		return	_control[ idx ]._isPlaying;
	}
	public void AudPlayDirect( int idx )
	{
		if( SaveData._optBGM ){
			_control[ idx ]._audio.Play();
		}
	}
	public void AudPlay( int idx, bool fadeIn = true, bool stopFadeOut = true, bool imm = false )
	{
		int iMax = _control.Length;
		// An index past the last control stops every track instead, e.g. with three sources
		// AudPlay(3) stops all three.
		if( idx >= iMax ){
			AudStop( stopFadeOut );
			return;
		}
		for( int ix = 0; ix < iMax; ix++ ){
			if( ix == idx ) continue;
			_control[ ix ].AudStop( stopFadeOut );
		}
		_control[ idx ].AudPlay( fadeIn, imm );
	}
	public void AudStop( bool fadeOut )
	{
		foreach( bgmControl control in _control ){
			control.AudStop( fadeOut );
		}
	}
	public void FadeOut( float fadeOutSpeed )
	{
		// The new speed stays in effect for later fades, because Update reads this field each
		// frame.
		_fadeOutSpeed = fadeOutSpeed;
		foreach( bgmControl control in _control ){
			control.AudStop( true );
		}
	}


    void Awake()
    {
		_this = this;
		AudioSource[] source = GetComponents<AudioSource>();
		if( _audioName != null && _audioName.Length > 0 ){
			for( int ix = 0, max = _audioName.Length; ix < max; ix++ ){
				// The clip is loaded whenever bundle loading is on, or only when the source has no
				// clip assigned.
				if( _isBundleLoad || source[ix].clip == null ){
					if( _audioName[ix] != null && _audioName[ix].IsValid() ){
						source[ix].clip = ( AudioClip )wwwManager.Load( _audioName[ix].GetBundle( _defBundle ), _audioName[ix]._name, wwwLoadType.AudioClip );
					}
				}
			}
		}
		_control = new bgmControl[ source.Length ];
		for( int ix = 0, max = _control.Length; ix < max; ix++ ){
			_control[ix] = new bgmControl( source[ix] );
		}
		BgmOnOff();
    }

	void OnDestroy()
	{
		// Clears the static reference only if it still points at this instance, so a newer
		// instance stays registered.
		if( _this != this ) return;
		_this = null;
	}

	void Update()
	{
		foreach( bgmControl control in _control ){
			control.Update( _useTimeScale, gu._uiDeltaTime * _fadeInSpeed, gu._uiDeltaTime * _fadeOutSpeed );
		}
    }

	public void BgmOnOff()
	{
		foreach( bgmControl bc in _control ){
			bc.BgmOnOff( gameObject );
		}
	}
}
