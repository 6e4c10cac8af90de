/// <summary>
/// The two sides a character can be on: good or evil.
/// </summary>
public enum CharacterParty
{
	Good = 0,
	Evil = 1,
}
