// Stands in for TNet's RFC attribute: marks a method a TNObject can call remotely by its ID.
namespace TNet
{
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = false)]
    public sealed class RFCAttribute : System.Attribute
    {
        public int id;

        public RFCAttribute(int rid) { id = rid; }
    }
}
