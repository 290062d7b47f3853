/*
 * Drives a scene's asset-bundle start-up. Awake prepares shared managers and may unload bundles.
 * Init hides the scene's root objects and builds the bundle lists. Update loads the lists in two
 * phases, reveals the scene and destroys the loader. The first phase loads groups marked precede;
 * when it ends, the main list of always, zone, actor and dependent groups is completed,
 * deduplicated, sorted and loaded. Actor prefabs and queued objects are then instantiated and
 * destroyed with _isPreLoad set, so components such as meshBundle queue names through
 * AddPreLoadName, and those names load under a per-frame time budget.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Schema;

public class bundleLoader : MonoBehaviour {
	// Preload.
	public const bool _setBundlePreload = true;
	public const int _numItem = 250;
	public const int _numMultiDownload = 2;
	const int _numMultiLoader = 1;
	/// <summary>
	/// Set only around the Instantiate calls in Update; meshBundle reads it in Awake to treat the
	/// instance as a preload copy that is destroyed at once.
	/// </summary>
	public static bool _isPreLoad;
	/// <summary>
	/// Read by meshBundle.Awake as the fallback bundle name while preloading.
	/// </summary>
	public static string _preLoadBundle;
	static List<GameObject> _preLoadObj;	// SceneBase.ResourcesLoad() 할 필요가 없는 GameObject.
	static List<bundleEleName> _preLoadName;	// wwwManager.Load() 할 필요 있는 오브젝트.
	/// <summary>
	/// Cursors into the two static queues; Update advances _preLoadObjCur by one entry per frame
	/// and _preLoadNameCur by as many entries as fit in its time budget.
	/// </summary>
	int _preLoadObjCur;
	int _preLoadNameCur;

	/// <summary>
	/// Queues a prefab for the instantiate-and-destroy pass in Update, creating the list on first
	/// use; returns false when the same object is already queued, compared with Unity's ==
	/// operator.
	/// </summary>
	public static bool AddPreLoadObject(GameObject addObj) {
		if (_preLoadObj == null) _preLoadObj = new List<GameObject>();
		
		bool bFound = false;
		foreach (GameObject obj in _preLoadObj) {
			if (obj == addObj) { bFound = true; break; }
		}
		if (!bFound) {
			_preLoadObj.Add(addObj);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Queues a bundle entry for wwwManager.Load after the object preloads. The stored copy takes
	/// its bundle from bundleName.GetBundle(defBundle) and the given load type. It is added only
	/// when no queued entry matches on bundle, name and type together, and the method returns true
	/// when it was added.
	/// </summary>
	public static bool AddPreLoadName(bundleEleName bundleName, string defBundle, wwwLoadType type) {
		if (_preLoadName == null) _preLoadName = new List<bundleEleName>();

		bundleEleName castEach = new bundleEleName();
		castEach._bundle = bundleName.GetBundle(defBundle);
		castEach._name = bundleName._name;
		castEach._type = type;
		
		bool bFound = false;
		foreach (bundleEleName each in _preLoadName) {
			if (each._bundle == castEach._bundle && each._name == castEach._name && each._type == castEach._type) { bFound = true; break; }
		}
		if (!bFound) {
			_preLoadName.Add(castEach);
			return true;
		}
		return false;
	}

	//
	public bool _ignDependObjects;
	public bool _loadProtoObj;
	public bool _loadNetObj;
	public bool _loadUIManagerGame;
	public bool _gameMode;
	public bool _unload_UILobby;
	public bool _unload_common;
	public GameObject[] _subordinateObjs;
	public string[] _indObjectName;	// 다른 게임에서, 다른 이름은 비활성화.
	public string[] _dObjectName;	// _assetBundleName[]에서와 관계 없이, preload객체로서 비활성화된다.
	public assetBundleName[] _assetBundleName;
	/// <summary>
	/// Passed by ref to wwwManager.LoadBundle and then handed to LoadBundleNext each frame;
	/// _bundleLoad plays the same role for the main list.
	/// </summary>
	int[] _precedeBundleLoad;
	bool _isPrecedeBundleLoad;
	List<assetBundleName> _precedeLoadList = new List<assetBundleName>();

	/// <summary>
	/// _loadList gathers main-phase groups, repeats included, until the precede phase ends;
	/// _loadListActor keeps the actor groups whose prefabs still have to be instantiated.
	/// </summary>
	List<assetBundleName> _loadList = new List<assetBundleName>();
	List<assetBundleName> _loadListActor = new List<assetBundleName>();
	int[] _bundleLoad;
	bool _isBundleLoad;
	bool _isAllBundleLoad;

	/// <summary>
	/// Root objects hidden by Init and shown again when loading ends; the list is set to null after
	/// they are shown.
	/// </summary>
	List<GameObject> _dObejct = new List<GameObject>();
	bool _isInit;
	bool _isActorFound;
	bool _isZoneFound;
	/// <summary>
	/// 0 waits for pending actor prefabs, 1 marks the frame after meshBundle objects were
	/// initialised, 10 allows the final reveal.
	/// </summary>
	int _step;
	appManager _appManager;

	/// <summary>
	/// Adds to the caller's cur and total rather than resetting them, so both should start at zero.
	/// total sums the sizes of every group in _loadList. cur counts finished groups in full and
	/// loading ones by their fraction: sizes 100 and 300, with the first done and the second at
	/// 0.5, give cur 250 of 400. Returns true, with cur equal to total, once the main phase is
	/// done.
	/// </summary>
	public bool GetProgress(ref long cur, ref long total) {
		foreach (assetBundleName groupName in _loadList) {
			bundleInfo group = wwwManager.GetBundleInfo(groupName._name);
			total += group._size;
		}
		if (_isAllBundleLoad) {
			cur = total;
			return true;
		}
		foreach (assetBundleName groupName in _loadList) {
			bundleInfo group = wwwManager.GetBundleInfo(groupName._name);
			if (group._curLoad == 2) {	// complete.
				cur += group._size;
			} else if (group._loading != null) {
				cur += (long)(group._size*group._loading.progress);
			}
		}
		return false;
	}

	/// <summary>
	/// Ranks groups in the order precede, always, actorAlways, zoneDepend, zone, actorZoneDepend,
	/// actorDepend, then every other priority. Groups of equal rank compare as 0, and List.Sort is
	/// not stable, so their relative order may change.
	/// </summary>
	int AssetBundleNameSort(assetBundleName a, assetBundleName b) {
		if (a._priority == bundlePriority.precede && b._priority != bundlePriority.precede) return -1;
		else if (a._priority != bundlePriority.precede && b._priority == bundlePriority.precede) return 1;
		else if (a._priority == bundlePriority.always && b._priority != bundlePriority.always) return -1;
		else if (a._priority != bundlePriority.always && b._priority == bundlePriority.always) return 1;
		else if (a._priority == bundlePriority.actorAlways && b._priority != bundlePriority.actorAlways) return -1;
		else if (a._priority != bundlePriority.actorAlways && b._priority == bundlePriority.actorAlways) return 1;
		else if (a._priority == bundlePriority.zoneDepend && b._priority != bundlePriority.zoneDepend) return -1;
		else if (a._priority != bundlePriority.zoneDepend && b._priority == bundlePriority.zoneDepend) return 1;
		else if (a._priority == bundlePriority.zone && b._priority != bundlePriority.zone) return -1;
		else if (a._priority != bundlePriority.zone && b._priority == bundlePriority.zone) return 1;
		else if (a._priority == bundlePriority.actorZoneDepend && b._priority != bundlePriority.actorZoneDepend) return -1;
		else if (a._priority != bundlePriority.actorZoneDepend && b._priority == bundlePriority.actorZoneDepend) return 1;
		else if (a._priority == bundlePriority.actorDepend && b._priority != bundlePriority.actorDepend) return -1;
		else if (a._priority != bundlePriority.actorDepend && b._priority == bundlePriority.actorDepend) return 1;
		return 0;
	}
	void Awake() {
		// When both download URLs are the same, each group named font is marked notUsed, which
		// keeps it out of the priority-based lists.
		if (wwwManager._downloadURL == wwwManager._downloadURL2) {
			foreach (assetBundleName groupName in _assetBundleName) {
				if (groupName._name == "font") groupName._priority = bundlePriority.notUsed;
			}
		}

        shaderManager.Init();

        wwwManager.LoadBundleInfo();

		if (_unload_UILobby) wwwManager.UnLoadBundle("UILobby");
		if (_unload_common) {
			wwwManager.UnLoadBundle("sound");
			wwwManager.UnLoadBundle("effect");
		}
		if (!_ignDependObjects) wwwManager.UnLoadBundleAll(false);

		// gManager - DontDestroyOnLoad
		gu.Init_GameUtil(true, true);

		// gProto - DontDestroyOnLoad
		if (_loadProtoObj && gProto._this == null) Instantiate(SceneBase.ResourcesLoad("_gProto", resLoadType.GameObject, 1));
		
		// gNet - DontDestroyOnLoad
		if (_loadNetObj && netPeer._this == null) Instantiate(SceneBase.ResourcesLoad("_gNet", resLoadType.GameObject, 1));

		// gManagerGame - DontDestroyOnLoad
		if (_loadUIManagerGame && UIManagerGame._this == null) {
			// The game UI manager is created inactive; Update activates it in the final reveal.
			UIManagerGame uiGameObj = (UIManagerGame)Instantiate(SceneBase.ResourcesLoad("_gManagerGame", resLoadType.UIManagerGame, 0));
			uiGameObj.gameObject.SetActive(false);
		}

		// With _ignDependObjects set, Init is left to an outside caller, and Update does nothing
		// until it runs.
		if (!_ignDependObjects) Init();
	}
	public void Init() {
		if (_isInit) return; _isInit = true;
		
		if (wwwManager._downloadURL == wwwManager._downloadURL2) {
			foreach (assetBundleName groupName in _assetBundleName) {
				if (groupName._name == "font") groupName._priority = bundlePriority.notUsed;
			}
		}
		
		if (!_ignDependObjects) {
			// Collects every parent-less object except the loader itself. Objects in
			// _subordinateObjs are always taken; others only when their name starts with none of
			// the _indObjectName prefixes. The comparison covers the prefix length, so Zone_01
			// matches the prefix Zone but Zo does not.
			GameObject[] objList = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			foreach (GameObject obj in objList) {
				if (obj.transform.parent == null && obj != this.gameObject) {	// 최상위.
					bool bFound = false;
					foreach (GameObject _subObj in _subordinateObjs) {
						if (obj == _subObj) { bFound = true; break; }
					}
					if (bFound) _dObejct.Add(obj);
					else {
						foreach (string indObjName in _indObjectName) {
							if (string.Compare(obj.name, 0, indObjName, 0, indObjName.Length) == 0) { bFound = true; break; }
						}
						if (!bFound) _dObejct.Add(obj);
					}
				}
			}
		}

		foreach (assetBundleName group in _assetBundleName) {
			group._nameHC = group._name.GetHashCode();
			if (group._priority == bundlePriority.precede) _precedeLoadList.Add(group);
		}
		if (_precedeLoadList.Count > 0) {
			// Removes earlier entries with the same name hash and keeps the last, so [A, B, A]
			// becomes [B, A]. After RemoveAt(j) the current item shifts down to i-1, which the
			// next pass checks again, so every earlier copy goes.
			for (int i = _precedeLoadList.Count-1; i >= 0; i--) {
				for (int j = i-1; j >= 0; j--) {
					if (_precedeLoadList[i]._nameHC == _precedeLoadList[j]._nameHC) {
						_precedeLoadList.RemoveAt(j);
						break;
					}
				}
			}
			_precedeLoadList.Sort(AssetBundleNameSort);
		}
		// Starts the precede phase with _numMultiLoader; Update polls it through LoadBundleNext.
		wwwManager.LoadBundle(this, _precedeLoadList, _numMultiLoader, ref _precedeBundleLoad, false);
		
		foreach (assetBundleName group in _assetBundleName) {
			// Recomputes the hash for every group; always and actorAlways groups join the main
			// list unconditionally.
			group._nameHC = group._name.GetHashCode();
			if (group._priority == bundlePriority.always || group._priority == bundlePriority.actorAlways) _loadList.Add(group);
		}
		if (_gameMode) _appManager = FindObjectOfType(typeof(appManager)) as appManager;

		// zone.
		mtrlBundleCreate[] zoneObjects = FindObjectsOfType(typeof(mtrlBundleCreate)) as mtrlBundleCreate[];
		// Adds each group named by a zone object's _bundleName; any zone match also brings in all
		// zoneDepend groups.
		foreach (mtrlBundleCreate zoneObj in zoneObjects) {
			foreach (assetBundleName group in _assetBundleName) {
				if (group._name == zoneObj._bundleName) { _loadList.Add(group); _isZoneFound = true; }
			}
		}
		if (_isZoneFound) {
			foreach (assetBundleName group in _assetBundleName) {
				if (group._priority == bundlePriority.zoneDepend) _loadList.Add(group);
			}
		}

		// actor.
		foreach (assetBundleName group in _assetBundleName) {
			// Actor groups with an object name, and groups named by a charBase's _defBundle, are
			// added; any of these brings in the actorDepend groups. Repeats are removed in Update.
			if (group._priority == bundlePriority.actor && group._objName.Length > 0) { _loadList.Add(group); _isActorFound = true; }
		}
		charBase[] actorObjects = FindObjectsOfType(typeof(charBase)) as charBase[];
		foreach (charBase actorObj in actorObjects) {
			foreach (assetBundleName group in _assetBundleName) {
				if (group._name == actorObj._defBundle) { _loadList.Add(group); _isActorFound = true; }
			}
		}
		if (_isActorFound) {
			foreach (assetBundleName group in _assetBundleName) {
				if (group._priority == bundlePriority.actorDepend) _loadList.Add(group);
			}
		}
		
		// Each _dObjectName hides only the first collected object whose name starts with it; the
		// next loop hides every object that matches no name.
		foreach (string dObjName in _dObjectName) {
			foreach (GameObject dObj in _dObejct) {
				if (string.Compare(dObj.name, 0, dObjName, 0, dObjName.Length) == 0) {
					dObj.SetActive(false);
					break;
				}
			}
		}
		foreach (GameObject dObj in _dObejct) {
			bool bFound = false;
			foreach (string dObjName in _dObjectName) {
				if (string.Compare(dObj.name, 0, dObjName, 0, dObjName.Length) == 0) { bFound = true; break; }
			}
			if (!bFound) dObj.SetActive(false);
		}
	}
	void Update() {
		if(  _isInit == false )
			return;

		// When the precede phase reports done, the main list is finished and started in that same
		// frame.
		if (!_isPrecedeBundleLoad && wwwManager.LoadBundleNext(this, _precedeLoadList, _precedeBundleLoad, false)) {	
			_isPrecedeBundleLoad = true;

			// In game mode, appManager's result replaces the actor flag set by Init.
			if (_appManager != null) _isActorFound = _appManager.SetProtoZoneActors(_assetBundleName, _loadList);
			if (_isActorFound) {
				foreach (assetBundleName group in _assetBundleName) {
					if (group._priority == bundlePriority.actorDepend) _loadList.Add(group);
				}
			}
			if (_isZoneFound || _isActorFound) {
				foreach (assetBundleName group in _assetBundleName) {
					if (group._priority == bundlePriority.actorZoneDepend) _loadList.Add(group);
				}
			}
			if (_loadList.Count > 0) {
				// First pass drops entries equal in both name hash and object name, so actor
				// groups that share a bundle but name different prefabs all remain.
				for (int i = _loadList.Count-1; i >= 0; i--) {
					for (int j = i-1; j >= 0; j--) {
						if (_loadList[i]._nameHC == _loadList[j]._nameHC && _loadList[i]._objName == _loadList[j]._objName) {
							_loadList.RemoveAt(j);
							break;
						}
					}
				}
			}
			// Taken between the two passes, so each distinct actor prefab is kept even when
			// several share one bundle.
			foreach (assetBundleName group in _loadList) {
				if (group._priority == bundlePriority.actor || group._priority == bundlePriority.actorAlways) _loadListActor.Add(group);
			}
			if (_loadList.Count > 0) {
				// Second pass keeps one entry per name hash, the last of each, so each bundle is
				// requested once.
				for (int i = _loadList.Count-1; i >= 0; i--) {
					for (int j = i-1; j >= 0; j--) {
						if (_loadList[i]._nameHC == _loadList[j]._nameHC) {
							_loadList.RemoveAt(j);
							break;
						}
					}
				}
				_loadList.Sort(AssetBundleNameSort);
			}
			wwwManager.LoadBundle(this, _loadList, _numMultiLoader, ref _bundleLoad, false);
		}
		if (!_isAllBundleLoad && _isPrecedeBundleLoad && wwwManager.LoadBundleNext(this, _loadList, _bundleLoad, false)) { _isAllBundleLoad = true;

			// Once the main phase finishes, unused assets are released and a full garbage
			// collection is run.
			Resources.UnloadUnusedAssets();
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		if (_isAllBundleLoad) {
			// At most one actor prefab is instantiated per frame; groups whose bundle is not
			// loaded yet are passed over and retried next frame. The copy is destroyed at once,
			// with _isPreLoad set so its components queue their loads.
			foreach (assetBundleName actorGroup in _loadListActor) {
				if (actorGroup != null && !actorGroup._isLoaded) {
					if (actorGroup._priority == bundlePriority.actor || actorGroup._priority == bundlePriority.actorAlways) {
						if (actorGroup._objName.Length > 0 && wwwManager.IsLoaded(actorGroup._name)) {
							GameObject actorPrefab = (GameObject)SceneBase.ResourcesLoad("actorPrefab/"+actorGroup._objName, resLoadType.GameObject, 0);
							if (actorPrefab != null) {
								_isPreLoad = true;
								Destroy((GameObject)Instantiate(actorPrefab));
								_isPreLoad = false;
							}
							actorGroup._isLoaded = true;
							break;
						}
					}
				}
			}

			// One queued object is handled per frame; a null entry only advances the cursor.
			if (_preLoadObj != null && _preLoadObj.Count > _preLoadObjCur) {
				if (_preLoadObj[_preLoadObjCur] != null) {
					_isPreLoad = true;
					Destroy((GameObject)Instantiate(_preLoadObj[_preLoadObjCur]));
					_isPreLoad = false;
				}
				_preLoadObjCur++;
			}
			// Names load only after every queued object has been handled, since those
			// instantiations can add more names.
			if (_preLoadObj == null || _preLoadObj.Count == _preLoadObjCur) {
				if (_preLoadName != null && _preLoadName.Count > _preLoadNameCur) {
					// Loads queued names until about 50 ticks have passed, then resumes next
					// frame. An entry with a null name is passed over.
					int startTick = gu.Tick(Environment.TickCount);
					while (true) {
						if (_preLoadName.Count == 0 || _preLoadName.Count <= _preLoadNameCur) break;
						bundleEleName each = _preLoadName[_preLoadNameCur];
						if (each._name != null) {
							wwwManager.Load(each._bundle, each._name, each._type);
							_preLoadNameCur++;
							if (gu.TickInterval(gu.Tick(Environment.TickCount), startTick) > 50) break;
						}
						else _preLoadNameCur++;
					}
				}
			}
		}
		
		if (_isAllBundleLoad) {
			// The scene waits while any actor group with a non-empty object name is still
			// unloaded.
			bool bNotLoaded = false;
			foreach (assetBundleName actorGroup in _loadListActor) {
				if (actorGroup != null && !actorGroup._isLoaded && actorGroup._objName != null && actorGroup._objName.Length > 0) { bNotLoaded = true; break; }
			}
			if (!bNotLoaded) {
				if (_appManager != null && _appManager._protoZone != null) {
					// With a proto zone, meshBundle objects are initialised in one frame and the
					// scene is revealed from the next. Without appManager or its proto zone it goes
					// straight to step 10.
					if (_step == 0) {
						// FindObjectsOfTypeAll also returns inactive objects, such as those under
						// hidden roots; each is passed its own _bundle as default.
						meshBundle[] objList = Resources.FindObjectsOfTypeAll(typeof(meshBundle)) as meshBundle[];
						foreach (meshBundle meshObj in objList) meshObj.Init(meshObj._bundle);
						_step = 1;
					} else if (_step == 1) _step = 10;
				} else if (_step == 0) _step = 10;
			}
		}

		// Final reveal, run once; it also waits for the name queue to drain.
		if (_step == 10 && !_isBundleLoad) {
			if (_preLoadName == null || _preLoadName.Count == _preLoadNameCur) {
				if (_isAllBundleLoad && _isPrecedeBundleLoad) { _isBundleLoad = true;
					// Mirrors the hiding in Init: each name shows its first match, then every
					// object matching no name is shown.
					foreach (string dObjName in _dObjectName) {
						foreach (GameObject dObj in _dObejct) {
							if (dObj != null && string.Compare(dObj.name, 0, dObjName, 0, dObjName.Length) == 0) { dObj.SetActive(true); break; }
						}
					}
					foreach (GameObject dObj in _dObejct) {
						if (dObj == null) continue;
						bool bFound = false;
						foreach (string dObjName in _dObjectName) {
							if (dObjName != null && string.Compare(dObj.name, 0, dObjName, 0, dObjName.Length) == 0) { bFound = true; break; }
						}
						if (!bFound) dObj.SetActive(true);
					}

					// Activates the UI manager created inactive in Awake, and the root of
					// SceneBase._base if it is hidden.
					if (UIManagerGame._this != null && !UIManagerGame._this.gameObject.activeSelf) UIManagerGame._this.gameObject.SetActive(true);
					if (SceneBase._base != null && SceneBase._base.transform.root != null && !SceneBase._base.transform.root.gameObject.activeSelf)
						SceneBase._base.transform.root.gameObject.SetActive(true);
					if (uim._this != null) uim._this.Init();

					// Static queues are emptied and set to null so a later loader starts with
					// fresh lists and cursors at zero.
					_loadList.Clear();
					_loadListActor.Clear();
					_dObejct.Clear();
					_dObejct = null;
					_dObjectName = null;
					_indObjectName = null;
					if (_preLoadObj != null) { _preLoadObj.Clear(); _preLoadObj = null; _preLoadObjCur = 0; }
					if (_preLoadName != null) { _preLoadName.Clear(); _preLoadName = null; _preLoadNameCur = 0; }

					Resources.UnloadUnusedAssets();
					GC.Collect();
					GC.WaitForPendingFinalizers();

					// Destroying the loader ends its Update calls, so nothing in it runs again.
					DestroyImmediate(this.gameObject);
				}
			}
		}
	}
}
