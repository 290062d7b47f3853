/*
 * Builds and maintains an overhead info display for one character: HP and damaged-HP sprites, a
 * name sprite, two level sprites, and the name text rendered to a texture. Init must run before
 * Update, because Update reads the text element that Init creates. Update renders the name when no
 * texture exists and renders it again after a device reset. It also computes placement offsets
 * once the texture is ready. Destroy releases the texture and the sprite objects.
 */
using UnityEngine;

public class oPlayerInfo
{
	public charBase _obj;								// player
	public SpriteGameObject _statHP;					// HP
	public SpriteGameObject _statHPD;					// HP upon damage
	public SpriteGameObject _statName;					// Name
	public SpriteGameObject[] _statLV = null;			// Level
	public float _curPos = 1f;
	// size/offset attributes
	public float _nameX1;
	public float _nameX2;
	public float _nameY1;
	public float _nameY2;
	public float _levelX1;
	public float _levelX2;
	public float _levelY1;
	public float _levelY2;
	// camera
	public bool _camDisabled;
	// private
	bool _set = false;
	/// <summary>
	/// Cleared on a device reset so the next Update renders the name text again.
	/// </summary>
	bool _wasCreated = false;
	// texts
	public TextEffectEleRT _nameRT;

	// Function
	public oPlayerInfo()
	{
	}

	public void Init(charBase obj, TextEffectEle te)
	{
		_obj = obj;

		// HP
		GameObject go = new GameObject("IH");
		_statHP = go.AddComponent<SpriteGameObject>();
		_statHP.Init(SceneBase._base._dummyObj.transform);

		// HP Damaged
		go = new GameObject("IHD");
		_statHPD = go.AddComponent<SpriteGameObject>();
		_statHPD.Init(SceneBase._base._dummyObj.transform);

		// Name
		go = new GameObject("IN");
		_statName = go.AddComponent<SpriteGameObject>();
		_statName.Init(SceneBase._base._dummyObj.transform);

		// Level
		_statLV =  new SpriteGameObject[2];
		for(var i=0; i<_statLV.Length; i++)
		{
			go = new GameObject("IL");
			_statLV[i] = go.AddComponent<SpriteGameObject>();
			_statLV[i].Init(SceneBase._base._dummyObj.transform);
		}

		// Name (text)
		_nameRT = new TextEffectEleRT();
		// Copies only style settings from the template; the text itself is set in Update from the
		// character's name.
		_nameRT._fontType = te._fontType;
		_nameRT._fontStyle = te._fontStyle;
		_nameRT._fontShadow = te._fontShadow;
		_nameRT._textAlign = te._textAlign;
		_nameRT._fontSize = te._fontSize;
		_nameRT._fgColor = te._fgColor;
		_nameRT._bgColor = te._bgColor;
		_nameRT._texFG = te._texFG;
		_nameRT._calcSize = te._calcSize;
	}

	public void DestroyRT()
	{
		if (_nameRT != null)
		{
			_nameRT.Destroy();
		}
	}

	public void Destroy()
	{
		DestroyRT();

		if (_statHP != null)
		{
			GameObject.DestroyImmediate(_statHP.gameObject);
		}
		if (_statHPD != null)
		{
			GameObject.DestroyImmediate(_statHPD.gameObject);
		}
		if (_statName != null)
		{
			GameObject.DestroyImmediate(_statName.gameObject);
		}
		if (_statLV != null)
		{
			for (var i=0; i<_statLV.Length; i++)
			{
				if (_statLV[i] != null)
				{
					GameObject.DestroyImmediate(_statLV[i].gameObject);
				}
			}
		}
	}

	public void Update()
	{
		// calculate size
		if (!_set && !uim._resetDependentDevice && _nameRT._rt != null)
		{
			// Computed only once, after the render texture exists and while no device reset is
			// pending.
			_set = true;
			_nameX1 = (float)_nameRT._rt.width * 0.5f;
			// Levels above 9 double the inset: level 12 gives GetUIScale(10), level 5 gives
			// GetUIScale(5).
			_nameX2 = _nameX1 - gu.GetUIScale(5 * ((_obj._stat1._level > 9) ? 2 : 1));
			_nameY1 = 1f;
			_nameY2 = UIManagerGame._this._oCharNameY2;
			_levelX1 = 0f;
			// Subtracts half the gap between texture width and measured text width, so the level
			// lines up with the text rather than the texture edge, then adds the configured
			// offset.
			_levelX2 = _nameX2 - (_nameX1 - (float)_nameRT._size.x * 0.5f) + UIManagerGame._this._oCharLevelX2;
			_levelY1 = UIManagerGame._this._oCharLevelY1;
			_levelY2 = _nameY2 + UIManagerGame._this._oCharLevelY2;
		}

		// the device changed, so we need to recreate the RenderTexture
		if (uim._resetDependentDevice)
		{
			_wasCreated = false;
			DestroyRT();
		}

		// Create RenderTexture from text
		if (!_wasCreated)
		{
			// Set before Make so the name is rendered only once until the next device reset.
			_wasCreated = true;
			_nameRT._text = _obj.name;
			makeTextEffect.Make(SceneGame._game.gameObject, _nameRT, new object[0]);
		}
	}
}
