/// <summary>
/// Playback states an audio item can be in, from none to delayed.
/// </summary>
public enum AudioState
{
	none = 0,
	playing = 1,
	stop = 2,
	pause = 3,
	dalayed = 4,
}
