using UnityEngine;

/// <summary>
/// One background music track of bgMusic: its AudioSource, whether the track is meant to be
/// playing, and its fade. The source's volume when the control is made is the track's full
/// volume; a fade-in starts from silence and rises to it, a fade-out falls to silence and then
/// stops the source. The music option (SaveData._optBGM) decides whether a track that is meant to
/// play is heard: with it off the source stays stopped, and turning it on again (BgmOnOff)
/// resumes the tracks that are meant to play.
/// </summary>
public class bgmControl
{
	public AudioSource	_audio;
	public bool			_isPlaying;

	float				_maxVolume;
	float				_volume;
	/// <summary>
	/// 1 while fading in, -1 while fading out, 0 at rest.
	/// </summary>
	int					_fade;

	public bgmControl( AudioSource audio )
	{
		_audio		= audio;
		_maxVolume	= audio.volume;
		_volume		= _maxVolume;
	}

	/// <summary>
	/// A track that is already playing keeps its place (a fade-out is turned back into a
	/// fade-in); imm starts it again from the beginning.
	/// </summary>
	public void AudPlay( bool fadeIn, bool imm )
	{
		bool playing = _isPlaying && _fade != -1;
		_isPlaying = true;

		if( fadeIn )
		{
			if( !playing || imm )
				_volume = 0f;
			_fade = 1;
		}
		else
		{
			_volume = _maxVolume;
			_fade = 0;
		}
		_audio.volume = _volume;

		if( SaveData._optBGM && ( imm || !_audio.isPlaying ) )
			_audio.Play();
	}

	public void AudStop( bool fadeOut )
	{
		_isPlaying = false;
		if( fadeOut && _audio.isPlaying )
		{
			_fade = -1;
			return;
		}
		_fade = 0;
		_audio.Stop();
	}

	/// <summary>
	/// Applies the music option: the source of a track meant to play starts when the option is on
	/// (if the music object is active) and stops when it is off.
	/// </summary>
	public void BgmOnOff( GameObject obj )
	{
		if( SaveData._optBGM )
		{
			if( _isPlaying && !_audio.isPlaying && obj.activeInHierarchy )
			{
				_audio.volume = _volume;
				_audio.Play();
			}
		}
		else
		{
			if( _audio.isPlaying )
				_audio.Stop();
		}
	}

	/// <summary>
	/// Runs the fade by the given steps (shares of the full volume); with useTimeScale the fade
	/// follows the game's time scale, slowing with a slowed game.
	/// </summary>
	public void Update( bool useTimeScale, float fadeIn, float fadeOut )
	{
		if( _fade == 0 )
			return;

		if( useTimeScale )
		{
			fadeIn	*= gu._timeScale;
			fadeOut	*= gu._timeScale;
		}

		if( _fade > 0 )
		{
			_volume += fadeIn * _maxVolume;
			if( _volume >= _maxVolume )
			{
				_volume = _maxVolume;
				_fade = 0;
			}
			_audio.volume = _volume;
		}
		else
		{
			_volume -= fadeOut * _maxVolume;
			if( _volume <= 0f )
			{
				_volume = 0f;
				_fade = 0;
				_audio.Stop();
			}
			_audio.volume = _volume;
		}
	}
}
