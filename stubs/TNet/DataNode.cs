// Stands in for TNet's DataNode (a tree of named values): only named by IDataNodeSerializable here.
namespace TNet
{
    public class DataNode
    {
    }
}
