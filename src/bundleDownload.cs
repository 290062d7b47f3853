/*
 * Loads every asset bundle listed in wwwManager's bundle info before handing over to a
 * bundleLoader. Awake may switch to the second download URL on low memory or narrow screens, and
 * creates the proto, net and UI manager objects if asked and missing. Unless _ignDependObjects is
 * set, Awake calls Init, which builds _loadList and starts wwwManager.LoadBundle. Update polls
 * LoadBundleNext until it reports completion, then initialises uim, frees memory, re-enables the
 * bundleLoader and destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class bundleDownload : MonoBehaviour
{
	bool _isAllBundleLoad;

	public bool _ignDependObjects;	// 의존 객체가 생성 되지 않음
	public bool _loadProtoObj;
	public bool _loadNetObj;
	public bool _loadUIManagerGame;

	public bundleLoader _bundleLoader;

	List<assetBundleName> _loadList = new List<assetBundleName>();
	/// <summary>
	/// Filled by LoadBundle through ref and passed back into every LoadBundleNext call.
	/// </summary>
	int[] _bundleLoad;

	bool _isInit;
	public void Init()
	{
		if (_isInit)
			return;
		_isInit = true;

		Caching.maximumAvailableDiskSpace = 838860800;

		wwwManager.LoadBundleInfo();
		foreach (bundleInfo i in wwwManager._bundleInfo)
		{
			assetBundleName a = new assetBundleName();
			a._name = i._name;
			a._nameHC = a._name.GetHashCode();
			_loadList.Add(a);
		}

		wwwManager.LoadBundle(this, _loadList, (wwwManager._gotoDownLoad == true) ? 1 : 2, ref _bundleLoad, true);
	}

	/// <summary>
	/// Sums bundle sizes over _loadList; with nowDownload set, only bundles with a nonzero _curLoad
	/// and a live _loading request count. Example with nowDownload false: sizes 100 and 300, the
	/// first with _curLoad 2 and the second loading at progress 0.5, give cur 250 and total 400.
	/// cur and total stay untouched when the total is 0, and the return value tells whether all
	/// bundles are loaded.
	/// </summary>
	public bool GetProgress(ref long cur, ref long total, bool nowDownload)
	{
		long t = 0;
		long c = 0;
		// Once everything is loaded, cur equals total. Update clears _loadList at that point, so
		// the sums become 0 and cur and total keep their previous values.
		if (_isAllBundleLoad)
		{
			if (!nowDownload)
			{
				foreach (assetBundleName n in _loadList)
				{
					bundleInfo b = wwwManager.GetBundleInfo(n._name);
					t += b._size;
				}
			}
			else
			{
				foreach (assetBundleName n in _loadList)
				{
					bundleInfo b = wwwManager.GetBundleInfo(n._name);
					if (b._curLoad == 0)
						continue;

					if (b._loading != null)
						t += b._size;
				}
			}

			c = t;
			if (t > 0)
			{
				total = t;
				cur = c;
			}

			return true;
		}

		if (!nowDownload)
		{
			foreach (assetBundleName n in _loadList)
			{
				bundleInfo b = wwwManager.GetBundleInfo(n._name);
				if (b._curLoad == 2)
					c += b._size;
				else if (b._loading != null)
					c += (long)(b._size * b._loading.progress);

				t += b._size;
			}
		}
		else
		{
			foreach (assetBundleName n in _loadList)
			{
				bundleInfo b = wwwManager.GetBundleInfo(n._name);
				if (b._curLoad != 0)
				{
					if (b._loading != null)
					{
						c += (long)(b._size * b._loading.progress);
						t += b._size;
					}
				}
			}
		}

		if (t > 0)
		{
			total = t;
			cur = c;
		}

		return false;
	}

	void Awake() {
		int screenWidth = Screen.width;
		if (SystemInfo.systemMemorySize < (768) || screenWidth < (1024))
		{
			wwwManager._downloadURL = wwwManager._downloadURL2;
		}

		// The bundleLoader stays inactive until Update finds every bundle loaded.
		if (_bundleLoader != null)
			_bundleLoader.gameObject.SetActive(false);

		shaderManager.Init();
		wwwManager.LoadBundleInfo();
		gu.Init_GameUtil(true, true);

		if (_loadProtoObj)
		{
			if (gProto._this == null)
				Instantiate(SceneBase.ResourcesLoad("_gProto", resLoadType.GameObject, 1));
		}

		if (_loadNetObj)
		{
			if (netPeer._this == null)
				Instantiate(SceneBase.ResourcesLoad("_gNet", resLoadType.GameObject, 1));
		}

		if (_loadUIManagerGame)
		{
			if (UIManagerGame._this == null)
			{
				UIManagerGame a = (UIManagerGame)Instantiate((UIManagerGame)SceneBase.ResourcesLoad("_gManagerGame", resLoadType.UIManagerGame, 0));
				a.gameObject.SetActive(false);
			}
		}

		if ( !_ignDependObjects )
			Init();
	}

	void Update () {
		// With _ignDependObjects set, Update does nothing until Init is called.
		if (!_isInit)
			return;

		if (!_isAllBundleLoad && wwwManager.LoadBundleNext(this, _loadList, _bundleLoad, true))
		{
			_isAllBundleLoad = true;
			if (uim._this != null)
				uim._this.Init();
			_loadList.Clear();

			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
		}

		if (_isAllBundleLoad)
		{
			if (_bundleLoader != null)
            {
                _bundleLoader.gameObject.SetActive(true);
				if (_bundleLoader._ignDependObjects)
					_bundleLoader.Init();
			}

			DestroyImmediate(gameObject);
		}
	}
}
