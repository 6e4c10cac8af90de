/// <summary>
/// Parts of a customizable character model, from body to paint.
/// </summary>
public enum E_ObjectType
{
	BODY = 0,
	EYES = 1,
	MANE = 2,
	TAIL = 3,
	MARK = 4,
	HORN = 5,
	WINGS = 6,
	PAINT = 7,
}
