// Stand-in for UnityEngine.TextAsset: a text file loaded by Resources (text and bytes).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }

        public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }
}
