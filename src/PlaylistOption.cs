/// <summary>
/// Playlist orders: once or continuous, in sequence or random, or single track.
/// </summary>
public enum PlaylistOption
{
	onceContinuous = 0,
	continuous = 1,
	onceRandom = 2,
	continuousRandom = 3,
	singleTrack = 4,
}
