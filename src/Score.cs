/// <summary>
/// Tennis point stages in order, zero through forty, advantage, then win.
/// </summary>
public enum Score
{
	Zero,
	Fifteen,
	Thirty,
	Forty,
	AD,
	Win,
}
