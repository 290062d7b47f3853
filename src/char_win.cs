using UnityEngine;

/// <summary>
/// Character view of another player (or of oneself), opened over the lobby by
/// scene_lobby.CreateWin_CharView from a ranking row (rank_slot_item) or from the answer to the
/// waiting room's view button (netPlayer.RecvAbility_Broadcast). It covers the screen: the name,
/// class, level, rank and country, the eleven stats and the icons of the equipped avatar parts.
/// It opens and closes through a black fade (CloseWinFadeOut), as the other full-screen windows
/// of the lobby do, and hides the lobby while it is up.
/// </summary>
public class char_win : WinBaseGUI
{
	// the character, filled in by CreateWin_CharView
	[System.NonSerialized] public string	_name;
	[System.NonSerialized] public int		_class;
	[System.NonSerialized] public int		_level;
	[System.NonSerialized] public float		_physical;
	[System.NonSerialized] public float		_mental;
	[System.NonSerialized] public float		_attPoint;
	[System.NonSerialized] public float		_dex;
	[System.NonSerialized] public float		_moveSpeed;
	[System.NonSerialized] public float		_attSpeed;
	[System.NonSerialized] public float		_critical;
	[System.NonSerialized] public float		_attAccuracy;
	[System.NonSerialized] public float		_freeze;
	[System.NonSerialized] public float		_infection;
	[System.NonSerialized] public float		_luck;
	[System.NonSerialized] public string	_country;
	[System.NonSerialized] public int		_satellite;			// pet view code (10-12, 20-22), 0 = none
	[System.NonSerialized] public int		_curRank;			// 0 = unranked
	[System.NonSerialized] public long[]	_equipAvatarParts = new long[8];	// proto ids of the 8 avatar slots

	public int		_fontSize1	= 26;		// name
	public int		_fontSize2	= 20;		// the other lines
	public float	_nameX;					// name line, from the window's top left
	public float	_nameY;
	public float	_statX;					// first stat line
	public float	_statY;
	public float	_statAY		= 28;		// line spacing
	public float	_partX;					// first avatar part icon
	public float	_partY;
	public float	_partAX		= 70;		// icon spacing
	public float	_partS		= 0.6f;		// icon scale

	private Color	_saveColor;
	private texResolution[]	_texClass;

	static readonly statType[] _stats = {
		statType.physical, statType.mental, statType.attPoint, statType.dex, statType.moveSpeed, statType.attSpeed,
		statType.critical, statType.attAccuracy, statType.freeze, statType.infection, statType.luck };

	void Awake()
	{
		// The window always covers the whole screen.
		_PosSize.x = 0;
		_PosSize.y = 0;
		_PosSize.width = UIElement._screenW;
		_PosSize.height = UIElement._screenH;
		if (SetCurUIScale())
		{
			_fontSize1 = GetUIScale(_fontSize1);
			_fontSize2 = GetUIScale(_fontSize2);
			_nameX = GetUIScale(_nameX);
			_nameY = GetUIScale(_nameY);
			_statX = GetUIScale(_statX);
			_statY = GetUIScale(_statY);
			_statAY = GetUIScale(_statAY);
			_partX = GetUIScale(_partX);
			_partY = GetUIScale(_partY);
			_partAX = GetUIScale(_partAX);
		}

		_texClass = new texResolution[4];
		_texClass[0] = TextureResolutionManager.GetTexRes(texResType.iconClass1_1);
		_texClass[1] = TextureResolutionManager.GetTexRes(texResType.iconClass2_1);
		_texClass[2] = TextureResolutionManager.GetTexRes(texResType.iconClass3_1);
		_texClass[3] = TextureResolutionManager.GetTexRes(texResType.iconClass4_1);

		UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 2.5f);
	}

	void Start()
	{
		Init_WinBaseGUI(false, true);
		SetDrawFunc(DrawItem);

		uim._this.ControlBtnHideVolumeDown(true, true);
		if (scene_lobby._this != null) scene_lobby._this.SetShow(false);

		_saveColor = Camera.main.backgroundColor;
		Camera.main.backgroundColor = UIManagerGame._this._bgColorRank;
	}

	public override void CloseWinImm()
	{
		// Restores the camera colour that Start replaced.
		Camera.main.backgroundColor = _saveColor;

		base.CloseWinImm();
	}

	public override void CloseWin()
	{
		if (_IsStClose)
			return;
		_CloseWin();

		// The lobby comes back only when no other full-screen window is open over it.
		if (UIManagerGame._this._winGameInven == null && (scene_lobby._this == null || scene_lobby._this._winRank == null))
		{
			if (scene_lobby._this != null)
				scene_lobby._this.SetShow(true);
			uim._this.ControlBtnShowVolumeUp(true, true);
		}
	}

	private void FadeOutEnd()
	{
		UIManagerGame._this.CreateWin_FadeIn(gu._colorBlack, UILayer.keepLayer, 5.5f);
	}

	/// <summary>
	/// Fades to black, closes under the black and fades back in.
	/// </summary>
	public void CloseWinFadeOut()
	{
		UIManagerGame._this.CreateWin_FadeOut(gu._colorBlack, UILayer.keepLayer, this, FadeOutEnd, 6.0f);
	}

	void DrawItem(bool Draw)
	{
		if (!Draw)
			return;

		// class icon, name, then level, rank and country on the next line
		if (_class >= 1 && _class <= _texClass.Length && _texClass[_class - 1] != null)
			gu.DrawTextureC(this, _texClass[_class - 1], _nameX - _fontSize1 * 2, _nameY, _CurColor, true, _UsingViewport);
		gu.DrawTextShadow(_name, _CurPS, _nameX, _nameY, _fontSize1, TextAnchor.UpperLeft, _CurColor, false, false, false, FontStyle.Normal);

		string info = "Lv." + _level;
		if (_curRank > 0)
			info += "  #" + _curRank;
		if (_country != null && _country.Length > 0)
			info += "  " + _country;
		gu.DrawTextShadow(info, _CurPS, _nameX, _nameY + _fontSize1 * 1.5f, _fontSize2, TextAnchor.UpperLeft, _CurColor, false, false, false, FontStyle.Normal);

		// stats, one a line
		for (int i = 0; i < _stats.Length; i++)
		{
			statType stat = _stats[i];
			string s = gu.ItemNumToStr(stat, UIManagerGame._this._s_stat[(int)stat], GetStat(stat));
			gu.DrawTextShadow(s, _CurPS, _statX, _statY + _statAY * i, _fontSize2, TextAnchor.UpperLeft, _CurColor, false, false, false, FontStyle.Normal);
		}

		// equipped avatar parts
		for (int i = 0; i < _equipAvatarParts.Length; i++)
		{
			if (_equipAvatarParts[i] == 0)
				continue;
			protoItem proto = gProto._this.GetProtoItem((int)_equipAvatarParts[i]);
			if (proto == null || proto._img == null)
				continue;
			gu.DrawTextureC(this, proto._img, _partX + _partAX * i, _partY, _partS, _CurColor, true, _UsingViewport);
		}
	}

	float GetStat(statType stat)
	{
		switch (stat)
		{
		case statType.physical:		return _physical;
		case statType.mental:		return _mental;
		case statType.attPoint:		return _attPoint;
		case statType.dex:			return _dex;
		case statType.moveSpeed:	return _moveSpeed;
		case statType.attSpeed:		return _attSpeed;
		case statType.critical:		return _critical;
		case statType.attAccuracy:	return _attAccuracy;
		case statType.freeze:		return _freeze;
		case statType.infection:	return _infection;
		case statType.luck:			return _luck;
		}
		return 0;
	}
}
