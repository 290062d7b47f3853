/*
 * Base Unity component for a screen-space UI element. Static fields hold screen metrics that
 * SetScreenRatio recomputes from Screen, and instance code turns a logical rectangle (_PosSize)
 * into a screen rectangle (_CurPS). Init_UIElement must run first: it assigns an ID, links _Parent
 * from the transform hierarchy, resolves the size type and builds the sorted _child array. On each
 * update, SetParentStat copies visibility, transform, parent offset, viewport and scroll state
 * down from the parent, and the SetCurPS variants then call SetPS to apply screen ratios,
 * alignment and those offsets. SetOrgPS turns coded coordinates into pixels and fills unset sizes
 * from textures.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIElement : MonoBehaviour
{
	//subclassees
	public class sortCallback: IComparer
	{
		public sortCallback(){}
		
		int IComparer.Compare( System.Object x, System.Object y )  
		{
			// The casts throw InvalidCastException if the array holds anything other than BtnBase;
			// MakeChildArray only passes BtnBase arrays.
			BtnBase w1 = (BtnBase)x;
			BtnBase w2 = (BtnBase)y;
			
			if(w1.GetCurLayer() < w2.GetCurLayer()) return -1;
			if(w1.GetCurLayer() > w2.GetCurLayer()) return 1;
			
			if(w1.GetChildID() > w2.GetChildID()) return -1;
			if(w1.GetChildID() < w2.GetChildID()) return 1;
			
			if(w1.GetID() > w2.GetID()) return -1;
			if(w1.GetID() < w2.GetID()) return 1;

			return 0;
		}
		 	
	} 
	
	
	public const float _tabletUIScale = 0.8f;
	public const float _tabletUIRatio = 1f / 1.4f;	
	
	//static fun & value.
	//-------------------------
	static int _screenChangeCount = 0;
    public static bool _isPortrait = false;    
    public static float _screenW = 0; 
    public static float _screenH = 0; 
    public static float _screenIW = 0; 
    public static float _screenIH = 0; 
    public static float _screenCX = 0; 
    public static float _screenCY = 0; 
    public static float _screenICX = 0; 

	//virtual screen value.
	public static float _orgScreenW = 0; 
    public static float _orgScreenH = 0; 
	public static float _realScreenW = 0;
	public static float _realScreenH = 0;
	public static float _screenBasisW = 0; 
    public static float _screenBasisH = 0;	
	public static float _screenBasisIW = 0; 
    public static float _screenBasisIH = 0;

	//Screen Ratio.
    public static float _screenRatio = 0;
    public static float _screenRatioW = 0; 
    public static float _screenRatioH = 0; 
	/// <summary>
	/// Counted as "three or more" in every sentence across cases below? No.
	/// </summary>
	public static bool _tabletSize = false;

	//ratio to iPhone4 screen
	public static int _screenMode = 0;
	public static UIScrSize _UIsize;
    public static float _UIscale = 0; 
	public static float _UIscaleInv = 0; 
	public static float _UIRscale = 0; 
	public static float[] _UISRscales = null; 
	
	
	//static fun.
	//--------------------
    public static UIScrSize GetUISize(float screenW,ref float UIRscale){
    	UIScrSize s;
    	
    	if(screenW <= 800){					
    		s = UIScrSize._800;
    		// The 800 bucket reuses _UIscale (screenW / 800), so SetScreenRatio has to set
    		// _UIscale before it calls this method.
    		UIRscale = _UIscale;
    	}else
    	if(screenW <= 960){					
    		s = UIScrSize._960;
    		UIRscale = screenW / 960;
    	}else
    	if(screenW <= 1024){					
    		s = UIScrSize._1024;
    		UIRscale = screenW / 1024;
    	}else
    	if(screenW <= 1280){					
    		s = UIScrSize._1280;
    		UIRscale = screenW / 1280;
    	}else
    	if(screenW <= 1600){					
    		s = UIScrSize._1600;
    		UIRscale = screenW / 1600;
    	}else
    	if(screenW <= 1920){					
    		s = UIScrSize._1920;
    		UIRscale = screenW / 1920;
    	}else
    	if(screenW <= 2048){	
    		s = UIScrSize._2048;
    		UIRscale = screenW / 2048;
    	}else  	
    	if(screenW <= 2560){							
    		s = UIScrSize._2560;
    		UIRscale = screenW / 2560;
    	}else {					
    		s = UIScrSize._2560;
    		UIRscale = screenW / 2560;
    	}
    	
    	return s;
    }   
    
    public static bool _isScreenChange = true;
    public static bool IsScreenChange(){ return _isScreenChange; }        
    /// <summary>
    /// Recomputes every static screen metric from Screen.width/height. With enforce false it runs
    /// only when the stored size differs from the current one, and it gives up after the counter
    /// passes 3: four non-enforced calls after a reset get through the check and the fifth returns
    /// at once. With enforce true the counter resets and the recompute always runs.
    /// </summary>
    public static void SetScreenRatio(bool enforce){    

    	if( (!enforce) && _screenChangeCount > 3 ){return;}
    	if(enforce) _screenChangeCount = 0;
    	else        _screenChangeCount++;
		 
		_isScreenChange = false; 	   					
    	if(_screenW != Screen.width || _screenH != Screen.height)          	                              	                                  	                     
        	_isScreenChange = true; 	   		
        
        if(!enforce && (!IsScreenChange()) ){ return;}
        
        _isPortrait = (Screen.orientation == ScreenOrientation.Portrait ||  Screen.orientation == ScreenOrientation.PortraitUpsideDown)? true : false;        
        _screenW = 	Screen.width;
        _screenH = 	Screen.height;
        _screenIW = 1.0f/_screenW;
        _screenIH = 1.0f/_screenH;
        
        
        // In landscape, a reported width smaller than the height is swapped, so _screenW is always
        // the longer side outside portrait mode. The inverse sizes above are taken before this
        // swap.
        if(!_isPortrait && _screenW < _screenH){
        	float t = _screenW; _screenW = _screenH; _screenH = t;
        }
 	    
        // Centers are cut to whole pixels, so a 1281-wide screen gives _screenCX 640.
        _screenCX = (int)( _screenW*0.5f); 
        _screenCY = (int)( _screenH*0.5f); 
        _screenICX = 1.0f/_screenCX; 
        
        _screenRatio = (_screenH) / (_screenW);        
        // Ratios to the basis (virtual) screen size: they depend on _screenBasisIW/_screenBasisIH
        // being set beforehand, and they come out zero while those are still zero.
        _screenRatioW = _screenW * _screenBasisIW; 
        _screenRatioH = _screenH * _screenBasisIH;  
        
        
        // Worked example: a 1280x720 landscape screen gives _UIscale 1.6, _UIsize _1280 with
        // _UIRscale 1.0, _screenCX 640 and _screenRatio 0.5625.
        _UIscale = _screenW / 800f;
		_UIscaleInv = 1.0f / _UIscale; 
        _UIsize = GetUISize(_screenW, ref _UIRscale );    
        
        // Per-bucket scale table in the same order as the GetUISize branches. Index 0 equals
        // _UIscale, and each later entry is the width divided by that bucket's width.
        _UISRscales = new float[]{ _UIscale,
        						   _screenW / 960,
        						   _screenW / 1024,
        						   _screenW / 1280,
        						   _screenW / 1600,
        						   _screenW / 1920,
        						   _screenW / 2048,
        						   _screenW / 2560 };
    }
    
    
    /// <summary>
    /// Flips a y coordinate against the stored screen height, for example y 100 on a 720-high
    /// screen becomes 620.
    /// </summary>
    public static float YInv(float y){ //upside down
    	return _screenH-y;
    }
    static uint _genID = 0;
    /// <summary>
    /// Pre-increments, so the first ID handed out is 1 and an _id of 0 means Init_UIElement has not
    /// run.
    /// </summary>
    public static uint GenID(){_genID++; return _genID;}        	      
    //---------------------    
    public static Vector2 v2_ = new Vector2();
    /// <summary>
    /// Shared scratch rect. SetPS overwrites it on every call and returns it by value, since Rect
    /// is a struct.
    /// </summary>
    public static Rect r_ = new Rect();    
    //static fun & value.
	//--------------------------
	
	
	[NonSerialized]	public bool _init = false;//dynamic instance init.
	protected uint _id = 0;
	protected uint _childID = 0;		
	public bool _Movable = false;				//control by TouchPad and Flick
	//current draw pos size.------------------------------------64 byte
	public bool _UsingScrollH = false;
    public bool _UsingScrollV = false;    	
    [NonSerialized] public bool _noUsingScroll= false; //no update Scroll!    
    public bool _RParentOMe = false;
    /// <summary>
    /// Logical position and size as authored; the SetCurPS family derives _CurPS from it.
    /// </summary>
    public Rect _PosSize;
    public UISize _SizeT; 
    /// <summary>
    /// Computed on-screen rectangle after ratio, alignment, parent and scroll offsets.
    /// </summary>
    [NonSerialized] public Rect _CurPS;
    [NonSerialized]	public bool _ignUpdateCurPS = false;//Pos Fx에서 사용. 
    protected bool _UpdateFlag; //if mesh modified then true.
    
    [NonSerialized] public bool _isOutScreen = false;
    [NonSerialized] public Color _CurColor;
    
    
    /// <summary>
    /// A nonzero value overrides the computed _CurLayer in GetCurLayer, and setting it back to 0
    /// restores the computed layer.
    /// </summary>
    private int _SetLayer = 0; 
    private int _CurLayer = 0;	//for slide(?). using deep copy
    /// <summary>
    /// Caches GetRoot's result: once set, the root is never searched again, even if the transform
    /// is reparented.
    /// </summary>
    private bool _findRoot = false;
    private UIElement _Root = null;
	protected UIElement _Parent = null;
	protected bool _ParentHide = false;
	protected bool _ParentDisable = false;
	/// <summary>
	/// Parent offset filled by SetParentStat and added to _CurPS by SetCurPS/SetCurPS_Vireport.
	/// </summary>
	protected Vector2 _ParentPos;
	protected bool _ParentScrollH = false;
    protected bool _ParentScrollV = false;          
    protected float _LengthScrollH = 0.0f; 
    protected float _LengthScrollV = 0.0f;	
	
				
    public bool _UsingViewport = false;//(child)detect if parent using Viewport
	public Rect _Viewport;//(parent)hit,draw viewport
	[NonSerialized] public Rect _CurVP;//(parent)current viewport    
    //---------------------				
    public bool _Show = true;						
	public bool _Enable = true;
	public Color _Color = new Color(1,1,1,1);
	public UILayer _Layer = UILayer.Layer01;
	public UIPosAlign _AlignX = UIPosAlign.Center;
    public UIPosAlign _AlignY = UIPosAlign.Center; 
    public float _maxScale = 1.0f; //stop scaling at 1.0f    
    public bool _ParentRatio = true;  
    public bool _ParentPosition = true; //soft update this.    
    public float _FadeAlpha = 1.0f;            
    //---------------------	
    	
	protected bool _BehindLayer = false;//ignore parent Layers when calc LayerDepth.    
	public int _addLayer = 0; //ignore parent Layers when calc LayerDepth.	

	[NonSerialized] public Matrix4x4 _Transform = Matrix4x4.identity;
	[NonSerialized] public int _deferredDrawCount = 0;    
	[NonSerialized] public bool _IsTransform = false;//global value in frame.
	
	[NonSerialized] public BtnBase[] _child= null;
	//***********************************************************************************************
	
	
	//----------------------	    
    public uint GetID(){return _id;} 
    public uint GetChildID(){return _childID;} 
    public Rect GetCurPS(){return _CurPS;} 
    /// <summary>
    /// Sort key for sortCallback: a manual SetLayer value wins over the layer computed by
    /// SetCurLayer.
    /// </summary>
    public int GetCurLayer(){ 
    	if(_SetLayer != 0) return _SetLayer; 
    	return _CurLayer;
    }    
    /// <summary>
    /// The mesh layer is the enum value times ten, which leaves room for sub-steps between layers.
    /// </summary>
    public int GetCurLayerMesh(){return (int)_Layer*10;}   
    public Color GetCurColor(){return _CurColor;}      
    public UIElement GetParent(){return _Parent;}    
    /// <summary>
    /// Visible only if this element's own _Show is set and SetParentStat has not marked an ancestor
    /// hidden.
    /// </summary>
    public bool IsShow(){ return ( _Show && !_ParentHide  )? true:false;}
    public bool IsParentHide(){ return _ParentHide;}    
    public void SetLayer(int SetLayer){_SetLayer = SetLayer;}      
    //----------------------    
    //globle user settings.
    public void SetDeferredDrawCount(int count){
	    _deferredDrawCount = count;	
    }
    //----------------------    
    public void ParentSetDeferredDrawCount()
    {
    	 if(_Parent == null && transform.parent){
	        	_Parent = transform.parent.gameObject.GetComponent<UIElement>();        
	    }
	    
	    if(_Parent != null) _Parent.SetDeferredDrawCount(_deferredDrawCount);
    }
    //----------------------    
    public void SetActiveRecursively(bool active){
    	if(_child == null) return;
    	foreach(BtnBase child in _child){
    		child.gameObject.SetActive(active);	
    	}    	
    }
    
    /// <summary>
    /// Walks at most three ancestors via GetParent and clears the result as soon as one has _Show
    /// false; deeper ancestors are not checked.
    /// </summary>
    public bool IsShowInHierarchy(){
    	bool ret = IsShow();    	
    	if(ret && GetParent()!=null) { if(!GetParent()._Show)ret = false;	    	
    		if(ret && GetParent().GetParent() !=null) {if(! GetParent().GetParent()._Show)ret = false;		    		
	    		if(ret && GetParent().GetParent().GetParent() !=null)
	    		if(!GetParent().GetParent().GetParent()._Show)ret = false;
	    	}
	    }
	    	    
    	
    	return ret;
    }
    //----------------------    
	//init MakeID.    
	//---------------------	
	public void Init_UIElement (){
		// The _init guard makes repeat calls no-ops, so the ID and parent link are set only once
		// per instance.
		if(_init)return; 		//allready Init(prefab must...)
		
		//init Tag.
		tag = "_ui";
		
		//we need Unity's dynamic instance init func!!
		_init = true; 
		
		//init MakeID.
		_id = GenID();
		
		
		//make hierarchy.
        _Parent = null;        
        // The parent link counts only if the transform parent carries a UIElement component;
        // otherwise _Parent stays null and this element is treated as a root.
        if(transform.parent){
        	_Parent = transform.parent.gameObject.GetComponent<UIElement>();        
        }
        // A parent's nonzero deferred draw count is inherited, while a zero count leaves this
        // element's own value.
        if(_Parent != null && _Parent._deferredDrawCount != 0){
        	SetDeferredDrawCount(_Parent._deferredDrawCount);
        }
        
        
        // Objects still on Unity layer 0 (Default) are moved to layer 17, and any other layer is
        // kept.
        if(gameObject.layer == 0){
        	//Default - 17.
        	gameObject.layer = 17;
        }
        
        //match hierarchy visibility.                       		
        if(_Parent)	{
        	// Matches the parent's effective active state, so a child created under an inactive
        	// parent starts inactive too.
        	gameObject.SetActive(_Parent.gameObject.activeInHierarchy);
        }
                
        if(!_Parent)	
        	_ParentRatio = false; //origin parent ignore Ratio setting(???)
        
        //not define SizeT then match parent SizeT.
        if(_SizeT == UISize.Parent)
        {
        	 // Resolves UISize.Parent: with no parent it becomes Static, and a Static parent
        	 // yields StaticP instead of Static.
        	 _SizeT = UISize.Static;
		     if(_Parent){
		     	  _SizeT = _Parent._SizeT;	
		     	  if(_SizeT == UISize.Static) _SizeT = UISize.StaticP; //keep ratio.          
		     }
        }    
        
        //[!important]
        MakeChildArray(false); //init child array
	}    	
	//---------------------
	public UIElement GetRoot ()
	{
		// Walks up while each transform parent has a BtnBase, and stops at the highest object in
		// that unbroken chain. If the first parent lacks one, the result is this object's own
		// BtnBase, which may be null.
		if(!_findRoot)
		{
			//find belonged root.root has my array.
			_findRoot = true; 
			Transform T = transform;
			
			_Root = T.gameObject.GetComponent<BtnBase>();			
			while(true){
	        	if(T.parent == null){//no parent
	        		break;			  //then pass.
	        	}	        		        	
	        	
	        	_Root = T.parent.gameObject.GetComponent<BtnBase>();	        		        	
	        	if(_Root != null){//correct!
	        		T = T.parent;
	        	}else{
	        		_Root = T.gameObject.GetComponent<BtnBase>();
	        		break;
	        	}	        	
	        }
	    }        
	
		return _Root;
	}
	
	//---------------------
	public void MakeChildArray(bool SetLayer = false)
	{	
		// With no transform children the method returns before clearing, so any earlier _child
		// array is kept as it was.
		if(transform.childCount == 0) return;//use all child.		
		_child = null;
		// The true argument includes inactive children. GetComponentsInChildren also returns a
		// component on this object itself, so one result means nothing to order and the array is
		// dropped.
		_child =  gameObject.GetComponentsInChildren<BtnBase>(true);			        			
        //no need
        if(_child.Length == 1){_child=null;return;}
        //=========		        
        
        if(SetLayer) SetChildLayer();
		
		//depth하르특정하게 소팅해넣기.				
		Array.Sort(_child, new sortCallback() );				
	}
	
	/// <summary>
	/// Rebuilds this element's child array and then every ancestor's, one step at a time through
	/// _Parent until it reaches null.
	/// </summary>
	public void MakeChildArray_AllParent(bool SetLayer){
	 	//for ex) toggle and setup off in parent. all parent's array need update.
	 	MakeChildArray(SetLayer);
		for(UIElement parent = GetParent() ; parent ; parent = parent.GetParent()){
			parent.MakeChildArray(SetLayer);
		}
	}	
	//---------------------
	public void SetSize(Texture tex, float tw, float th, ref Rect PosSize)
	{
		// Fills only missing sizes: a width or height of 0 or less takes the texture size. A
		// height of exactly -1 also fits the element to the screen height while keeping the
		// texture aspect. Example: a 256x128 texture with width 0 and height -1 on a 720-high
		// screen gives width 720/128*256 = 1440 and height 720.
		if(tex != null)
		{
			bool H_ = false;//try height
			if(PosSize.height == -1.0f){ H_ = true;}	
			
			if(PosSize.width <= 0.0f) 	PosSize.width  = tw;
			if(PosSize.height <= 0.0f) 	PosSize.height = th;
			
			if(H_){//try height
				PosSize.width = _screenH/PosSize.height * PosSize.width;
				PosSize.height = _screenH;
			}
		}	
	}
	
	public void SetOrgSize(ref Rect PosSize,
		                   Texture	Texture1 = null, 
		                   Texture	Texture2 = null,
		                   Texture	Texture3 = null,
                           Texture	Texture4 = null)
	{
		// Only the first non-null texture in argument order sets the size, and the rest are
		// ignored.
		if(Texture1 != null) SetSize(Texture1,Texture1.width,Texture1.height, ref PosSize);			 
		else 
		if(Texture2 != null) SetSize(Texture2,Texture2.width,Texture2.height, ref PosSize);	
		else 
		if(Texture3 != null) SetSize(Texture3,Texture3.width,Texture3.height, ref PosSize);	
		else 
		if(Texture4 != null) SetSize(Texture4,Texture4.width,Texture4.height, ref PosSize);	
	}
	
	public void SetOrgSize(ref Rect PosSize,
		                   texResolution tex1 = null, 
		                   texResolution tex2 = null,
		                   texResolution tex3 = null,
                           texResolution tex4 = null)
	{
		if(tex1 != null) SetSize(tex1._texture,tex1._tw,tex1._th, ref PosSize);			 
		else 
		if(tex2 != null) SetSize(tex2._texture,tex2._tw,tex2._th, ref PosSize);	
		else 
		if(tex3 != null) SetSize(tex3._texture,tex3._tw,tex3._th, ref PosSize);	
		else 
		if(tex4 != null) SetSize(tex4._texture,tex4._tw,tex4._th, ref PosSize);	
	}	
	
	/// <summary>
	/// Turns coded coordinates into pixels. Exactly 10000 centers on the basis size (Scale/ScaleB)
	/// or the screen; exactly 20000 means full screen width/height; a width or height above 50000
	/// becomes (value-50000)*_UIscale. The exact-match checks run first, so the range checks below
	/// only see values that were not replaced.
	/// </summary>
	public void SetOrgPS(ref Rect PosSize,			                     
		                   UISize SizeT,
		                   Texture	Texture1 = null, 
		                   Texture	Texture2 = null,
		                   Texture	Texture3 = null,
                           Texture	Texture4 = null)
	{				
	
		if(SizeT == UISize.Scale || SizeT == UISize.ScaleB)
		{
			//default pos.
			if(PosSize.x == 10000.0f) PosSize.x = 0.5f * _screenBasisW; 
			if(PosSize.y == 10000.0f) PosSize.y = 0.5f * _screenBasisH; 				
		}else{
			//default pos.
			if(PosSize.x == 10000.0f) PosSize.x = 0.5f * _screenW; 
			if(PosSize.y == 10000.0f) PosSize.y = 0.5f * _screenH; 			
		}	
		
		
		//logical size.
		if(PosSize.x == 20000.0f) PosSize.x = _screenW;
		if(PosSize.y == 20000.0f) PosSize.y = _screenH;		
		
		if(PosSize.width  == 20000.0f ) PosSize.width  =  _screenW;					
		if(PosSize.height == 20000.0f ) PosSize.height =  _screenH;		
	    
		if(PosSize.width > 50000.0f)  PosSize.width  = ( PosSize.width  - 50000.0f)*_UIscale;
		if(PosSize.height > 50000.0f) PosSize.height = ( PosSize.height - 50000.0f)*_UIscale;
			
		//screen % pos
		if(PosSize.x > 100000.0f){			
			PosSize.x -= 500000.0f;
		}else
		if(PosSize.x > 50000.0f){//!Importanat!!.					
			// For example, x 50100 with _UIscale 1.6 becomes 160.
			PosSize.x = (PosSize.x  - 50000.0f)*_UIscale;					
		}else
		if(PosSize.x > 30000.0f){					
			// Treats x-30000 as a position on the basis width mapped onto the real screen: with a
			// basis width of 800, x 30400 on a 1280-wide screen gives 1280 * 400/800 = 640.
			PosSize.x = _screenW * ((PosSize.x - 30000.0f)*_screenBasisIW);					
		}	
				
		if(PosSize.y > 100000.0f){			
			PosSize.y -= 500000.0f; 
		}else
		if(PosSize.y > 50000.0f){//!Importanat!!					
			PosSize.y = (PosSize.y  - 50000.0f)*_UIscale;					
		}else
		if(PosSize.y > 30000.0f){					
			PosSize.y = _screenH * ((PosSize.y - 30000.0f)*_screenBasisIH);					
		}	
																					
		SetOrgSize(ref PosSize, Texture1, Texture2, Texture3, Texture4);
	}

	public void SetOrgPS(ref Rect PosSize, UISize SizeT, Texture Texture)
	{
		SetOrgPS(ref PosSize, SizeT, Texture,null,null,null);
	}

	public void SetOrgPS(ref Rect PosSize, 
		                   UISize SizeT,		                   
		                   texResolution tex1 = null, 
		                   texResolution tex2 = null,
		                   texResolution tex3 = null,
                           texResolution tex4 = null,
                           bool ignPosScale = false)
	{					
		// Flags an axis whose value came from a coded input, so the plain-coordinate scaling below
		// leaves it alone.
		bool XDefault = false;
		bool YDefault = false;
		if(SizeT == UISize.Scale || SizeT == UISize.ScaleB)
		{
			//default pos.
			if(PosSize.x == 10000.0f){
				PosSize.x = 0.5f * _screenBasisW; 
				XDefault = true;
			}	
			if(PosSize.y == 10000.0f){
				PosSize.y = 0.5f * _screenBasisH; 				
				YDefault = true;
			}	
		}else{
			//default pos.
			if(PosSize.x == 10000.0f) {
				PosSize.x = 0.5f * _screenW; 
				XDefault = true;
			}	
			if(PosSize.y == 10000.0f) {
				PosSize.y = 0.5f * _screenH; 			
				YDefault = true;
			}	
		}	
		
		
		//logical size.
		if(PosSize.x == 20000.0f){
			PosSize.x = _screenW;	
			XDefault = true;
		}
		if(PosSize.y == 20000.0f){
			 PosSize.y = _screenH;		
			 YDefault = true;
		}
		
		if(PosSize.width  == 20000.0f ){
			PosSize.width  =  _screenW;
			XDefault = true;
		}
		if(PosSize.height == 20000.0f ){
			PosSize.height =  _screenH;
			YDefault = true;
		}
	    
		if(PosSize.width > 50000.0f)  PosSize.width  = ( PosSize.width  - 50000.0f)*_UIscale;
		if(PosSize.height > 50000.0f) PosSize.height = ( PosSize.height - 50000.0f)*_UIscale;
			
		//screen % pos
		if(PosSize.x > 100000.0f){			
			PosSize.x -= 500000.0f;
			XDefault = true;
		}else
		if(PosSize.x > 50000.0f){//!Importanat!!.					
			PosSize.x = (PosSize.x  - 50000.0f)*_UIscale;
			XDefault = true;
		}else
		if(PosSize.x > 30000.0f){					
			PosSize.x = _screenW * ((PosSize.x - 30000.0f)*_screenBasisIW);
			XDefault = true;
		}	
				
		if(PosSize.y > 100000.0f){			
			PosSize.y -= 500000.0f;
			YDefault = true; 
		}else
		if(PosSize.y > 50000.0f){//!Importanat!!					
			PosSize.y = (PosSize.y  - 50000.0f)*_UIscale;
			YDefault = true;
		}else
		if(PosSize.y > 30000.0f){					
			PosSize.y = _screenH * ((PosSize.y - 30000.0f)*_screenBasisIH);
			YDefault = true;
		}	
																					
		// Axes left unflagged have the member _PosSize coordinate multiplied by _UIscale, unless
		// ignPosScale is set.
		if(!ignPosScale){
			if(!XDefault) _PosSize.x*=_UIscale;
			if(!YDefault) _PosSize.y*=_UIscale;
		}
		
		SetOrgSize(ref PosSize, tex1, tex2, tex3, tex4);
	}
	
	/// <summary>
	/// Converts an anchored position to its top-left corner. PosSize is a struct copy, so the
	/// caller's rect is unchanged. Example: Center with x 400 and width 100 returns x 350.
	/// </summary>
	public Rect GetActualPos(Rect PosSize,UIPosAlign AlignX,UIPosAlign AlignY)
	{
        if(AlignX == UIPosAlign.Center)            PosSize.x-= PosSize.width*0.5f;
        else if(AlignX == UIPosAlign.RightBottom)  PosSize.x-= PosSize.width;
        else if(AlignX == UIPosAlign.RightBottom2) PosSize.x+=(_screenW-PosSize.width);                     
        
            
        if(AlignY == UIPosAlign.Center)            PosSize.y-= PosSize.height*0.5f;
        else if(AlignY == UIPosAlign.RightBottom)  PosSize.y-= PosSize.height;
        else if(AlignY == UIPosAlign.RightBottom2) PosSize.y+=(_screenH-PosSize.height); 
	
		return PosSize;
	}	

	public Rect GetActualPos()
	{
        return GetActualPos(_PosSize, _AlignX,_AlignY);
	}		
	//---------------------
	//screen ratio concept.	
    public Rect SetPS(UIPosAlign AlignX,UIPosAlign AlignY,UISize SizeT, bool ParentRatio, Rect PosSize, float maxScale)
    {    		  
        float x_ = 0;//pos ratio x
        float y_ = 0;//pos ratio y
        if(SizeT == UISize.Scale || SizeT == UISize.ScaleB){
           x_ = _screenRatioW;
           y_ = _screenRatioH;
        }else if(SizeT == UISize.ScaleY){
           x_ = _screenRatioH; // y ratio.
           y_ = _screenRatioH;
        }else{
           x_ = 1.0f;
           y_ = 1.0f;
        }		
        if(SizeT == UISize.StaticP){ x_ = y_ = 1.0f; } //preseve ratio.               
        
        
        // Size ratio follows the y ratio. Static forces 1, a negative maxScale fixes it at the
        // absolute value for any non-Static type, and ScaleB caps it at maxScale.
        float size_ = y_;//size ratio.
        if(SizeT == UISize.Static){
        	size_ = 1.0f; 
        }else
        if(maxScale < 0.0f){//repeatedly
        	    //Ex) maxScale = -2 : every 2 level scaling.
        		maxScale = -maxScale; 
        		size_ = maxScale;
        }else
        if(SizeT == UISize.ScaleB && size_ > maxScale){        	
        	size_ = maxScale;        	
        }        
        
		if(SizeT == UISize.Scale || SizeT == UISize.ScaleB)             
        { 
           if(SizeT == UISize.ScaleB){ 
           	// ScaleB keeps left/top-aligned elements from drifting outward: their position ratio
           	// is clamped to at most 1.
           	if(AlignX == UIPosAlign.LeftTop && x_ > 1.0f) x_ = 1.0f;
           	if(AlignY == UIPosAlign.LeftTop && y_ > 1.0f) y_ = 1.0f;
           }
           
           // With ParentRatio both axes scale positions by the y ratio, so horizontal spacing
           // follows height changes.
           if(ParentRatio) x_ = y_;//pos ratio x + y (setting x as y)                      
        }
               
        
        // Worked example: Scale with ratios 1.6/1.5, ParentRatio, PosSize (100,50,200,100) and
        // Center alignment gives (150,75,300,150), then (0,0,300,150) once the half size is
        // subtracted.
        r_.x = x_*PosSize.x;
        r_.y = y_*PosSize.y;
        r_.width =  size_*PosSize.width;
        r_.height = size_*PosSize.height;      
        if(AlignX == UIPosAlign.Center){r_.x -= r_.width*0.5f;}
        else if(AlignX == UIPosAlign.RightBottom){r_.x -=r_.width;}
        else if(AlignX == UIPosAlign.RightBottom2){r_.x = _screenW - r_.width - r_.x; }
        
          
        if(AlignY == UIPosAlign.Center){r_.y -= r_.height*0.5f;}
        else if(AlignY == UIPosAlign.RightBottom){r_.y -=r_.height;}
        else if(AlignY == UIPosAlign.RightBottom2){r_.y = _screenH - r_.height - r_.y; }   
        
        // Returns a copy of the shared r_, so callers must not expect r_ itself to stay stable
        // across calls.
        return r_;//SetPosSize;  
    }
    
    public void SetCurPS(ref Rect SetPosSize,Rect PosSize,UIPosAlign AlignX,UIPosAlign AlignY,UISize SizeT, bool ParentRatio, bool ParentPos, float maxScale)
    {
        // _ParentPos comes from SetParentStat, so that method must run first for the offset to be
        // current.
        SetPosSize = SetPS(AlignX,AlignY,SizeT,ParentRatio,PosSize,maxScale);
      
        if(ParentPos)
        {
        	SetPosSize.x+=_ParentPos.x;
            SetPosSize.y+=_ParentPos.y; 
        }                
    }
    
    public void SetCurPS(ref Rect SetPosSize,Rect PosSize)
    {
        SetCurPS(ref SetPosSize,PosSize,_AlignX ,_AlignY,_SizeT,_ParentRatio,_ParentPosition,_maxScale);
    }  
    
    //<V5.0 ISSUE!!!!!>
    //toBuild
    //on adding SetLayer. affected CurLayer order.
    //-------------------		    
    public void SetCurPS_Vireport(ref Rect SetPosSize,Rect PosSize,UIPosAlign AlignX,UIPosAlign AlignY,UISize SizeT, bool ParentRatio, float maxScale)
    {
    	SetPosSize = SetPS(AlignX,AlignY,SizeT,ParentRatio,PosSize,maxScale);
        // The parent viewport origin is added only when a viewport is inherited and _RParentOMe is
        // off, while the parent offset is always added.
        if(_UsingViewport && !_RParentOMe)
        {
        	SetPosSize.x += _Viewport.x;
            SetPosSize.y += _Viewport.y;
        }
        
        //plus parent ratio pos.
        SetPosSize.x+=_ParentPos.x;
        SetPosSize.y+=_ParentPos.y;
    }          
    public void SetCurPS_Vireport(ref Rect SetPosSize,Rect PosSize)
    {
        SetCurPS_Vireport(ref SetPosSize,PosSize,_AlignX,_AlignY,_SizeT,_ParentRatio,_maxScale);
    }
    
    public void SetCurPS_Vireport2(ref Rect SetPosSize,Rect PosSize,UIPosAlign AlignX,UIPosAlign AlignY,UISize SizeT, bool ParentRatio, float maxScale)
    {
    	// Gives the scaled and aligned rect with no viewport or parent offset added.
    	SetPosSize = SetPS(AlignX,AlignY,SizeT,ParentRatio,PosSize, maxScale); //pure CurPS.		
    }          
    public void SetCurPS_Vireport2(ref Rect SetPosSize,Rect PosSize)
    {
        SetCurPS_Vireport2(ref SetPosSize,PosSize,_AlignX,_AlignY,_SizeT,_ParentRatio, _maxScale);
    }
    //-------------------	
    //set pos & size.
    public void SetPosSize(HitType type, float x, float y, float w, float h, UIPosAlign AlignX,UIPosAlign AlignY,bool Update)
	{
		// HitType_YInv inputs are flipped against the screen height before they are stored.
		if(type == HitType.HitType_YInv){
			y=YInv(y);
		}
		
		_PosSize.x = x;
		_PosSize.y = y;
		// A value of -1 keeps the existing width or height, which is how SetPos moves an element
		// without resizing it.
		if(w != -1.0f) _PosSize.width = w;
		if(h != -1.0f) _PosSize.height = h;		
		
		
	    // The stored _PosSize becomes the top-left corner, and both RightBottom and RightBottom2
	    // subtract the full size here.
	    if(AlignX == UIPosAlign.Center)            _PosSize.x-=_PosSize.width*0.5f;
        else if(AlignX == UIPosAlign.RightBottom)  _PosSize.x-=_PosSize.width;
        else if(AlignX == UIPosAlign.RightBottom2) _PosSize.x-=_PosSize.width;
        	
        if(AlignY == UIPosAlign.Center)            _PosSize.y-=_PosSize.height*0.5f;
        else if(AlignY == UIPosAlign.RightBottom)  _PosSize.y-=_PosSize.height;
        else if(AlignY == UIPosAlign.RightBottom2) _PosSize.y-=_PosSize.height;
        
		
		// Skipped while _ignUpdateCurPS is set, so that position effects driving _CurPS directly
		// are not overwritten.
		if(Update && !_ignUpdateCurPS) SetCurPS(ref _CurPS,_PosSize);		
	}	
	
	public void SetPos(HitType type, float x, float y, UIPosAlign AlignX,UIPosAlign AlignY,bool Update)
	{
		SetPosSize(type, x, y, -1.0f, -1.0f, AlignX, AlignY, Update);
	}		
	
	public void SetLimit(float x, float y, float w, float h)
	{
		//default : current cur value.
		if(!_ignUpdateCurPS) SetCurPS(ref _CurPS,_PosSize);
		
		//cut off out of screen range.
		//starting at left-top
		if(_CurPS.x < x){ 
			_CurPS.x = x; _PosSize.x = _CurPS.x;
		}else if(_CurPS.x + _CurPS.width > _screenW){  
			_CurPS.x = _screenW - _CurPS.width; _PosSize.x = _CurPS.x;
		}
		
		if(_CurPS.y < y){ 
			_CurPS.y = y; _PosSize.y = _CurPS.y;
		}else if(_CurPS.y  + _CurPS.height > _screenH){  
			_CurPS.y = _screenH - _CurPS.height; _PosSize.y = _CurPS.y;  
		}
	}	
	
	//set cur layer
    public void SetCurLayer(UILayer  Layer,UILayer SubLayer){
        // The resulting layer is lowered by _addLayer.
        _CurLayer = gu.GetLayer(Layer,SubLayer);	 
        _CurLayer-=_addLayer; //ignore.
    }
    public void SetCurLayer(){
        _CurLayer = gu.GetLayer(_Layer);	 
        _CurLayer-=_addLayer; //ignore.
        if(_BehindLayer){
        	// A right shift by 5 divides a non-negative layer by 32, which moves the element far
        	// behind layers that include its parent's.
        	_CurLayer>>=5; //ignore parent Layers when calc LayerDepth.
        }
    }
        //add child
    public void SetChild( uint childID, float x, float y, Component parent)
    {
        // The child ID becomes the second sort key in sortCallback.
        _childID = childID;
        _PosSize.x=x;
        _PosSize.y=y;
         
        if(parent){
          // Reparenting happens only when a parent is given; a null or destroyed component keeps
          // the current transform parent.
          transform.parent = parent.transform;
        }
    }
    
    //set child layer 
    public void SetChildLayer()
    {    
    	// Derives each child's layer from this element's layer and the child's own, skipping this
    	// element itself, and applies the same divide-by-32 when _BehindLayer is set.
    	if(_child != null && _child.Length > 1)
        {
        	  foreach(BtnBase child in _child){    	                        
              if(child == this)continue;                                          
                
              child.SetCurLayer(_Layer,child._Layer); 
              if(_BehindLayer){
	        	child._CurLayer>>=5; //ignore parent Layers when calc LayerDepth.
	          }
            }    
        }
    }
    
    
    //---------------------
        //CurScrollH, CurScrollV : Current Value
        //StScrollH, StScrollV : Start Value
    public void SetParentStat(float CurScrollH, float CurScrollV, float StScrollH, float StScrollV)
    {
        //for active false object. mainly implemented for toggle btn.
        //in this case, cant detect parent hide condition.					
		if(!gameObject.activeInHierarchy){_ParentHide = true; return;}		
		
		// Pulls the parent's state into this element before its rect is recomputed. An inactive
		// object is marked parent-hidden and returns at once, leaving the rest of its state
		// unchanged.
		if(null == transform || null == transform.parent){return;}            
        
		
		//default need 3depth.
        if(_Parent == null){          
        	_Parent = transform.parent.gameObject.GetComponent<UIElement>();        
        }
        if(_Parent == null){return;}
        
        // The chain stops at the first hidden ancestor and looks at most four levels up.
        _ParentHide = _Parent._Show?false:true;
        if(!_ParentHide && _Parent._Parent)
        {                      	
        	_ParentHide = _Parent._Parent._Show?false:true;
        	if(!_ParentHide && _Parent._Parent._Parent)
        	{	
        		_ParentHide = _Parent._Parent._Parent._Show?false:true;
        		if(!_ParentHide && _Parent._Parent._Parent._Parent){        			        			
        			_ParentHide = _Parent._Parent._Parent._Parent._Show?false:true;        			
        		}        		
        	} 
        }
        
        _ParentDisable = _Parent._Enable?false:true; 
        // Transform matrix and flag are copied from the parent each call, so they pass down the
        // hierarchy one level per update.
        _IsTransform = _Parent._IsTransform; //global for shader light position.
        _Transform = _Parent._Transform;    //trasnform 4x4 matrix.
        

        //------ pos ------------------                
        //keep ratio result pos in same position. if disable then decrease width * 0.5f. 
        if(!_ParentRatio)
        { 
        	// Without ParentRatio, the offset is the parent's logical _PosSize moved to its
        	// top-left corner by the parent's alignment; with it, the offset is the parent's
        	// computed _CurPS.
        	_ParentPos.x = _Parent._PosSize.x;
        	_ParentPos.y = _Parent._PosSize.y;
        	 
        	if(_Parent._AlignX  == UIPosAlign.Center)             _ParentPos.x-=_Parent._PosSize.width*0.5f;
       		else if(_Parent._AlignX == UIPosAlign.RightBottom)    _ParentPos.x-=_Parent._PosSize.width;
        	else if(_Parent._AlignX == UIPosAlign.RightBottom2)   _ParentPos.x-=_Parent._PosSize.width; 	
            	
        	if(_Parent._AlignY == UIPosAlign.Center)             _ParentPos.y-=_Parent._PosSize.height*0.5f;
        	else if(_Parent._AlignY == UIPosAlign.RightBottom)   _ParentPos.y-=_Parent._PosSize.height;
        	else if(_Parent._AlignY == UIPosAlign.RightBottom2)  _ParentPos.y-=_Parent._PosSize.height;                 	                                
        }
        else
        {
        	_ParentPos.x = _Parent._CurPS.x;
            _ParentPos.y = _Parent._CurPS.y;          
        }
        
               
        //------ viewport -------------        
        //get from root <TouchPad or GrabPad>
        if(!_RParentOMe)
        {
        	
        	// Viewport and scroll flags pass down only when _RParentOMe is off, and the scroll
        	// flags are kept as they are when _noUsingScroll is set.
        	_UsingViewport = _Parent._UsingViewport;//e.g recursive parent.
        	if(_UsingViewport){        		
        		_Viewport = _Parent._Viewport; 	   //my parent's viewport.
        		_CurVP = _Parent._CurVP;		   //my parent's current viewport.
        	}
        	//e.g recursive parent.
        	if(!_noUsingScroll){
        		_ParentScrollH = _Parent._UsingScrollH;
        		_ParentScrollV = _Parent._UsingScrollV;
        	}
        	
        	
        	//still _CurPS is original pos
        	//for using scroll, subtract pos.
        	if(_UsingViewport)
        	{
        		// Inside a viewport, positions become relative to the root's _CurPS, which GetRoot
        		// finds.
        		_ParentPos.x -= GetRoot()._CurPS.x;
        		_ParentPos.y -= GetRoot()._CurPS.y;		
        	}
         
        	if(_ParentScrollH && !_noUsingScroll)
            {           	      
            	// The current scroll shifts the offset, and the length records the distance from
            	// the start: CurScrollH -120 with StScrollH 0 moves x by -120 and stores 120.
            	_ParentPos.x += CurScrollH;    
            	_LengthScrollH = Mathf.Abs(CurScrollH - StScrollH); 
        	}
        	
        	if(_ParentScrollV && !_noUsingScroll)
        	{        	                   	
            	_ParentPos.y += CurScrollV; 
            	_LengthScrollV = Mathf.Abs(CurScrollV - StScrollV);               	
        	}                	      		        	
        }
        
        
    }                  
}
