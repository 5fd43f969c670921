/// <summary>
/// Calls a referee can make: in, out, fault, let, or none.
/// </summary>
public enum RefereeAction
{
	None,
	In,
	Out,
	Fault,
	Let,
}
