/// <summary>
/// Audio channels a sound can belong to: music, voice, effects or none.
/// </summary>
public enum Channel
{
	Music = 0,
	Voice = 1,
	Fx = 2,
	None = 3,
}
