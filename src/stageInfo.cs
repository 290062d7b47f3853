/*
 * Prepares a stage's lighting and materials, then drives two timed background effects. Awake sets
 * the ambient light, loads thunder clips and sorts the materials of enabled child renderers into
 * four groups by shader name, swapping in replacement shaders. Each call to update steps a fade to
 * black and back (_blackDir) and a lightning flash cycle (_isThunderEffect). Both effects recolour
 * or reshade the same material groups. They share _isColorMR: whichever swaps shaders first sets
 * it, and whichever restores them clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class stageInfo : MonoBehaviour {
	
	public GameObject _CamLimit_01;
	public GameObject _CamLimit_02;
	
	public Color _ambient = gu._colorWhite;

	public Light _defLight;
	public GameObject _colorMap;
	[System.NonSerialized] public Color _bgColor = gu._colorWhite;

	public float _gravity = 12.0f;
	public bool _moveZoom = true;
	public bool _debugIgnLimit;	 				// 이거 true면 카메라 막힘 무시?
	public bool _enableIconGroup = true;		// IconGroup On / Off
	public bool _navMeshMap = true;
	public float _navMeshChkY = 5;

	public float _CamLimitYAxis;
	public bool _heightMode;		//높이 맵 위로 넘어가지 못하게함
	public bool _mapViewMode;		//raycast확인용 cube를 껐다 켰다함
	public bool _fallTypeMap;		// 중력방향 떨어지는 타입(늪,soil)
	public bool _transpDiff2VertexLit = true;

	public bool _thunderEffectOnStart;
	public AudioClip[] _thunderSounds;
	public bundleEleName[] _thunderSoundsName;

	// Black BG Effect
	[System.NonSerialized] public int _blackDir;					// 0 = none, 1 = in, 2 = black, -1 = out
	float _advBlackEffect;
	float _blackEffectSpeed;

	// Thunder Effect
	float _lightDefIntensity;
	float _advThunderEffect;
	int _isThunderEffect;
	float _thunderEffectSpd;
	float _thunderEffectCycle;
	int _thunderEffectCount;

	// Material Map
	bool _isColorMR;
	List<Material> _colorMR1;
	List<Material> _colorMR2;
	List<Material> _colorMR3;
	List<Material> _colorMR4;
	List<Color> _colorMR4c;
	List<MeshRenderer> _renderMesh;

	void Awake() {
		enabled = false;
		if(SceneBase._base == null) {			// Test Editor Mode이면 Skip
			return;
		}

		_colorMR1 = new List<Material>() ;
		_colorMR2 = new List<Material>() ;
		_colorMR3 = new List<Material>() ;
		_colorMR4 = new List<Material>() ;
		_colorMR4c = new List<Color>() ;
		_renderMesh = new List<MeshRenderer>() ;

		// White serves as the unset value, so a stage gets pure white ambient only through the
		// scene setting.
		if(_ambient == gu._colorWhite) {
			_ambient = RenderSettings.ambientLight;           //Scene에서 받아오는 ambient light color
		}
		SceneBase._base._ambientLight = _ambient;
		gu.SetAmbient(SceneBase._base._ambientLight, (int)SaveData._optShader);
		if(_defLight != null) {
			if(!_defLight.gameObject.activeSelf){
				_defLight.gameObject.SetActive(true);
			}
			_defLight.cullingMask = -460755455;
			// StartThunderEffect reads _defLight, so the automatic start is only possible when a
			// light is set.
			if(_thunderEffectOnStart) {
				StartThunderEffect();
			}
		}
		if(_colorMap != null){
			if(!_colorMap.activeSelf){
				_colorMap.SetActive(true);
			}
			if(_colorMap.renderer != null){
				_colorMap.renderer.enabled = false;
			}
		}
		if(_thunderSoundsName != null) {
			for(int i = 0, iEnd = _thunderSoundsName.Length ; i < iEnd ; i++) {
				if(_thunderSoundsName[i].IsValid()) {
					// Clips are stored at the name's index, so _thunderSounds must be at least as
					// long as _thunderSoundsName.
					_thunderSounds[i] = (AudioClip)wwwManager.Load(_thunderSoundsName[i].GetBundle("sound"), _thunderSoundsName[i]._name, wwwLoadType.AudioClip);
				}
			}
		}

		MeshRenderer[] mrList = GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer mr in mrList) {
			if(!mr.enabled) {
				continue;
			}
			mr.castShadows = false;
			// Renderer.materials yields this renderer's own material instances, so the shader
			// swaps below do not touch shared assets.
			foreach(Material m in mr.materials) {
				if(m.shader.name == "Diffuse" || m.shader.name == "Mobile/Diffuse") {
					m.shader = shaderManager._shader[56];
					_colorMR1.Add(m);
					// A renderer is added once per matching material, so _renderMesh can hold it
					// more than once.
					_renderMesh.Add(mr);
				}else if(m.shader.name == "DiffuseAlpha" || m.shader.name == "Transparent/Diffuse") {
					// With _transpDiff2VertexLit off, transparent, cutout and unlit-colour
					// materials are left out of every group.
					if(_transpDiff2VertexLit) {
						m.shader = shaderManager._shader[57];
						m.color = gu._colorWhite;
						_colorMR2.Add(m);
						_renderMesh.Add(mr);
					}
				}else if(m.shader.name == "Transparent/Cutout/Diffuse") {
					if(_transpDiff2VertexLit) {
						m.shader = shaderManager._shader[58];
						m.color = gu._colorWhite;
						_colorMR3.Add(m);
						_renderMesh.Add(mr);
					}
				}else if(m.shader.name == "Unlit/unlit_Color") {
					if(_transpDiff2VertexLit) {
						_colorMR4.Add(m);
						// Original colours are kept in _colorMR4 order and restored by index when
						// the fade out ends.
						_colorMR4c.Add(m.color);
						_renderMesh.Add(mr);
					}
				}
			}	
		}
	}
	public void update() {
		// Steps both effects once; nothing advances while a loading scene exists or the game scene
		// is not ready.
		if(SceneGame._game == null || SceneGame._game._appManager == null || scene_loading._this != null) {				// Scene Loading이면 Skip
			return;
		}
		BlackBGUpdate();
		ThunderUpdate();
	}

	public void SetBlackBGEffect(float speed = 0.8f) {
		if(_blackDir == 1) return;			// already
		_advBlackEffect = 0;
		_blackEffectSpeed = speed;
		_blackDir = 1;
	}
	public void RestoreBlackBGEffect(float speed = 1.0f) {
		// Returns only when a fade out is already running.
		if(_blackDir == -1 && _blackDir != 2) return;	// already
		_advBlackEffect = 0;
		_blackEffectSpeed = speed;
		_blackDir = -1;
		// Renderers hidden at the end of a fade in are shown again before fading back.
		foreach(MeshRenderer mr in _renderMesh) {
			mr.enabled = true;
		}
	}
	public void StartThunderEffect() {
		if(_isThunderEffect == 1) return;	// already
		_isThunderEffect = 1;
		_lightDefIntensity = _defLight.intensity;
		// The first flash waits 3 to 8 s. Random.Range with ints excludes 4, so a burst has -1 to
		// 3 follow-up flashes, and none when the count is 0 or less.
		_thunderEffectCycle = 3.0f + Random.value * 5.0f;
		_thunderEffectCount = Random.Range(-1, 4);
		_thunderEffectSpd = 3.5f + Random.value * 4.0f;
	}
	public void StopThunderEffect() {
		if(_isThunderEffect != 1) return;	// already
		_isThunderEffect = -1;
	}
	void BlackBGUpdate() {
		if(_blackDir == 1) {// In
			if(!_isColorMR) {
				_isColorMR = true;
				foreach(Material m in _colorMR1) {
					m.shader = shaderManager._shader[2];
				}
				foreach(Material m in _colorMR2) {
					m.shader = shaderManager._shader[4];
				}
				foreach(Material m in _colorMR3) {
					m.shader = shaderManager._shader[6];
				}
			}
			// The fade takes 1 / speed units of gu._uiDeltaTime2, so the default 0.8 finishes
			// after 1.25.
			_advBlackEffect += gu._uiDeltaTime2 * _blackEffectSpeed;
			_bgColor = _ambient * UIManagerGame._this._curveInBlack.Evaluate(_advBlackEffect);
			foreach(Material m in _colorMR1) {
				m.color = _bgColor;
			}
			foreach(Material m in _colorMR2) {
				m.color = _bgColor;
			}
			foreach(Material m in _colorMR3) {
				m.color = _bgColor;
			}
			foreach(Material m in _colorMR4) {
				m.color = _bgColor;
			}
			// Fully dark: the renderers are hidden and state 2 holds until RestoreBlackBGEffect.
			if(_advBlackEffect > 1) {
				_advBlackEffect = 0;
				_blackDir = 2;
				foreach(MeshRenderer mr in _renderMesh) {
					mr.enabled = false;
				}
			}
		}else if(_blackDir == -1) {	// Out
			_advBlackEffect += gu._uiDeltaTime2 * _blackEffectSpeed;
			_bgColor = _ambient * UIManagerGame._this._curveOutBlack.Evaluate(_advBlackEffect);
			foreach(Material m in _colorMR1) {
				m.color = _bgColor;
			}
			foreach(Material m in _colorMR2) {
				m.color = _bgColor;
			}
			foreach(Material m in _colorMR3) {
				m.color = _bgColor;
			}
			foreach(Material m in _colorMR4) {
				m.color = _bgColor;
			}
			// Fade out done: shaders go back to the stage replacements, groups 2 and 3 to white,
			// and group 4 to its saved colours.
			if(_advBlackEffect > 1) {
				_advBlackEffect = 0;
				_blackDir = 0;
				if(_isColorMR) {
					_isColorMR = false;
					foreach(Material m in _colorMR1) {
						m.shader = shaderManager._shader[56];
					}
					foreach(Material m in _colorMR2) {
						m.shader = shaderManager._shader[57];
						m.color = gu._colorWhite;
					}
					foreach(Material m in _colorMR3) {
						m.shader = shaderManager._shader[58];
						m.color = gu._colorWhite;
					}
					int count = 0;
					foreach(Material m in _colorMR4) {
						m.color = _colorMR4c[count++];
					}
				}
			}
		}
	}

	void ThunderUpdate() {
		if(_isThunderEffect != 0) {	// -1 : end, 0 : none, 1 : for
			_thunderEffectCycle -= gu._deltaTime;
			// A flash starts only after the wait runs out. During the wait a stop ends the effect
			// at once, while a flash already under way runs to its end.
			if(_thunderEffectCycle < 0) {
				_advThunderEffect += gu._deltaTime * _thunderEffectSpd;
				if(SaveData._optShader > 0) {
					_defLight.intensity = _lightDefIntensity + UIManagerGame._this._curveThunder.Evaluate(_advThunderEffect);
				}

				// Only the first frame of a flash, and only while _isColorMR is still clear, swaps
				// shaders and may play a sound; an _optShader of 0 skips both.
				if(!_isColorMR) {
					_isColorMR = true;
					if(SaveData._optShader > 0) {
						foreach(Material m in _colorMR1) {
							m.shader = shaderManager._shader[2];
						}
						foreach(Material m in _colorMR2) {
							m.shader = shaderManager._shader[4];
						}
						foreach(Material m in _colorMR3) {
							m.shader = shaderManager._shader[6];
						}
						// A 75% chance plays a random clip within 2 units of the camera root on
						// each axis.
						if(SaveData._optEFS && Random.value > 0.25f) {
							AudioSource.PlayClipAtPoint( _thunderSounds[Random.Range(0, _thunderSounds.Length)],
								uim._this._CameraRoot.transform.position + new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f) * 4.0f,
								uim.GetEFSVolume());
						}
					}
				}
				if(_advThunderEffect > 1) {
					if(_thunderEffectCount > 0) {
						_thunderEffectCount--;
						float r = Random.value;
						// Cubing biases the gap toward short values: r 0.5 gives 0.1 + 0.25 = 0.35
						// s, and the range is 0.1 to 2.1 s.
						r = r * r * r * 2.0f;
						_thunderEffectCycle = 0.1f + r;
						_thunderEffectSpd = 3.5f + Random.value * 4.0f;
					}else {
						// Burst finished: roll a new count and wait 3 to 8 s again.
						_thunderEffectCount = Random.Range(-1, 4);
						_thunderEffectCycle = 3.0f + Random.value * 5.0f;
					}
					_advThunderEffect = 0;
					_defLight.intensity = _lightDefIntensity;
					// A pending stop takes effect once the flash finishes.
					if(_isThunderEffect < 0) {
						_isThunderEffect = 0;
					}
					if(_isColorMR) {
						_isColorMR = false;
						if(SaveData._optShader > 0) {
							foreach(Material m in _colorMR1) {
								m.shader = shaderManager._shader[56];
							}
							foreach(Material m in _colorMR2) {
								m.shader = shaderManager._shader[57];
							}
							foreach(Material m in _colorMR3) {
								m.shader = shaderManager._shader[58];
							}
						}
					}
				}
			}else if(_isThunderEffect < 0) {// -1 : end, 0 : none, 1 : for
				_isThunderEffect = 0;
				if(_isColorMR) {
					_isColorMR = false;
					if(SaveData._optShader > 0) {
						foreach(Material m in _colorMR1) {
							m.shader = shaderManager._shader[56];
						}
						foreach(Material m in _colorMR2) {
							m.shader = shaderManager._shader[57];
						}
						foreach(Material m in _colorMR3) {
							m.shader = shaderManager._shader[58];
						}
					}
				}
			}
		}
	}
}
