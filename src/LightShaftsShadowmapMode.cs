/// <summary>
/// Chooses between a dynamic and a static shadowmap mode for light shafts.
/// </summary>
public enum LightShaftsShadowmapMode
{
	Dynamic = 0,
	Static = 1,
}
