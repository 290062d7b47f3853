/*
 * Shows a rank badge or a row of reward items for the result screen, with a pop-in scale animation
 * and an optional flash. _score, set before Start, selects which state texture every button state
 * shares, or -1 loads the reward items from netPeer. DrawSt and DrawItem wrap the base drawing in
 * a centered scale matrix. A GUI layer registered in Start repaints the window through GUIDraw,
 * and LateUpdate hides it while inventory-type windows are open and drives the flash.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

using System.Collections.Generic;

public class score_win : WinBase {

	public texResType _texResType5;
	public popupMessage _prefabEffect;
	popupMessage _effect;

	/// <summary>
	/// -1 means reward items, 1–4 pick that numbered state texture, and any other value uses
	/// _texResType5.
	/// </summary>
	[NonSerialized] public int _score;

	public float _flashIntensity = 1;
	public Texture _flashTex;
	public bundleEleName _flashTexName;

	public float _itemX;
	public float _itemY;

	public float _px;
	public float _py;

	List<itemData> _item;

	///////////////////////////////////////////////////////////////////////////////////
	// 추가적으로 따라가는 버튼 초기화

	GUIDrawType _GUIDraw;
	protected bool _effEnable;
	protected Material _material;
	protected uvAnim _effMtrl;
	protected float _saveLoop;

	public float _stTime = 0.6f;
	
	/// <summary>
	/// Without a uvAnim component this returns early, so the flash stays off and _prefabEffect is
	/// never spawned.
	/// </summary>
	void Awake()
	{
		// 새로운 버전에 맞추(바뀐 UIElement) + 오른쪽버튼 관계상 이곳으로 옮김
		_effMtrl = GetComponent<uvAnim>();
		if (_effMtrl == null)
			return;
		
		if (_isBundleLoad || _flashTex == null)
		{ if (_flashTexName != null && _flashTexName.IsValid()) { _flashTex = (Texture)wwwManager.Load(_flashTexName.GetBundle(_defBundle), _flashTexName._name, wwwLoadType.Texture); } }
		
		_material = new Material(shaderManager._shader[(int)shaderType.UI_flash]);
		_material.SetTexture("_ReflTex", _flashTex);
		_material.SetFloat("_mul", _flashIntensity);
		_effMtrl._material = _material;
		_effMtrl._useUITime = true;
		_effMtrl.enabled = true;
		_effEnable = true;
		// The original loop value is kept so LateUpdate can restore it after a press.
		_saveLoop = _effMtrl._loop;
		
		if (_prefabEffect != null)
		{
			_effect = (popupMessage)Instantiate(_prefabEffect);
			_effect.Init(_PosSize.x, _PosSize.y, null, 1, false);
		}
	}
	/// <summary>
	/// Removes the GUI layer registered in Start.
	/// </summary>
	void OnDestroy()
	{
		if (uim._this != null)
			uim._this.RemoveGUILayer(_GUIDraw);
		
		chat_win._setGUIDraw--;
		
		_material = null;

		if (_effect != null)
			_effect.SetDestroy();
	}
	
	void Start()
	{
		_fadeSpeed = 2;

		// For example, _score 4 makes all four states use _texResType4, and _score 6 falls through
		// to _texResType5.
		if (_score == -1)
		{
			_texResType1 = _texResType2 = _texResType3 = _texResType4 = texResType.icon_frame_1;

			_item = new List<itemData>();

			itemData item;
			for (int i = 0; i < netPeer._this._resultRewardItem.Count; i++)
			{
				item = netPeer._this._resultRewardItem[i];
				item.LoadImage();
				_item.Add(item);
			}
		}
		else if (_score == 1)
		{
			_texResType2 = _texResType3 = _texResType4 = _texResType1;
		}
		else if (_score == 2)
		{
			_texResType1 = _texResType3 = _texResType4 = _texResType2;
		}
		else if (_score == 3)
		{
			_texResType1 = _texResType2 = _texResType4 = _texResType3;
		}
		else if (_score == 4)
		{
			_texResType1 = _texResType2 = _texResType3 = _texResType4;
		}
		else
		{
			_texResType1 = _texResType2 = _texResType3 = _texResType4 = _texResType5;
		}
		
		if (SetCurUIScale())
		{
			_px = GetUIScale(_px);
			_py = GetUIScale(_py);

			_itemX = GetUIScale(_itemX);
			_itemY = GetUIScale(_itemY);
		}

		Init_WinBase(true, false);
		
		SetDrawStFunc(DrawSt);

		SetDrawFunc(DrawItem);
		
		// 계속 따라가야 하는 그리기를 추가
		uim._this.SetGUILayer(gameObject, _Layer, ref _GUIDraw, GUIDraw, (ObjLayer)gameObject.layer);
	}

	public void LateUpdate()
	{
		if (_item != null)
		{
			foreach (itemData item in _item)
			{
				item.Update();
			}
		}

		if (!_Show)
		{
			_Show = true;
			if (_effect != null)
				_effect.gameObject.SetActive(true);
		}
		// While any of these windows is shown, the badge and its effect are hidden for the frame.
		if ((UIManagerGame._this._winGameInven != null && UIManagerGame._this._winGameInven.IsShow()) ||
			(UIManagerGame._this._winMission != null && UIManagerGame._this._winMission.IsShow()) ||
			(UIManagerGame._this._winSkill != null && UIManagerGame._this._winSkill.IsShow()) ||
			(UIManagerGame._this._winInvenUpgrade != null && UIManagerGame._this._winInvenUpgrade.IsShow()) ||
			(UIManagerGame._this._winInvenGacha != null && UIManagerGame._this._winInvenGacha.IsShow()))
		{
			if (_Show && _effect != null)
			{
				_effect.gameObject.SetActive(false);
			}
			_Show = false;
		}
		
		if (!_effEnable)
			return;
		
		// The flash texture is reassigned after a device reset.
		if (_material.mainTexture == null || uim._resetDependentDevice)
		{
			_material.mainTexture = _Texture1;
		}
		
		if (!_effMtrl.enabled)
		{
			_effMtrl.Rewind(_stTime);
		}
		
		// Pressing sets the loop to 0, and releasing restores the saved loop.
		if (_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2)
		{
			_effMtrl._loop = 0;
		}
		else
		{
			_effMtrl._loop = _saveLoop;
		}
	}
	
	float _saveCurX;
	float _saveCurY;

	/// <summary>
	/// Undoes DrawSt by resetting the matrix and restoring the saved window position.
	/// </summary>
	public void DrawItem(bool Draw)
	{
		if (!Draw)
			return;
		
		GUI.matrix = Matrix4x4.identity;
		
		_CurPS.x = _saveCurX;
		_CurPS.y = _saveCurY;
	}

	private void DrawSt(bool Draw)
	{
		if (!Draw)
			return;

		// Scales about the window center from 0.4 to 1 by the eased fade alpha and moves the
		// origin so the window is drawn centered on that point.
		float cx = _CurPS.width * 0.5f;
		float cy = _CurPS.height * 0.5f;
		
		gu._tmpV3.x = _CurPS.x + cx;
		gu._tmpV3.y = _CurPS.y + cy;
		gu._tmpV3.z = 0;
		GUI.matrix = Matrix4x4.TRS(gu._tmpV3, gu._qIdentity, gu._v3one * Mathf.Lerp(0.4f, 1.0f, gu.LerpSin(_FadeAlpha)));
		
		_saveCurX = _CurPS.x;
		_saveCurY = _CurPS.y;
		
		_CurPS.x = -cx;
		_CurPS.y = -cy;
	}
	
	public override void DrawButton()
	{
		if (_PosSize.width == 0)
			return;

		if (_score == -1)
		{
			// Items are centered on the window: with 3 items and _px 40, drawing starts at +40 and
			// steps to 0 and then -40; items without an image skip both drawing and the step.
			int icount = _item.Count;

			float dgd = 0.5f * (icount - 1);

			_CurPS.x += _px * dgd;
			_CurPS.y += _py * dgd;

			for (int i = icount-1; i >= 0; i--)
			{
				itemData item = _item[i];

				if (item._proto._img == null)
					continue;
					
				// Ui 보정을 위해 넣어둔다.(DrawRawTexture, DrawTextureR 에서 적용된 글로벌 매트릭스를 리셋시킴)
				base.DrawButton();

				gu.DrawGameItem(itemDrawType.Reward, statType.none, this, item, _itemX, _itemY, _CurUIScale * 0.625f, _CurColor, true, _UsingViewport);
				
				
				if (i > 0)
				{
					_CurPS.x -= _px;
					_CurPS.y -= _py;
				}
			}
		}
		else
		{
			
			// Ui 보정을 위해 넣어둔다.(DrawRawTexture, DrawTextureR 에서 적용된 글로벌 매트릭스를 리셋시킴)
			base.DrawButton();
		}
		
		// The flash is drawn only while its animation time is below 1 and its combined alpha is at
		// least 1/255.
		if (_effEnable && _effMtrl._advTime < 1)
		{
			gu._tmpC = _CurColor * _effMtrl._curColor;
			if (gu._tmpC.a >= 1f/255)
			{
				_material.SetVector(_effMtrl._colorName, gu._tmpC);
				gu.drawTexture(_material.mainTexture, _CurPS, _material);
			}
		}
	}

	public void GUIDraw()
	{
		// Only Repaint events draw; MouseDown passes this check but returns below.
		if (Event.current.type != EventType.Repaint && Event.current.type != EventType.MouseDown)
			return;

		bool sc = false;
		if (Event.current.type == EventType.Repaint)
			sc = true;
		
		if (!sc)
			return;
		
		Draw_WinBase(sc);
	}
}
