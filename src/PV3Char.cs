/// <summary>
/// Values of charBase._managedID (an int). The top bit marks a character fixed to the actor in
/// the low bits (netCharInfo.SetManageID); with actor 0, which no client is, it is managed by no
/// one, so SceneGame's camera may follow it.
/// </summary>
public static class PV3Char
{
	public const int	NonManagedID	= int.MinValue;
}
