/// <summary>
/// Options for where an audio emitter is placed or what it follows.
/// </summary>
public enum AudioEmitterOption
{
	HitPosition = 0,
	FollowThis = 1,
	FollowCollider = 2,
	None = 3,
}
