/// <summary>
/// Kinds of reward batch, passed to netPeer.ResetReward (an int, kept in _resultRewardType).
/// When the batch's last reward arrives, 0 opens the game result, 1 the gift result and 2
/// finishes the disassembly window (netPeer.Responses.cs, netPlayer.cs). An in-app purchase gathers its rewards as a batch that opens none of
/// these windows, so it takes the next value. -1 (the default) is no batch.
/// </summary>
public static class ResetType
{
	public const int	Game		= 0;
	public const int	DailyGift	= 1;
	public const int	Disasm		= 2;
	public const int	InApp		= 3;
}
