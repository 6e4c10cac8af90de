// Stands in for TNet's List<T>: a growable array whose buffer and size callers read directly.
namespace TNet
{
    public class List<T> : System.Collections.Generic.IEnumerable<T>
    {
        public T[] buffer;
        public int size = 0;

        public int Count { get { return size; } }

        public T this[int i]
        {
            get { return buffer[i]; }
            set { buffer[i] = value; }
        }

        public void Add(T item)
        {
            if (buffer == null || size == buffer.Length)
                System.Array.Resize(ref buffer, size == 0 ? 8 : size * 2);
            buffer[size++] = item;
        }

        public int IndexOf(T item)
        {
            for (int i = 0; i < size; ++i)
                if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(buffer[i], item)) return i;
            return -1;
        }

        public bool Contains(T item) { return IndexOf(item) != -1; }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index == -1) return false;
            --size;
            System.Array.Copy(buffer, index + 1, buffer, index, size - index);
            buffer[size] = default(T);
            return true;
        }

        public void Clear()
        {
            // TNet's own List.Clear only sets size to 0; this stub also resets the used slots to
            // default, which callers reading buffer directly see.
            if (buffer != null) System.Array.Clear(buffer, 0, size);
            size = 0;
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < size; ++i) yield return buffer[i];
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
