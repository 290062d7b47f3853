/// <summary>
/// Layer numbers: LAYER_GUI is the layer that uim's GUI camera renders.
/// </summary>
public static class Def
{
	public const int	LAYER_GUI	= (int)ObjLayer._GUI;
}
