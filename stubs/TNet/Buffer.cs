// Stands in for TNet's Buffer: a reusable byte buffer written and read through BinaryWriter/BinaryReader.
using System.IO;

namespace TNet
{
    public class Buffer
    {
        static System.Collections.Generic.Stack<Buffer> mPool = new System.Collections.Generic.Stack<Buffer>();

        MemoryStream mStream = new MemoryStream();
        BinaryWriter mWriter;
        BinaryReader mReader;

        Buffer()
        {
            mWriter = new BinaryWriter(mStream);
            mReader = new BinaryReader(mStream);
        }

        public static Buffer Create()
        {
            lock (mPool) return mPool.Count != 0 ? mPool.Pop() : new Buffer();
        }

        public int size { get { mWriter.Flush(); return (int)mStream.Length; } }

        public BinaryWriter BeginWriting(bool append)
        {
            if (!append) mStream.SetLength(0);
            mStream.Position = mStream.Length;
            return mWriter;
        }

        public BinaryReader BeginReading()
        {
            mWriter.Flush();
            mStream.Position = 0;
            return mReader;
        }

        public void Recycle()
        {
            mStream.SetLength(0);
            lock (mPool) mPool.Push(this);
        }
    }
}
