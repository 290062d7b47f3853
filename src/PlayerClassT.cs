/// <summary>
/// Character classes as netPlayer.GetClass() returns them (1 to 3, 1 when unknown).
/// </summary>
public enum PlayerClassT
{
	Player1	= 1,
	Player2	= 2,
};
