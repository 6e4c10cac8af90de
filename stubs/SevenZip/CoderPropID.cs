// Stands in for the LZMA SDK's SevenZip.CoderPropID: the ids of coder properties (src/ names none of its values).
namespace SevenZip
{
    public enum CoderPropID
    {
    }
}
