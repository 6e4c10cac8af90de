/// <summary>
/// The three modes, SnapShare, LANMode and Customize, the app can run in.
/// </summary>
public enum GameMode
{
	SnapShare = 0,
	LANMode = 1,
	Customize = 2,
}
