using UnityEngine;

/// <summary>
/// A glow drawn behind an item or mission icon (a new item, a skill, an upgrade, a grade, a
/// completed mission, the matching search): two copies of _tex1 (or _tex2 for the second kind of
/// icon) turn behind the icon, each on its own clock that advances by _speed per second; _alpha
/// and _scale give the copy's alpha and scale at that time. The drawing is done by the window or
/// by gu.DrawItem through the icon effect material.
/// </summary>
[System.Serializable]
public class effectIconBG
{
	public Texture			_tex1;
	public bundleEleName	_tex1Name;
	public Texture			_tex2;
	public bundleEleName	_tex2Name;

	public AnimationCurve	_alpha;
	public AnimationCurve	_scale;
	public float			_speed = 1f;

	/// <summary>
	/// Loads the textures named in the bundle, as the window that holds the effect loads its own
	/// images: from the bundle every time when isBundleLoad is set, otherwise only those not set.
	/// </summary>
	public void LoadImage( bool isBundleLoad, string defBundle )
	{
		if( isBundleLoad || _tex1 == null )
		{
			if( _tex1Name != null && _tex1Name.IsValid() )
				_tex1 = (Texture)wwwManager.Load( _tex1Name.GetBundle( defBundle ), _tex1Name._name, wwwLoadType.Texture );
		}
		if( isBundleLoad || _tex2 == null )
		{
			if( _tex2Name != null && _tex2Name.IsValid() )
				_tex2 = (Texture)wwwManager.Load( _tex2Name.GetBundle( defBundle ), _tex2Name._name, wwwLoadType.Texture );
		}
	}
}
