/*
 * Shows and plays particles only while the object is visible, and hides and pauses them when it is
 * not. While visible, emission on _part's root particle system is switched off when the frame rate
 * drops below 15 and back on otherwise. Start nulls systems whose renderer was disabled, so they
 * stay hidden.
 */
using UnityEngine;

public class visibleParticle : MonoBehaviour {
	public GameObject				_part;

	ParticleSystem[]			_particles;
	bool						_isVisible;

	bool						_isEmit = true;

	void Start () {
		_particles = _part.GetComponentsInChildren<ParticleSystem>();
		for(int i=0,imax=_particles.Length;i<imax;i++) {
			if(!_particles[i].renderer.enabled) {
				_particles[i] = null;
			}
		}
	}

	void Update() {
		if(SceneBase._base == null) {
			return;
		}

		if(_isVisible) {
			// _isEmit makes each switch happen once rather than every frame.
			if(SceneBase._base._fps < 15) {
				if(_isEmit) {
					_isEmit = false;
					_part.particleSystem.enableEmission = false;
				}
			}
			else {
				if(!_isEmit) {
					_isEmit = true;
					_part.particleSystem.enableEmission = true;
				}
			}
		}
	}
	
	void OnBecameVisible() {
		if(_isVisible)
			return;

		_isVisible = true;

		foreach(var r in _particles) {
			if(r != null) {
				r.renderer.enabled = true;
			}
		}
		_part.particleSystem.Play(true);
	}

	void OnBecameInvisible() {
		if(!_isVisible)
			return;
		
		_isVisible = false;

		foreach(var r in _particles) {
			if(r != null) {
				r.renderer.enabled = false;
			}
		}
		_part.particleSystem.Pause(true);
	}
}
