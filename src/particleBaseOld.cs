/*
 * Sets up the material and animator bundles for a ParticleRenderer effect in Awake, or only
 * reports its bundle during preloading. It then destroys the object once the inspector-set
 * _lifeTime has run out.
 */
using UnityEngine;

public class particleBaseOld : MonoBehaviour
{
	public ParticleRenderer	_pr;

	public bool				_isBundleLoad;
	public bool				_isAnimatorBundle;
	public string			_defBundle;

	public float			_lifeTime;

	//-------------------------------------------------

	void Awake()
	{
		if(bundleLoader._isPreLoad)
		{
			bundleLoader._preLoadBundle = _defBundle;
			enabled = false;
			return;
		}

		if(_pr == null)
			_pr = GetComponent<ParticleRenderer>();

		if(_isBundleLoad == true)
		{
			mtrlBundle[] comps = GetComponentsInChildren<mtrlBundle>();
			foreach(mtrlBundle t in comps)
			{
				t.Init(_defBundle, true);
			}

			if(_isAnimatorBundle == true)
			{
				animatorBundle[] comps1 = GetComponentsInChildren<animatorBundle>();
				foreach(animatorBundle t in comps1)
				{
					t.Init(_defBundle);
				}
			}
		}

	}

	/// <summary>
	/// There is no looping case: the countdown always runs, and a _lifeTime of 0 or less destroys
	/// the object on the first LateUpdate.
	/// </summary>
	void LateUpdate()
	{
		_lifeTime -= gu._deltaTime;
		if(_lifeTime < 0.0f)
		{
			DestroyImmediate(gameObject);
			return;
		}
	}
}
