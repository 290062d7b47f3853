/*
 * Picks idle and walk animations for a character from its rigidbody velocity. It cross-fades
 * between a looping idle, an occasional second idle and forward or backward walk clips, and steps
 * aside while an attack, a damage animation or death plays. Awake finds charBase here or on the
 * parent (pets) and registers itself on it. In a preload pass Awake only queues the bundle names
 * and disables itself; otherwise it loads the clips and registers their wrap modes. With
 * _wingCycle set, a walk clip is only left near the end of its cycle.
 */
using UnityEngine;

public class idlewalk : MonoBehaviour
{
  public bool _wingCycle;

  public Animation _idle1Anim;
  public bundleEleName _idle1AnimName;
  public Animation _idle2Anim;
  public bundleEleName _idle2AnimName;
  public Animation _walkFAnim;
  public bundleEleName _walkFAnimName;
  public Animation _walkBAnim;
  public bundleEleName _walkBAnimName;

  charBase _obj;

  public float _idle2FrequentlyTime = 1.0f;
  public float _idleBlendTime = 0.25f;
  public float _idle1Speed = 1.0f;
  public float _idle2Speed = 1.0f;
  public float _walkThreshold = 1.0f;
  public float _walkBlendTime = 0.5f;
  public float _walkSpeed = 1.0f;

  bool _dmg;
  bool _idle;
  bool _walk;
  bool _firstIdle;
  float _idleTime;
  float _idleAdvTime;
  float _walkTime;
  float _walkAdvTime;

  public Animation GetAnim() { return _obj.animation; }

  /// <summary>
  /// A null clip is ignored; other clips must already be registered on the Animation, which Awake
  /// does with SetAnimation.
  /// </summary>
  void StartBlendAnim(AnimationClip anim, float speed, float duration)
  {
    if(anim == null)
      return;

    AnimationState acAnim = GetAnim()[anim.name];
    acAnim.blendMode = AnimationBlendMode.Blend;
    acAnim.enabled = true;
    acAnim.speed = speed;

    GetAnim().CrossFade(anim.name, duration);
  }
  void Awake()
  {
    _obj = GetComponent<charBase>();
    if(_obj == null && transform.parent) //pet
      _obj = transform.parent.GetComponent<charBase>();
    _obj._idlewalk = this;
    
    if(bundleLoader._isPreLoad)
    {
      if(_obj._isAnimBundleLoad)
      {
        if(_idle1AnimName != null && _idle1AnimName.IsValid()) bundleLoader.AddPreLoadName(_idle1AnimName, _obj._defBundle, wwwLoadType.Animation);
        if(_idle2AnimName != null && _idle2AnimName.IsValid()) bundleLoader.AddPreLoadName(_idle2AnimName, _obj._defBundle, wwwLoadType.Animation);
        if(_walkFAnimName != null && _walkFAnimName.IsValid()) bundleLoader.AddPreLoadName(_walkFAnimName, _obj._defBundle, wwwLoadType.Animation);
        if(_walkBAnimName != null && _walkBAnimName.IsValid()) bundleLoader.AddPreLoadName(_walkBAnimName, _obj._defBundle, wwwLoadType.Animation);
      }
      // Disabled after queuing, so Update never runs in the preload pass.
      enabled = false; 
      return;
    }
  
    // Squared so it can be compared with sqrMagnitude, for example a threshold of 2 becomes 4.
    _walkThreshold *= _walkThreshold;
    if(_obj._isAnimBundleLoad)
    {
      if(_idle1Anim == null && _idle1AnimName._name.Length > 0) _idle1Anim = (wwwManager.Load(_idle1AnimName.GetBundle(_obj._defBundle), _idle1AnimName._name, wwwLoadType.Animation) as Animation);
      if(_idle2Anim == null && _idle2AnimName._name.Length > 0) _idle2Anim = (wwwManager.Load(_idle2AnimName.GetBundle(_obj._defBundle), _idle2AnimName._name, wwwLoadType.Animation) as Animation);
      if(_walkFAnim == null && _walkFAnimName._name.Length > 0) _walkFAnim = (wwwManager.Load(_walkFAnimName.GetBundle(_obj._defBundle), _walkFAnimName._name, wwwLoadType.Animation) as Animation);
      if(_walkBAnim == null && _walkBAnimName._name.Length > 0) _walkBAnim = (wwwManager.Load(_walkBAnimName.GetBundle(_obj._defBundle), _walkBAnimName._name, wwwLoadType.Animation) as Animation);
    }
    if(_idle1Anim != null) _obj.SetAnimation(_idle1Anim.clip, WrapMode.Loop);
    if(_idle2Anim != null) _obj.SetAnimation(_idle2Anim.clip, WrapMode.ClampForever);
    if(_walkFAnim != null) _obj.SetAnimation(_walkFAnim.clip, WrapMode.Loop);
    if(_walkBAnim != null) _obj.SetAnimation(_walkBAnim.clip, WrapMode.Loop);
  }
  void Update()
  {
    bool isPlayAnim = false;
    if(_obj._attMgr.IsPlaying() || _obj._isDmgAnimPlay || _obj._isDeath)
      isPlayAnim = true;

    if(isPlayAnim)
    {
      _dmg = true;
      _idle = _walk = false;
      _idleTime = 0.0f;
      _idleAdvTime = 0.0f;
      // MaxValue lets the _wingCycle wait pass at once, and _dmg forces an idle to start as soon
      // as the playing animation ends, even if the character is moving.
      _walkAdvTime = float.MaxValue;
      return;
    }

    Vector3 velocity = _obj.rigidbody.velocity;
    int isWalk = velocity.sqrMagnitude > _walkThreshold ? 1 : 0;
    if(isWalk != 0)
    {
      float angle = Vector3.Angle(_obj.transform.rotation * gu._v3forward, velocity);
      // Facing versus velocity: 30° walks forward, 90° counts as standing, 150° walks backward.
      if(angle > 45.0f && angle < 135.0f) isWalk = 0;
      else if(angle >= 135.0f) isWalk = -1;
    }

    if(_idle)
    {
      _idleAdvTime += _obj.getDeltaTime();
      // With only idle1, _idleTime stays 0, so the idle lasts until a walk starts; otherwise the
      // timer ends the idle and the next pass picks the other idle clip.
      if(_idleTime > 0.0f)
      {
        _idleTime -= _obj.getDeltaTime();
        if(_idleTime < 0.0f)
          _idle = false;
      }
    }
    else if(_wingCycle && _walk)
    {
      _walkAdvTime += _obj.getDeltaTime();
      if(_walkAdvTime > _walkTime)
        _walkAdvTime = 0.0f;
    }

    if(!_idle)
    {
      if(isWalk == 0 || _dmg)
      {
        // With _wingCycle, the walk continues until within 0.1 s of its clip's end.
        if(!_wingCycle || _walkAdvTime > _walkTime - 0.1f)
        {
          _dmg = false;
          _idle = true;
          _walk = false;
          _idleAdvTime = 0.0f;

          if(_idle2Anim == null)
          {
            StartBlendAnim(_idle1Anim.clip, _idle1Speed, _idleBlendTime);
          }
          else if(!_firstIdle)
          {
            StartBlendAnim(_idle1Anim.clip, _idle1Speed, _idleBlendTime);
            // Example: a 2 s idle1 clip with _idle2FrequentlyTime 1 plays 2 to 4 s before idle2
            // takes over.
            _idleTime = _idle1Anim.clip.length * (1.0f + Random.Range(0.0f, _idle2FrequentlyTime));
            _firstIdle = true;
          }
          else
          {
            StartBlendAnim(_idle2Anim.clip, _idle2Speed, _idleBlendTime);
            _idleTime = _idle2Anim.clip.length;
            _firstIdle = false;
          }
          return;
        }
      }
    }

    // A walk starts only after the idle has blended for _idleBlendTime. Switching directly between
    // forward and backward starts no new clip, because _walk is already true.
    if(!_walk && isWalk != 0 && _idleAdvTime > _idleBlendTime)
    {
      // Backward movement uses the forward clip when there is no backward clip.
      if(isWalk == 1 || _walkBAnim == null)
      {
        StartBlendAnim(_walkFAnim.clip, _walkSpeed, _firstIdle ? _walkBlendTime : 0.2f);
        _walkTime = _walkFAnim.clip.length;
      }
      else
      {
        StartBlendAnim(_walkBAnim.clip, _walkSpeed, _firstIdle ? _walkBlendTime : 0.2f);
        _walkTime = _walkBAnim.clip.length;
      }

      _idle = false;
      _walk = true;
      _firstIdle = false;
      _walkAdvTime = 0.0f;
    }
  }
}
