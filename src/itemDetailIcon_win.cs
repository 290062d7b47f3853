/*
 * Shows an item-detail icon with a flash effect from a uvAnim component and a scale-in around its
 * centre while fading. Awake builds the flash material and hands it to uvAnim only if that
 * component exists; _effEnable records this. Start picks one state texture for all button states
 * from _type and an item comparison, then positions the icon from screen centre or from _call.
 * DrawSt and DrawItem bracket drawing by setting GUI.matrix, moving _CurPS to the origin and
 * restoring it; a press closes the detail windows. textRT holds a position, a centre flag and a
 * text effect.
 */
using UnityEngine;
using CmdPacket;

public class itemDetailIcon_win : WinBaseGUI
{
	public texResType		_texResType5;

	[System.NonSerialized]
	public BtnBase	_call	= null;
	[System.NonSerialized]
	public int	_type	= 0;

	public Texture		_flashTex;
	public bundleEleName		_flashTexName;

	public float	_flashIntensity	= 1.0f;
	public float	_stTime	= 0.6f;
	
	protected bool _effEnable;
	protected Material _material;
	protected uvAnim _effMtrl;

	/// <summary>
	/// Keeps the loop value so LateUpdate can restore it after a press.
	/// </summary>
	protected float _saveLoop;
	
	void Awake()
	{
		_effMtrl = GetComponent<uvAnim>();
		if(_effMtrl == null)
			return;
		
		// The flash texture is loaded from its bundle when bundle loading is on or none is
		// assigned.
		if(_isBundleLoad || null == _flashTex)
		{
			if(null != _flashTexName)
			{
				if(_flashTexName.IsValid())
					_flashTex = (Texture)wwwManager.Load(_flashTexName.GetBundle(_defBundle),
				                                          _flashTexName._name, 
				                                          wwwLoadType.Texture);
			}
		}

		_material = new Material(shaderManager._shader[81]);
		_material.SetTexture("_ReflTex", _flashTex);
        _material.SetFloat("_mul", _flashIntensity);

		_effMtrl._material = _material;
		_effMtrl._useUITime = true;
		_effMtrl.enabled = true;
		_effEnable = true;

		_saveLoop = _effMtrl._loop;
	}
	
	void OnDestroy()
	{
		_material = null;
	}

	// Use this for initialization
	void Start () {

		if(SetCurUIScale()) 
		{
			_PosSize.x = GetUIScale(_PosSize.x);
			_PosSize.y = GetUIScale(_PosSize.y);
		}

		if(_type == 1)
		{
			itemData i1 = (null != UIManagerGame._this._winItemDetail1) ? 
				UIManagerGame._this._winItemDetail1._item : null;
			itemData i2 = (null != UIManagerGame._this._winItemDetail2) ? 
				UIManagerGame._this._winItemDetail2._item : null;
			int	cmp;
			// Missing item gives type 0; Compare int.MaxValue selects type 5, -1 type 1, 1 type 2,
			// 0 or int.MinValue type 3; any other result gives type 0.
			if(i1 == null || i2 == null)
			{
				_texResType1 = _texResType2 = _texResType3 = _texResType4 = (texResType)0;
			}
			else
			{
				cmp = i1.Compare(i2);
				if(cmp == int.MaxValue)
				{
					_texResType1 = _texResType2 = _texResType3 = _texResType4= _texResType5;
				}
				else if(cmp == -1)
				{
					_texResType2 = _texResType3 = _texResType4 = _texResType1;
				}
				else if(cmp == 1)
				{
					_texResType1 = _texResType3 = _texResType4 = _texResType2;
				}
				else if(cmp == 0 || cmp == int.MinValue)
				{
					_texResType1 = _texResType2 = _texResType4 = _texResType3;
				}
				else
				{
					_texResType1 = _texResType2 = _texResType3 = _texResType4 = (texResType)0;
				}
			}
		}
		else if(_type == 11)
		{
			_texResType1 = _texResType2 = _texResType3 = _texResType4;
		}

		Init_WinBaseGUI(true, true);

		SetDrawStFunc(DrawSt);
		SetDrawFunc(DrawItem);

		if(_type == 1)
		{
			_PosSize.x += UIElement._screenCX;
			_PosSize.y += UIElement._screenCY;
		}
		else if(_type == 11)
		{
			_PosSize.x += UIElement._screenCX;
			_PosSize.y += _call._CurPS.y;
			_PosSize.y += _call._CurPS.y + _call._CurPS.height * 0.5f - _CurPS.height * 0.5f;
		}
		else
		{
			_PosSize.x += UIElement._screenCX;
			_PosSize.y += UIElement._screenCY;
		}
	}

	public void LateUpdate()
	{
		if(!_effEnable)
			return;
		// mainTexture is set again when it is missing or the device was reset.
		if(_material.mainTexture == null || uim._resetDependentDevice)
			_material.mainTexture = _Texture1;
		if(!_effMtrl.enabled)
			_effMtrl.Rewind(_stTime);
		// The flash stops looping while pressed.
		if(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2)
			_effMtrl._loop = 0.0f;
		else
			_effMtrl._loop = _saveLoop;

		if(_type == 11)
		{
			// Keeps the icon vertically centred on _call each frame.
			_CurPS.y = _call._CurPS.y + _call._CurPS.height * 0.5f - _CurPS.height * 0.5f;
		}

		// A press closes both detail windows and this icon.
		if(_BtnStat == BtnStat.BtnStat_P1)
		{
			UIManagerGame._this.DestroyWin_ItemDetail1();
			UIManagerGame._this.DestroyWin_ItemDetail2();
			UIManagerGame._this.DestroyWin_ItemDetailIcon();
		}
	}
	
	public void DrawItem(bool Draw)
	{
		if(!Draw)
			return;

		GUI.matrix = Matrix4x4.identity;
		
		_CurPS.x = _saveCurX;
		_CurPS.y = _saveCurY;
	}
	
	void DrawSt(bool Draw)
	{
		if(!Draw)
			return;
		
		float hw = _CurPS.width * 0.5f;
		float hh = _CurPS.height * 0.5f;

		gu._tmpV3.x = _CurPS.x + hw;
		gu._tmpV3.y = _CurPS.y + hh;
		gu._tmpV3.z = 0.0f;
		// Translates to the icon centre and scales from 0.5 to 1 with the fade, so _CurPS is moved
		// to centre on the origin; DrawItem restores it.
		GUI.matrix = Matrix4x4.TRS(gu._tmpV3, gu._qIdentity, gu._v3one * Mathf.Lerp(0.5f, 1.0f, gu.LerpSin(_FadeAlpha)));

		_saveCurX = _CurPS.x;
		_saveCurY = _CurPS.y;
		_CurPS.x = -hw;
		_CurPS.y = -hh;
	}

	float _saveCurX;
	float _saveCurY;

	public override void DrawButton()
	{
		// A zero-width icon draws nothing.
		if(_PosSize.width == 0.0f)
			return;
		base.DrawButton();
		
		if(_effEnable)
		{
			if(_effMtrl._advTime < 1.0f)
			{
				gu._tmpC = _CurColor * _effMtrl._curColor;
				// Skips the overlay when alpha is below one 8-bit step (1/255).
				if(gu._tmpC.a >= 0.003921569f)
				{
                    _material.SetVector(_effMtrl._colorName, gu._tmpC);
					gu.drawTexture(_material.mainTexture, _CurPS, _material);
				}
			}
		}
	}
}

public class textRT
{
	public float	_x	= 0.0f;
	public float	_y	= 0.0f;

	public int	_center	= 0;

	public TextEffectEleRT _msgRT	= null;
}
