using UnityEngine;
using System;

/// <summary>
/// 3D scene of the upgrade window, made from upgrade_win._prefabUpgrade: its own camera and
/// ambient light, the upgrade effect in its middle (upgrade_win puts the two item buttons either
/// side of where _camera shows it), a faster effect while the upgrade is sped up, a burst when it
/// completes and a background effect once the item has reached its last upgrades.
/// </summary>
public class sceneUpgrade : MonoBehaviour
{
	public	Color			_ambient;
	public	Camera			_camera;						// camera of the scene
	public	GameObject		_effUpgrade;					// runs while the item upgrades
	public	GameObject		_effSpeedUp;					// runs beside it while the upgrade is sped up or boosted
	public	GameObject		_prefabComplete;				// burst made where the upgrade effect stands when it completes
	public	GameObject		_effBG;							// background once the upgrade chain is at its end

	[NonSerialized]
	public	upgrade_win		_parent;						// reference parent

	private	Color			_saveAmbient;

	private void Awake()
	{
		// Destroy must be called, or the scene ambient light stays on the global render settings.
		_saveAmbient = RenderSettings.ambientLight;
		RenderSettings.ambientLight = _ambient;
	}

	/// <summary>
	/// The parent is set right after the scene is made, so the effects match the item from the
	/// first frame the scene runs: an upgrade still under way keeps its effect (one that has run
	/// its time is being completed by the window).
	/// </summary>
	private void Start()
	{
		itemData	item = _parent._item;
		bool		running = item._upgrading != 0 && item._uprgadeRate < 1f;

		_effUpgrade.SetActive(running);
		if (_effSpeedUp != null)
			_effSpeedUp.SetActive(running && (item._upgrading == 2 || item._upgrading == 11));

		SetBGEffect();
	}

	public void StartUpgrade()
	{
		_effUpgrade.SetActive(true);
	}

	public void UpgradeSpeedUp()
	{
		_effUpgrade.SetActive(true);
		if (_effSpeedUp != null)
			_effSpeedUp.SetActive(true);
	}

	/// <summary>
	/// The running effects stop and the burst goes off in their place.
	/// </summary>
	public void CompleteUpgrade()
	{
		if (_prefabComplete != null)
		{
			GameObject	eff = (GameObject)GameObject.Instantiate(_prefabComplete);
			eff.transform.parent = transform;
			eff.transform.position = _effUpgrade.transform.position;
		}

		_effUpgrade.SetActive(false);
		if (_effSpeedUp != null)
			_effSpeedUp.SetActive(false);
	}

	/// <summary>
	/// Follows upgrade_win._AllUpdated: the background effect shows once the item is at its last
	/// upgrade (-1) or has finished them all (1).
	/// </summary>
	public void SetBGEffect()
	{
		if (_effBG != null)
			_effBG.SetActive(_parent._AllUpdated != 0);
	}

	public void Destroy()
	{
		RenderSettings.ambientLight = _saveAmbient;
	}
}
