/*
 * Tracks asset bundles: the bundle list read from a text resource, the bundles loaded so far and
 * the objects taken from them. LoadBundleInfo must run first, because loading and unloading look
 * up version, CRC and progress in _bundleInfo. LoadBundle starts a limited number of wwwLoad
 * coroutines. LoadBundleNext, polled by the caller, marks finished entries in a shared state array
 * and starts the next pending one. Load pulls assets out of a loaded bundle and caches them per
 * bundle, while UnLoadBundle and UnLoadBundleAll release bundles along with their cached objects.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public class bundleInfo
{
	public string _name;
	public int _version;
	public uint _crc;
	public long _size;
	[NonSerialized]
	public WWW _loading;
	[NonSerialized]
	public int _curLoad;
	[NonSerialized]
	public string _error;
}

[Serializable]
public class assetBundleName
{
	public string _name;
	public bundlePriority _priority;
	public string _objName;

	[NonSerialized]
	public int _nameHC;
	[NonSerialized]
	public bool _isLoaded;
}

[Serializable]
public class bundleEleName
{
	public string _name;
	public string _bundle;
	
	[NonSerialized]
	public wwwLoadType _type;

	public bool IsValid()
	{
		if (_name != null && _name.Length > 0) return true;
		return false;
	}
	/// <summary>
	/// Resolution order is this entry's _bundle, then defBundle, then _defBundle; for example, an
	/// empty _bundle with a null defBundle gives "UIRes".
	/// </summary>
	public string GetBundle(string defBundle = null)
	{
		if (_bundle != null && _bundle.Length > 0) return _bundle;
		return ((defBundle == null || defBundle.Length == 0) ? wwwManager._defBundle : defBundle);
	}
}

/// <summary>
/// One loaded bundle. _objs, _types and _nameHCs are parallel lists, appended together by Load,
/// that cache assets by type and by the hash of their name.
/// </summary>
public class wwwData
{
	public bundlePriority _priority;
	public int _loadCount;
	public string _name;
	public bool _isLoadOk;
	public WWW _www;
	public List<UnityEngine.Object> _objs = new List<UnityEngine.Object>();
	public List<wwwLoadType> _types = new List<wwwLoadType>();
	public List<int> _nameHCs = new List<int>();
	public AssetBundle _assetBundle;
}

public class wwwManager
{
	public const string _defBundle = "UIRes";
	public static bundleInfo[] _bundleInfo;
	public static bool _gotoDownLoad;
	
	public class sortBundleInfo : System.Collections.IComparer
	{
		/// <summary>
		/// Sorts by _size ascending, so after LoadBundleInfo the list runs from the smallest bundle
		/// to the largest.
		/// </summary>
		int System.Collections.IComparer.Compare(object x, object y)
		{
			bundleInfo bx = (bundleInfo)x;
			bundleInfo by = (bundleInfo)y;
			if (bx._size < by._size) return -1;
			if (bx._size > by._size) return 1;
			return 0;
		}
	}

	/// <summary>
	/// Linear search that returns null for an unknown name; _bundleInfo must already be loaded.
	/// </summary>
	public static bundleInfo GetBundleInfo(string name)
	{
		foreach (bundleInfo b in _bundleInfo)
		{
			if (name == b._name) return b;
		}
		return null;
	}
	public static bool IsLoaded(string bundleName)
	{
		foreach (wwwData w in _wwwLoad)
		{
			if (w._name == bundleName)
				return w._isLoadOk;
		}
		return false;
	}
	public static string _downloadURL = "http://down.example/asset/";
	public static string _downloadURL2 = "http://down.example/asset2/";
	/// <summary>
	/// Returns false without reading when the list already exists or the "bundle" text resource is
	/// missing. The first line holds the count, and each following line holds name, version, CRC
	/// and size separated by single spaces, for example "ui 3 123456 2048".
	/// </summary>
	public static bool LoadBundleInfo()
	{
		if (_bundleInfo != null) return false;

		TextAsset csv = (TextAsset)SceneBase.ResourcesLoad("bundle", resLoadType.TextAsset);
		if (csv == null) return false;
		StringReader txtReader = new StringReader(csv.text);
		int bundleCnt = Convert.ToInt32(txtReader.ReadLine());
		_bundleInfo = new bundleInfo[bundleCnt];
		for (int i = 0; i < bundleCnt; ++i)
		{
			string text = txtReader.ReadLine();
			string[] read = text.Split(new char[1] { (char)' ' });
			_bundleInfo[i] = new bundleInfo();
			_bundleInfo[i]._name = read[0];
			_bundleInfo[i]._version = Convert.ToInt32(read[1]);
			// The CRC is parsed as Int64 so that values above int.MaxValue still parse before the
			// cast to uint.
			_bundleInfo[i]._crc = (uint)Convert.ToInt64(read[2]);
			_bundleInfo[i]._size = Convert.ToInt32(read[3]);
		}
		Array.Sort(_bundleInfo, new sortBundleInfo());
		return true;
	}
	/// <summary>
	/// State codes in bundleLoad are 0 for not started, -1 for loading and 1 for loaded. For
	/// example, five entries with loadMC 2 give [-1,-1,0,0,0] and start two coroutines.
	/// </summary>
	public static void LoadBundle(MonoBehaviour mono, List<assetBundleName> loadList, int loadMC, ref int[] bundleLoad,bool download)
	{
		if(loadList.Count == 0) return;

		// When the two URLs are equal, the last entry named "font" is dropped before the state
		// array is sized, so the array matches the trimmed list.
		if (_downloadURL == _downloadURL2)
		{//PC版
			for (int i = loadList.Count - 1; i >= 0; --i)
			{
				if (loadList[i]._name == "font")
				{
					loadList.RemoveAt(i);
					break;
				}
			}
		}
		bundleLoad = new int[loadList.Count];
		if (loadMC > loadList.Count) loadMC = loadList.Count;
		for (int i = 0; i < loadMC; ++i)
		{
			bundleLoad[i] = -1;
			mono.StartCoroutine(wwwLoad(loadList[i], download));
		}
	}
	/// <summary>
	/// For each finished bundle, marks at most one matching -1 entry as 1 and starts the first 0
	/// entry in its place, so each finish starts one new load. bundleLoad must be the array
	/// LoadBundle built for this same list.
	/// </summary>
	public static bool LoadBundleNext(MonoBehaviour mono, List<assetBundleName> loadList, int[] bundleLoad, bool download)
	{
		if(loadList.Count == 0) return true;
		if (bundleLoad == null) return false;

		for (int i = _wwwLoad.Count - 1; i >= 0; --i)
		{
			wwwData w = _wwwLoad[i];
			if (w._isLoadOk == true)
			{
				int over = 0;
				int cnt = loadList.Count;
				for (int j = 0; j < cnt; ++j)
				{
					if (bundleLoad[j] == -1 && w._name == loadList[j]._name)
					{
						bundleLoad[j] = 1;

						for (int k = 0; k < cnt; ++k)
						{
							if (bundleLoad[k] == 0)
							{
								bundleLoad[k] = -1;
								mono.StartCoroutine(wwwLoad(loadList[k], download));
								break;
							}
						}

						break;
					}
					// over counts only the entries before a match, so a pass that marks an entry
					// cannot return true; true comes on a later call in which every entry already
					// reads 1.
					if (bundleLoad[j] == 1) ++over;
				}
				if (over == cnt) return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Removes the last entry with that name. It clears the entry's cached objects, disposes any
	/// WWW, unloads the bundle with true so that objects loaded from it are destroyed too, and then
	/// notifies TextureResolutionManager.
	/// </summary>
	public static void UnLoadBundle(string bundleName)
	{
		for(int i=_wwwLoad.Count-1;i>=0;--i)
		{
			if(_wwwLoad[i]._name==bundleName)
			{
				_wwwLoad[i]._objs.Clear();
				_wwwLoad[i]._types.Clear();
				_wwwLoad[i]._nameHCs.Clear();
				if (_wwwLoad[i]._www != null)
				{
					_wwwLoad[i]._www.Dispose();
					_wwwLoad[i]._www = null;
				}
				if (_wwwLoad[i]._assetBundle != null)
				{
					_wwwLoad[i]._assetBundle.Unload(true);
					_wwwLoad[i]._assetBundle = null;
				}
				if(TextureResolutionManager._this!=null)
					TextureResolutionManager._this.UnLoad(bundleName);
				_wwwLoad.RemoveAt(i);
				return ;
			}
		}
	}
	/// <summary>
	/// Resets every bundleInfo's download state and disposes downloads in flight, then removes
	/// loaded bundles; unless all is true, bundles with priority always, actorAlways or precede are
	/// kept. Unused assets are released and garbage collected only when at least one bundle was
	/// removed.
	/// </summary>
	public static void UnLoadBundleAll(bool all = false)
	{
		foreach (bundleInfo b in _bundleInfo)
		{
			b._curLoad = 0;
			b._error = null;
			if (b._loading != null)
			{
				b._loading.Dispose();
				b._loading = null;
			}
		}

		int unload = 0;
		for (int i=_wwwLoad.Count - 1; i>=0; --i)
		{
			if (all == false && 
				(_wwwLoad[i]._priority == bundlePriority.always || _wwwLoad[i]._priority == bundlePriority.actorAlways || _wwwLoad[i]._priority == bundlePriority.precede))
			{//ロードしたものは不要
				continue;
			}
			_wwwLoad[i]._objs.Clear();
			_wwwLoad[i]._types.Clear();
			_wwwLoad[i]._nameHCs.Clear();
			if(_wwwLoad[i]._www!=null)
			{
				_wwwLoad[i]._www.Dispose();
				_wwwLoad[i]._www=null;
			}
			if(_wwwLoad[i]._assetBundle!=null)
			{
				_wwwLoad[i]._assetBundle.Unload(true);
				_wwwLoad[i]._assetBundle=null;
			}
			_wwwLoad.RemoveAt(i);
			++unload;
		}
		if(all == true)
		{
			_wwwLoad.Clear();
		}
		if (unload > 0)
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
		}
	}
	private static List<wwwData> _wwwLoad = new List<wwwData>();
	/// <summary>
	/// Loads one bundle as a coroutine. Without download, it skips a bundle already in _wwwLoad,
	/// and for a bundle not cached at its listed version it only sets _gotoDownLoad, so
	/// LoadBundleNext keeps that entry at -1. With download, it first unloads any loaded copy so
	/// the fetch replaces it.
	/// </summary>
	public static IEnumerator wwwLoad(assetBundleName assetBundleName, bool download)
	{
		bool alreadyLoad = false;
		if (download == false)
		{
			foreach (wwwData w in _wwwLoad)
			{
				if (w._name == assetBundleName._name)
				{//読み込み済み
					alreadyLoad = true;
					break;
				}
			}
		}
		else UnLoadBundle(assetBundleName._name);

		if (alreadyLoad == false)
		{
			// The name must appear in _bundleInfo, because info is used without a null check.
			bundleInfo info = GetBundleInfo(assetBundleName._name);
			if (download == false && 
				Caching.IsVersionCached(_downloadURL + assetBundleName._name + ".asset", info._version) == false)
			{
				_gotoDownLoad = true;
			}
			else
			{
				wwwData newWWW = new wwwData();
				newWWW._priority = assetBundleName._priority;
				newWWW._name = assetBundleName._name;
				newWWW._www = WWW.LoadFromCacheOrDownload(_downloadURL + assetBundleName._name + ".asset", info._version, info._crc);
				if (download)
				{
					info._loading = newWWW._www;
					info._curLoad = 1;
					info._error = null;
				}
				newWWW._www.threadPriority = ThreadPriority.High;
				yield return newWWW._www;
				newWWW._www.threadPriority = ThreadPriority.Low;

				if (newWWW._www.error != null)
				{
					// A 404 in the error text selects retry dialog code 3 and any other failure
					// selects code 2; the dialog is shown by whichever of the two screens exists,
					// checked in this order.
					bool serverNotFound = newWWW._www.error.Contains("404") ? true : false;
					if (download)
					{
						info._error = info._loading.error;
					}
					if (newWWW._www != null)
					{
						info._loading = null;
						info._curLoad = -1;
						newWWW._www.Dispose();
						newWWW._www = null;
					}
					if(scene_firstDownload._this!=null)
						scene_firstDownload._this.CreateWin_ReTry(serverNotFound ? 3 : 2);	//download失敗
					else if(UIManagerGame._this!=null)
						UIManagerGame._this.CreateWin_ReTry(serverNotFound ? 3 : 2);	//download失敗
				}
				else
				{
					newWWW._isLoadOk = true;
					// The bundle is kept and the WWW is disposed, so the entry's _www is null from
					// here on.
					newWWW._assetBundle = newWWW._www.assetBundle;
					if (newWWW._www != null)
					{
						info._loading = null;
						info._curLoad = 2;
						newWWW._www.Dispose();
						newWWW._www = null;
					}
					_wwwLoad.Add(newWWW);
					if (!download)
					{
						SceneBase.SetProgress(10);
					}
					else
					{
						Resources.UnloadUnusedAssets();
						System.GC.Collect();
						System.GC.WaitForPendingFinalizers();
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns the cached object when an entry matches both type and name hash code; the name
	/// string itself is not compared. Otherwise it loads the asset from the bundle as the requested
	/// type and caches it if the result is non-null. Returns null when the bundle is not loaded or
	/// the asset is absent, and because a null result is not cached, a later call asks the bundle
	/// again.
	/// </summary>
	public static UnityEngine.Object Load(string bundleName,string name, wwwLoadType type = wwwLoadType.Default)
	{
		int hc = name.GetHashCode();
		UnityEngine.Object obj = null;
		foreach (wwwData w in _wwwLoad)
		{
			if (w._name == bundleName)
			{
				for (int i=0, cnt=w._objs.Count; i<cnt; ++i)
				{
					if (w._objs[i] != null && w._types[i] == type && w._nameHCs[i] == hc)
					{
						return w._objs[i];
					}
				}
				if (type == wwwLoadType.Texture) obj = (Texture)w._assetBundle.Load(name, typeof(Texture));
				else if (type == wwwLoadType.Material) obj = (Material)w._assetBundle.Load(name, typeof(Material));
				else if (type == wwwLoadType.Animation) obj = (Animation)w._assetBundle.Load(name, typeof(Animation));
				else if (type == wwwLoadType.AnimationClip) obj = (AnimationClip)w._assetBundle.Load(name, typeof(AnimationClip));
				else if (type == wwwLoadType.AudioClip) obj = (AudioClip)w._assetBundle.Load(name, typeof(AudioClip));
				else if (type == wwwLoadType.AnimatorController) obj = (RuntimeAnimatorController)w._assetBundle.Load(name, typeof(RuntimeAnimatorController));
				else if (type == wwwLoadType.Mesh) obj = (Mesh)w._assetBundle.Load(name, typeof(Mesh));
				else if (type == wwwLoadType.Flare) obj = (Flare)w._assetBundle.Load(name, typeof(Flare));
				else if (type == wwwLoadType.Font) obj = (Font)w._assetBundle.Load(name, typeof(Font));
				else if (type == wwwLoadType.TextAsset) obj = (TextAsset)w._assetBundle.Load(name, typeof(TextAsset));
				else if (type == wwwLoadType.TextureAtlas) obj = (SmoothMoves.TextureAtlas)w._assetBundle.Load(name, typeof(SmoothMoves.TextureAtlas));
				else obj = w._assetBundle.Load(name, typeof(UnityEngine.Object));
				
				if (obj != null)
				{
					++w._loadCount;
					w._objs.Add(obj);
					w._types.Add(type);
					w._nameHCs.Add(hc);
					if (w._www != null)
					{
						//一応メモリ
						w._assetBundle.Unload(false);
					}
					// Each newly loaded asset adds 1 to the scene progress, while cache hits add
					// nothing.
					SceneBase.SetProgress(1);
				}
				break;
			}
		}
		return obj;
	}
}
