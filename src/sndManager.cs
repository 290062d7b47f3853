/*
 * Queues character sound effects and plays each once its delay has run out. sndManager.sound adds
 * a sndEle to the shared static list _sndEle. sndManager.Update, called with either fixed or
 * normal frame time, ticks each entry and drops those that report done. Delete drops entries by id
 * that have not played yet. The sound and dmgSndEle classes hold clips that Init loads by name
 * through wwwManager. Playback always goes through sndEle.Play, which does nothing while the
 * effect option is off.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

[System.Serializable]
public class sound
{
	public float _time;
	public float _volume;
	public AudioClip _sound;
	public bundleEleName _soundName;
	/// <summary>
	/// Loads only while _sound is empty and the name is valid, so a clip already assigned is kept.
	/// </summary>
	public void Init(string bundle)
	{
		if (_sound == null && _soundName != null && _soundName.IsValid())
		{
			_sound = (AudioClip)wwwManager.Load(_soundName.GetBundle(bundle), _soundName._name, wwwLoadType.AudioClip);
		}
	}
}
[System.Serializable]
public class dmgSndEle
{
	public AudioClip _dmgSoundDie;
	public AudioClip _dmgSound1;
	public AudioClip _dmgSound2;
	public AudioClip _dmgSound3;
	public AudioClip _dmgSound4;
	public AudioClip _dmgSound5;
	public AudioClip _dmgSoundV1;
	public AudioClip _dmgSoundV2;
	public AudioClip _dmgSoundV3;
	public AudioClip _dmgSoundV4;
	public AudioClip _dmgSoundV5;
	public bundleEleName _dmgSoundDieName;
	public bundleEleName _dmgSound1Name;
	public bundleEleName _dmgSound2Name;
	public bundleEleName _dmgSound3Name;
	public bundleEleName _dmgSound4Name;
	public bundleEleName _dmgSound5Name;
	public bundleEleName _dmgSoundV1Name;
	public bundleEleName _dmgSoundV2Name;
	public bundleEleName _dmgSoundV3Name;
	public bundleEleName _dmgSoundV4Name;
	public bundleEleName _dmgSoundV5Name;

	/// <summary>
	/// With isBundleLoad true every field whose name is valid is loaded again, even if it is
	/// already set; with false only empty fields are filled. A null or invalid name leaves its
	/// field as it is.
	/// </summary>
	public void Init(string bundle, bool isBundleLoad)
	{
		if (isBundleLoad || _dmgSoundDie == null)
		{
			if (_dmgSoundDieName != null && _dmgSoundDieName.IsValid())
			{
				_dmgSoundDie = (AudioClip)wwwManager.Load(_dmgSoundDieName.GetBundle(bundle), _dmgSoundDieName._name, wwwLoadType.AudioClip);
			}
		}
		if (isBundleLoad || _dmgSound1 == null)
		{
			if (_dmgSound1Name != null && _dmgSound1Name.IsValid())
			{
				_dmgSound1 = (AudioClip)wwwManager.Load(_dmgSound1Name.GetBundle(bundle), _dmgSound1Name._name, wwwLoadType.AudioClip);
			}
		}
		if (isBundleLoad || _dmgSound2 == null)
		{
			if (_dmgSound2Name != null && _dmgSound2Name.IsValid())
			{
				_dmgSound2 = (AudioClip)wwwManager.Load(_dmgSound2Name.GetBundle(bundle), _dmgSound2Name._name, wwwLoadType.AudioClip);
			}
		}
		if (isBundleLoad || _dmgSound3 == null)
		{
			if (_dmgSound3Name != null && _dmgSound3Name.IsValid())
			{
				_dmgSound3 = (AudioClip)wwwManager.Load(_dmgSound3Name.GetBundle(bundle), _dmgSound3Name._name, wwwLoadType.AudioClip);
			}
		}
		if (isBundleLoad || _dmgSound4 == null)
		{
			if (_dmgSound4Name != null && _dmgSound4Name.IsValid())
			{
				_dmgSound4 = (AudioClip)wwwManager.Load(_dmgSound4Name.GetBundle(bundle), _dmgSound4Name._name, wwwLoadType.AudioClip);
			}
		}
		if (isBundleLoad || _dmgSound5 == null)
		{
			if (_dmgSound5Name != null && _dmgSound5Name.IsValid())
			{
				_dmgSound5 = (AudioClip)wwwManager.Load(_dmgSound5Name.GetBundle(bundle), _dmgSound5Name._name, wwwLoadType.AudioClip);
			}
		}
		//
		if (isBundleLoad || _dmgSoundV1 == null)
		{
			if (_dmgSoundV1Name != null && _dmgSoundV1Name.IsValid())
			{
				_dmgSoundV1 = (AudioClip)wwwManager.Load(_dmgSoundV1Name.GetBundle(bundle), _dmgSoundV1Name._name, wwwLoadType.AudioClip);
			}
		}
		if (isBundleLoad || _dmgSoundV2 == null)
		{
			if (_dmgSoundV2Name != null && _dmgSoundV2Name.IsValid())
			{
				_dmgSoundV2 = (AudioClip)wwwManager.Load(_dmgSoundV2Name.GetBundle(bundle), _dmgSoundV2Name._name, wwwLoadType.AudioClip);
			}
		}
		if (isBundleLoad || _dmgSoundV3 == null)
		{
			if (_dmgSoundV3Name != null && _dmgSoundV3Name.IsValid())
			{
				_dmgSoundV3 = (AudioClip)wwwManager.Load(_dmgSoundV3Name.GetBundle(bundle), _dmgSoundV3Name._name, wwwLoadType.AudioClip);
			}
		}
		if (isBundleLoad || _dmgSoundV4 == null)
		{
			if (_dmgSoundV4Name != null && _dmgSoundV4Name.IsValid())
			{
				_dmgSoundV4 = (AudioClip)wwwManager.Load(_dmgSoundV4Name.GetBundle(bundle), _dmgSoundV4Name._name, wwwLoadType.AudioClip);
			}
		}
		if (isBundleLoad || _dmgSoundV5 == null)
		{
			if (_dmgSoundV5Name != null && _dmgSoundV5Name.IsValid())
			{
				_dmgSoundV5 = (AudioClip)wwwManager.Load(_dmgSoundV5Name.GetBundle(bundle), _dmgSoundV5Name._name, wwwLoadType.AudioClip);
			}
		}
	}
	/// <summary>
	/// Any type not matched before the last line, TypeV5 included, gets _dmgSoundV5.
	/// </summary>
	public AudioClip GetSound(dmgSndType type)
	{
		if (type == dmgSndType.TypeDie)
			return _dmgSoundDie;
		else if (type == dmgSndType.Type1)
			return _dmgSound1;
		else if (type == dmgSndType.Type2)
			return _dmgSound2;
		else if (type == dmgSndType.Type3)
			return _dmgSound3;
		else if (type == dmgSndType.Type4)
			return _dmgSound4;
		else if (type == dmgSndType.Type5)
			return _dmgSound5;
		//
		else if (type == dmgSndType.TypeV1)
			return _dmgSoundV1;
		else if (type == dmgSndType.TypeV2)
			return _dmgSoundV2;
		else if (type == dmgSndType.TypeV3)
			return _dmgSoundV3;
		else if (type == dmgSndType.TypeV4)
			return _dmgSoundV4;
		return _dmgSoundV5;
	}
}
/// <summary>
/// One queued sound: its owner, the id Delete matches, the delay left, and whether it has played.
/// </summary>
public class sndEle
{
	public int _id;
	public charBase _obj;
	public bool _play;
	public float _sndTime;
	public float _volume;
	public AudioClip _sndClip;
	public sndEle(charBase obj, int id, float sndTime, AudioClip sndClip, float volume)
	{
		_id = id;
		_obj = obj;
		_sndTime = sndTime;
		_volume = volume;
		_sndClip = sndClip;
	}
	/// <summary>
	/// Returns true when the entry should be removed. For example, with a delay of 0.25 and 0.1 of
	/// scaled time per call, the delay goes 0.15, 0.05, then -0.05 (the clip plays), then -0.15,
	/// which is below _chkPriod, so it returns true.
	/// </summary>
	public bool Update(bool fixedUpdate)
	{
		if (_obj != null)
		{
			// The delay runs on the owner's time, scaled by _charSpdStiff, so slowed or stiffened
			// characters also delay their sounds. With no owner the entry is removed without
			// playing.
			float deltaTime = fixedUpdate ? _obj.getFixedDeltaTime() : _obj.getDeltaTime();
			deltaTime *= _obj._charSpdStiff;
			_sndTime -= deltaTime;
			if (_sndTime < 0f)
			{
				if (_play == false)
				{
					_play = true;
					Play(_obj,_sndClip,_volume);
				}
				// A played entry stays queued until its delay passes _chkPriod. Meanwhile sound()
				// still sees the clip as queued and refuses a repeat with a non-negative delay.
				if (_sndTime < sndManager._chkPriod)
					return true;
				
			}
		}
		else
			return true;
		return false;
	}
	/// <summary>
	/// PlayClipAtPoint plays at the owner's position, with volume scaled by the effect volume
	/// setting.
	/// </summary>
	public static void Play(charBase obj, AudioClip sndClip, float volume = 1f)
	{
		if (SaveData._optEFS && obj != null && sndClip != null)
			AudioSource.PlayClipAtPoint(sndClip,obj.transform.position,volume * uim.GetEFSVolume());
	}
}
public class sndManager
{
	/// <summary>
	/// How far below zero a played entry's delay must fall before Update removes it.
	/// </summary>
	public static float _chkPriod = -0.1f;		// fixed update
	public static List<sndEle> _sndEle = new List<sndEle>();
	/// <summary>
	/// Returns null if the effect option is off, the clip is null, or the delay is non-negative and
	/// the same clip is already queued for any owner. A negative delay skips that check and is used
	/// as its absolute value, so -0.3 queues the clip with a 0.3 delay even when it is already
	/// queued. A volume of 0 becomes 1.
	/// </summary>
	public static sndEle sound(charBase obj, int id, float sndTime, AudioClip sndClip, float volume)
	{
		if (SaveData._optEFS == false)
			return null;
		if (sndClip == null)
			return null;
		for (int i = 0, im = _sndEle.Count; i < im; i++)
		{
			sndEle ele = _sndEle[i];
			if (sndClip != null)
				if (sndTime >= 0f && ele._sndClip == sndClip)
					return null;
		}
		sndEle sMgr = new sndEle(obj,id,sndTime >= 0f ? sndTime : -sndTime,sndClip,(volume == 0f) ? 1f : volume);
		_sndEle.Add(sMgr);
		return sMgr;
	}
	public static void Start()
	{
	}
	public static void Update(bool fixedUpdate)
	{
		// Walking backward lets RemoveAt drop entries without skipping the next one.
		for (int i = _sndEle.Count - 1; i >= 0; i--)
		{
			sndEle ele = _sndEle[i];
			if (ele.Update(fixedUpdate))
				_sndEle.RemoveAt(i);
		}
	}
	public static void Delete(int id)
	{
		for (int i = _sndEle.Count - 1; i >= 0; i--)
		{
			sndEle ele = _sndEle[i];
			// Entries that have already played are left for Update to remove.
			if (ele._id == id)
				if (ele._play == false)
					_sndEle.RemoveAt(i);
		}
	}
}
