/// <summary>
/// Which single axis is blocked, if any: none, X, Y or Z.
/// </summary>
public enum E_BlockedAxis
{
	NONE = 0,
	X = 1,
	Y = 2,
	Z = 3,
}
