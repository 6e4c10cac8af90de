/// <summary>
/// Kinds of character: a default kind, car or dinosaur.
/// </summary>
public enum CharType
{
	Default = 0,
	Car = 1,
	Dinosaur = 2,
}
