/*
 * Shared scene behaviour: the last scene to run Awake_SceneBase becomes the static _base. That
 * scene drives button updates, draws the FPS line and, unless _GUIDrawBase names another scene,
 * runs the static list of GUI callbacks kept sorted by layer order. Each frame Update clears
 * button hover state, calls the delegate set through SetUpdateFunc, then updates the FPS average.
 * Resources loads are cached in a static list that outlives scenes, and DontDestroyOnLoad objects
 * are tracked so GatherDestroyObjectsOnLoadAdditive can snapshot every other root object for
 * CloseWinImm to destroy. Loading progress is timed only between StartProgress and StopProgress,
 * through static SetProgress calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmoothMoves;

public class SceneBase : WinBase
{
	public delegate void UpdateFunc();

	/// <summary>
	/// Primary scene: set by Awake_SceneBase and handed to another SceneBase by Destroy_SceneBase.
	/// Only this scene updates buttons and draws the FPS line, and by default it is the scene that
	/// runs the shared GUI list.
	/// </summary>
	public static SceneBase _base = null;

	/// <summary>
	/// Scene that receives SetProgress calls; while it is null, SetProgress does nothing.
	/// </summary>
	public static SceneBase _progress = null;

	/// <summary>
	/// When non-null, only this scene runs the shared GUI list; when null, _base does.
	/// </summary>
	public static SceneBase _GUIDrawBase = null;

	/// <summary>
	/// Null until the first AddGUIDraw; reset to null by ClearListGUIDraw, or when a draw pass
	/// finds it empty.
	/// </summary>
	protected static List<GUIDrawType>	_listGUIDraw = null;
	/// <summary>
	/// Objects passed through the static DontDestroyOnLoad below;
	/// GatherDestroyObjectsOnLoadAdditive leaves these out of its snapshot.
	/// </summary>
	public static List<GameObject>	_listDontDestroy = new List<GameObject>();
	private GameObject[]	_destroyObjects;
	/// <summary>
	/// Static resource cache shared by all scenes; CloseWinImm keeps only the entries whose
	/// priority is 1.
	/// </summary>
	private static List<resLoadObj>	_listResObj = new List<resLoadObj>();
	
	/// <summary>
	/// Leaving this equal to gu._colorWhite makes Awake_SceneBase take the ambient colour from
	/// RenderSettings instead.
	/// </summary>
	public Color _ambientLight = gu._colorWhite;
	public bool _sngMode = false;
	public gProtoSNG _prefabProtoSNG = null;
	[NonSerialized] public gProtoSNG _protoSNG = null;
	[NonSerialized] public GameObject _dummyObj = null;
	[NonSerialized] public float _fps = 60f;
	/// <summary>
	/// FPS window state: UpdateFPS sums per-frame rates into _accum and counts _frames until
	/// _timeleft runs out after _updateInterval seconds.
	/// </summary>
	private float   _accum = 0.0f;
	private int     _frames = 0;
	private float   _timeleft = 0.0f;
	private float   _updateInterval = 0.5f;

	protected float _pRate = float.MinValue;
	/// <summary>
	/// Zero means no earlier tick, so the first SetCurProgress call only records the time.
	/// </summary>
	protected int	_prevTime = 0;
	protected int	_curLoad = 0;
	protected int	_totalLoad;
	protected float	_totalTime = 0.0f;
	protected float	_averageTime = 0.0f;
	protected float	_nextForce = 0.0f;
	protected float	_curForce = 1.0f;
	
	protected UpdateFunc	_UpdateFunc = null;
	
	/// <summary>
	/// Static entry point for loading code; it has no effect until some scene has called
	/// StartProgress.
	/// </summary>
	public static void SetProgress(float mul=1)
	{
		if(_progress == null){
			return;
		}
		_progress.SetCurProgress(mul);
	}
	
	/// <summary>
	/// Makes this scene the progress target and expects num steps. With num 0, the force and rate
	/// values are never updated. The timing totals and _prevTime are not reset here.
	/// </summary>
	public void StartProgress(int num = 0)
	{
		_progress = this;
		
		_pRate = float.MinValue;
		_curLoad = 0;
		_totalLoad = num;
	}
	
	public void StopProgress()
	{
		_progress = null;
	}
	
	/// <summary>
	/// Times the gap since the previous call and folds it into a running average, then updates the
	/// force and rate values. Example: _totalLoad 10, a second call 50 ms after the first: _curLoad
	/// 1, sec 0.05, _averageTime 0.05, _curForce (0+1)*0.5 = 0.5, _nextForce 1 + 15 + 20*0.1 = 18,
	/// and _pRate grows by 1/20*mul.
	/// </summary>
	private void SetCurProgress(float mul)
	{
		int	now = System.Environment.TickCount;
		now = gu.Tick(now);
		float	sec;
		
		if(_prevTime == 0){
			_prevTime = now;
		} else {
			_curLoad++;
			// The tick values go through gu.Tick and gu.TickInterval, and the result is scaled by
			// 0.001 into seconds.
			sec = 0.001f*gu.TickInterval(now, _prevTime);
			// The 0.01 s floor keeps _averageTime above zero, so the sec/_averageTime divisions
			// below stay defined.
			if(sec <= 0.01f){
				sec = 0.01f;
			}
			_prevTime = now;
			
			_totalTime += sec;
			_averageTime = _totalTime / _curLoad;
			
			if(_totalLoad > 0){
				_curForce = (_nextForce + _curForce)*0.5f;
				_nextForce = 1.0f + sec/_averageTime*15 + 20*((float)_curLoad/_totalLoad);
				if(_nextForce > 100){
					_nextForce = 100;
				}
				_pRate += (sec/_averageTime)/(_totalLoad+10)*mul;
			}
		}
	}
	
	/// <summary>
	/// Orders callbacks by ascending _order, which AddGUIDraw takes from the UILayer value.
	/// List.Sort is not stable, so callbacks with equal order may swap places.
	/// </summary>
	private static int GUIDrawSortCB(GUIDrawType a, GUIDrawType b)
	{
		if(a._order < b._order){
			return -1;
		}
		if(a._order > b._order){
			return 1;
		}
		
		return 0;
	}
	
	/// <summary>
	/// True when any registered callback targets the GUI object layer; false when the list is null
	/// or empty.
	/// </summary>
	public static bool IsListGUIDraw_GUILayer()
	{
		if(_listGUIDraw != null){
			foreach(GUIDrawType GUIDraw in _listGUIDraw){
				if(GUIDraw._layer == ObjLayer._GUI){
					return true;
				}
			}
		}
		return false;
	}

	public static void ClearListGUIDraw()
	{
		if(_listGUIDraw != null){
			_listGUIDraw.Clear();
			_listGUIDraw = null;
		}
	}

	/// <summary>
	/// Fills in GUIDraw's function, order and layer, then appends it. With sort false the list can
	/// stay out of order until a later sorted add.
	/// </summary>
	public static void AddGUIDraw(UILayer layer, ref GUIDrawType GUIDraw, GUIDrawType.GUIDraw GUIDrawFunc, ObjLayer objLayer, bool sort = true)
	{
		GUIDraw._func = GUIDrawFunc;
		GUIDraw._order = (int)layer;
		GUIDraw._layer = objLayer;
		if(_listGUIDraw == null){
			_listGUIDraw = new List<GUIDrawType>();
		}
		_listGUIDraw.Add(GUIDraw);
		if(sort){
			_listGUIDraw.Sort(GUIDrawSortCB);
		}
	}

	/// <summary>
	/// Removes the first entry equal to Func; does nothing when the list is null.
	/// </summary>
	public static void RemoveGUIDraw(GUIDrawType Func)
	{
		if(_listGUIDraw != null){
			_listGUIDraw.Remove(Func);
		}
	}

	/// <summary>
	/// Draws this window's GUI first, then, only in the drawing scene, runs each callback in sorted
	/// order and finally the chat window's callback. Returns the result of DrawWinGUI.
	/// </summary>
	public bool GUIDrawSceneBase()
	{
		bool	result = DrawWinGUI();
		
		// && binds tighter than ||. This scene draws when it is the explicit _GUIDrawBase, or when
		// none is set and it is _base.
		if(_GUIDrawBase == null && _base == this || _GUIDrawBase == this){
			if(_listGUIDraw != null){
				// The count is read once before the loop. An empty list is dropped back to null so
				// later frames skip it.
				int	tmp = _listGUIDraw.Count;
				
				for(int i=0;i<tmp;i++){
					_listGUIDraw[i]._func();
				}
				if(tmp == 0){
					_listGUIDraw = null;
				}
			}
	
			// The chat window draws last, so it sits above the list; it is skipped while a loading
			// scene exists or when chat_win._frameGUIDraw is 2.
			if(scene_loading._this == null && chat_win._frameGUIDraw != 2){
				if(chat_win._GUIDraw._func != null){
					chat_win._GUIDraw._func();
				}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Returns a cached object when an entry matches both type and the name's hash code; only the
	/// hash is stored, not the name. On a miss it loads with the matching Resources.Load type and
	/// caches the result, even a null one for a missing asset. A type without a branch caches a
	/// null entry. priority 1 makes the entry survive CloseWinImm.
	/// </summary>
	public static UnityEngine.Object ResourcesLoad(string name, resLoadType type = resLoadType.GameObject, int priority = 0)
	{
		int	nameHC = name.GetHashCode();

		foreach(resLoadObj obj in _listResObj){
			if(obj._type == type && obj._nameHC == nameHC){
				return obj._obj;
			}
		}

		resLoadObj resObj = new resLoadObj();
		
		resObj._type = type;
		resObj._nameHC = nameHC;
		resObj._priority = priority;
		if(type == resLoadType.Object){
			resObj._obj = Resources.Load(name, typeof(UnityEngine.Object));
		} else if(type == resLoadType.GameObject){
			resObj._obj = Resources.Load(name, typeof(GameObject));
		} else if(type == resLoadType.Texture){
			resObj._obj = Resources.Load(name, typeof(Texture));
		} else if(type == resLoadType.Font){
			resObj._obj = Resources.Load(name, typeof(Font));
		} else if(type == resLoadType.TextAsset){
			resObj._obj = Resources.Load(name, typeof(TextAsset));
		} else if(type == resLoadType.TextureAtlas){
			resObj._obj = Resources.Load(name, typeof(TextureAtlas));
		} else if(type == resLoadType.UIManagerGame){
			resObj._obj = Resources.Load(name, typeof(UIManagerGame));
		} else if(type == resLoadType.game_condition){
			resObj._obj = Resources.Load(name, typeof(game_condition));
		} else if(type == resLoadType.chat_win){
			resObj._obj = Resources.Load(name, typeof(chat_win));
		} else if(type == resLoadType.btn_chat){
			resObj._obj = Resources.Load(name, typeof(btn_chat));
		} else if(type == resLoadType.appManager){
			resObj._obj = Resources.Load(name, typeof(appManager));
		} else if(type == resLoadType.stageInfo){
			resObj._obj = Resources.Load(name, typeof(stageInfo));
		} else if(type == resLoadType.cameraTrack){
			resObj._obj = Resources.Load(name, typeof(cameraTrack));
		} else if(type == resLoadType.satellite){
			resObj._obj = Resources.Load(name, typeof(satellite));
		} else if(type == resLoadType.popupEffect){
			resObj._obj = Resources.Load(name, typeof(popupEffect));
		} else if(type == resLoadType.shadowCircle){
			resObj._obj = Resources.Load(name, typeof(shadowCircle));
		} else if(type == resLoadType.charBase){
			resObj._obj = Resources.Load(name, typeof(charBase));
		}
		_listResObj.Add(resObj);
		
		return resObj._obj;
	}

	/// <summary>
	/// Window draw callback registered by Awake_SceneBase when showInfo is set. It draws only in
	/// _base. Because Awake_SceneBase switches constDef.showFPS off, the line appears only after
	/// that flag is set again.
	/// </summary>
	public void SceneBase_DrawWinItem(bool Draw)
	{
		int	tmp;
		
		if(_base != this || !Draw){
			return;
		}
		
		if(constDef.showFPS){
			tmp = GetUIScale(13);
			gu._FontStyle.fontSize = tmp;
			
			gu._FontStyle.alignment = TextAnchor.UpperLeft;
			gu._FontStyle.normal.textColor = gu._colorAzure;
			
			GUI.depth = gu.GetLayer(UILayer.LayerDebug);
			
			// With a running game and app manager, the app's advance time is shown; otherwise the
			// line shows gu._time.
			if(SceneGame._game != null && SceneGame._game._appManager != null){
				gu.DrawText(new Rect(0,300,200,20), "FPS "+_fps.ToString("f2")+" app "+SceneGame._game._appManager._appAdvTime);
			} else {
				gu.DrawText(new Rect(0,300,200,20), "FPS "+_fps.ToString("f2")+" "+gu._time);
			}
		}
	}
	
	public void SetUpdateFunc(UpdateFunc Func)
	{
		_UpdateFunc = Func;
	}
	
	/// <summary>
	/// Sums gu._timeScale/Time.deltaTime each frame and averages it over the frames in each window.
	/// Example: 30 frames at deltaTime 1/60 with time scale 1 give _accum 1800 and _fps 60. The
	/// interval is then restarted and the sums cleared.
	/// </summary>
	public void UpdateFPS()
	{
		_frames++;
		_timeleft -= Time.deltaTime;
		
		_accum += gu._timeScale/Time.deltaTime;
		if(_timeleft <= 0.0f){
			if(_frames > 0){
				_fps = _accum / _frames;
			}
			_timeleft = _updateInterval;
			_accum = 0.0f;
			_frames = 0;
		}
	}
	
	public void OnApplicationPause(bool paused)
	{
		gu.OnApplicationPause(paused);
	}

	/// <summary>
	/// Hover state is cleared before buttons update. Only the primary scene updates buttons. The
	/// scene delegate runs next, then the FPS counter.
	/// </summary>
	public void Update()
	{
		BtnBase.ClearAlreadyOver();
		
		if(_base == this){
			BtnBase.AButtonUpdate(true);
		}
		if(_UpdateFunc != null){
			_UpdateFunc();
		}
		UpdateFPS();
	}

	public void Awake_SceneBase(bool autoLoadUIManager, bool showInfo)
	{
		// Set unconditionally, so the most recently awakened scene becomes primary.
		_base = this;

		if(showInfo){
			SetWinDrawFunc(SceneBase_DrawWinItem);
		}
		
		if(_ambientLight == gu._colorWhite){
			_ambientLight = RenderSettings.ambientLight;
		}
		gu.SetAmbient(_ambientLight, (int)SaveData._optShader);
		
		uim.ResetAudio();
		
		// Prototype data is instantiated only when no gProtoSNG instance exists yet and a prefab
		// is assigned; otherwise _protoSNG stays null.
		if(gProtoSNG._this == null && _prefabProtoSNG != null){
			_protoSNG = (gProtoSNG)Instantiate(_prefabProtoSNG);
		}
		constDef.showFPS = false;
		_timeleft = _updateInterval;
		
		// Reuses an existing object named _dummy, or creates one, so scenes share a single
		// instance.
		_dummyObj = GameObject.Find("_dummy");
		if(_dummyObj == null){
			_dummyObj = new GameObject("_dummy");
		}
		
		if(_base == this){
			BtnBase.AButtonSetLayerAndSort();
		}
	}
	
	public void Init_SceneBase()
	{
		Init_WinBase(true, true);
	}
	
	/// <summary>
	/// Only the primary scene does this work. It clears the shared GUI list and promotes the first
	/// other SceneBase found. The object being destroyed can still be returned by
	/// FindObjectsOfType, so it is skipped. _base stays null when no other scene exists.
	/// </summary>
	public void Destroy_SceneBase()
	{
		if(this == _base){
			_base = null;

			ClearListGUIDraw();
			SceneBase[]	objs = FindObjectsOfType(typeof(SceneBase)) as SceneBase[];
			foreach(SceneBase obj in objs){
				if(obj != this){
					_base = obj;
					break;
				}
			}
	
			makeTextEffect.RemoveAllCache();
		}
	}
	
	/// <summary>
	/// Arguments (false, true) register the FPS/info draw callback.
	/// </summary>
	void Awake()
	{
		Awake_SceneBase(false, true);
	}
	
	private void Start()
	{
		Init_SceneBase();
	}
	
	private void OnDestroy()
	{
		Destroy_SceneBase();
	}
	
	/// <summary>
	/// Hides UnityEngine.Object.DontDestroyOnLoad for derived classes. It records obj in
	/// _listDontDestroy, and a second call with the same object returns without adding a duplicate.
	/// </summary>
	public static void DontDestroyOnLoad(GameObject obj)
	{
		foreach(GameObject dObj in _listDontDestroy){
			if(obj == dObj){
				return;
			}
		}
		_listDontDestroy.Add(obj);
		UnityEngine.Object.DontDestroyOnLoad(obj);
	}
	
	/// <summary>
	/// Only removes the list entry; the object's persistence flag is not changed here. The return
	/// right after Remove keeps the foreach from continuing over a modified list.
	/// </summary>
	public static void RemoveListDontDestroy(GameObject obj)
	{
		foreach(GameObject dObj in _listDontDestroy){
			if(obj == dObj){
				_listDontDestroy.Remove(obj);
				return;
			}
		}
	}

	/// <summary>
	/// Two passes over the same FindObjectsOfType result: the first counts root objects that are
	/// not in _listDontDestroy, the second fills an array of exactly that size. Only objects
	/// present at call time are captured. _destroyObjects is null when none qualify.
	/// </summary>
	public void GatherDestroyObjectsOnLoadAdditive()
	{
		GameObject[] objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		int ofs = 0;
		foreach(GameObject t in objects){
			if(t != null && t.transform.parent == null){
				bool	check = false;
				foreach(GameObject dObj in _listDontDestroy){
					if(t == dObj){
						check = true;
						break;
					}
				}
				if(!check){
					++ofs;
				}
			}
		}
		
		_destroyObjects = null;
		if(ofs > 0){
			_destroyObjects = new GameObject[ofs];
			ofs = 0;
			foreach(GameObject t in objects){
				if(t != null && t.transform.parent == null){
					bool	check = false;
					foreach(GameObject dObj in _listDontDestroy){
						if(t == dObj){
							check = true;
							break;
						}
					}
					if(!check){
						_destroyObjects[ofs++] = t;
					}
				}
			}
		}
	}

	public override void CloseWinImm()
	{
		// The parent is read before _CloseWinImm runs; afterwards the parent's game object is
		// destroyed too.
		Transform	obj = transform.parent;
		
		_CloseWinImm();

		// Iterating backwards lets RemoveAt delete entries without skipping the next one.
		for(int i=_listResObj.Count-1;i>=0;i--){
			if(_listResObj[i]._priority == 1){
				continue;
			}
			_listResObj.RemoveAt(i);
		}
		if(_destroyObjects != null){
			if(_destroyObjects.Length > 0){
				foreach(GameObject t in _destroyObjects){
					if(t != null){
						DestroyImmediate(t);
					}
				}
			}
		}
		if(obj){
			DestroyImmediate(obj.gameObject);
		}
	}

	/// <summary>
	/// Casts a ray straight down from (x,y,z) and from a ring of points 0.25 units around it, one
	/// every step degrees. It keeps the highest hit y in height, which is -10000 when nothing is
	/// hit, and returns the hit object. Example: step 90 gives offsets at 0, 90, 180 and 270
	/// degrees, so five rays in all. step must be positive for the loop to end. The shared
	/// BtnBase._Ray and _RayHit are overwritten.
	/// </summary>
	public GameObject GetFloorHeight(float x, float y, float z, float step, out float height)
	{
		Vector3	offs = new Vector3(x,y,z);
		height = -10000;
		GameObject	obj=null;
		
		BtnBase._Ray = new Ray(offs, gu._v3down);
		if(Physics.Raycast(BtnBase._Ray, out BtnBase._RayHit, Mathf.Infinity, 2146435071)){
			obj = BtnBase._RayHit.collider.gameObject;
		}
		if(obj){
			if(height < BtnBase._RayHit.point.y){
				height = BtnBase._RayHit.point.y;
			}
		}
		
		float	d = 0.25f;
		float	deg = 0;

		do {
			Vector3	pos = offs;
			
			// Sine drives x and cosine drives z, so 0 degrees offsets along +z.
			pos.x += d*Mathf.Sin(deg*Mathf.PI/180.0f);
			pos.z += d*Mathf.Cos(deg*Mathf.PI/180.0f);
							
			BtnBase._Ray = new Ray(pos, gu._v3down);
			if(Physics.Raycast(BtnBase._Ray, out BtnBase._RayHit, Mathf.Infinity, 2146435071)){
				obj = BtnBase._RayHit.collider.gameObject;
			}
			if(obj){
				if(height < BtnBase._RayHit.point.y){
					height = BtnBase._RayHit.point.y;
				}
			}
			deg += step;
		} while(deg < 360);
		
		return obj;
	}
}

/// <summary>
/// One Resources cache entry: type and name hash form the key, priority 1 keeps it across
/// CloseWinImm.
/// </summary>
public class resLoadObj
{
	public resLoadType	_type;
	public int			_nameHC;
	public int			_priority;
	public UnityEngine.Object	_obj = null;
}
