/// <summary>
/// Court regions: each side's back and left/right service areas, plus net, out and none.
/// </summary>
public enum CourtArea
{
	None,
	OpponentBack,
	OpponentServiceRight,
	OpponentServiceLeft,
	PlayerBack,
	PlayerServiceRight,
	PlayerServiceLeft,
	Net,
	Out
}
