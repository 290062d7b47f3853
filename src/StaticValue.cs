/// <summary>
/// Layers of the character bodies that the stage triggers (trigger, triggerDoorOC, triggerNext,
/// trapStru) react to: players (_char) and monsters, bosses and structures (_obj), and each of
/// them on the layer its body takes while it ignores character collisions (_ign_char, _ign_obj).
/// </summary>
public static class StaticValue
{
	public const int	_collLayerChar			= (int)ObjLayer._char;
	public const int	_collLayerCharHit		= (int)ObjLayer._ign_char;
	public const int	_collLayerCharExplosive	= (int)ObjLayer._ign_obj;
	public const int	_collLayerNpc			= (int)ObjLayer._obj;
}
