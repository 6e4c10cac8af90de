// Stand-in for UnityEngine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// AsyncOperation. The Engine resumes them each frame (a yielded WWW too: IWait, or a public bool isDone).
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Method;
        internal bool m_Done;
        internal object m_Wait;
        internal double m_WaitUntil;
        internal int m_Frame;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Anything the coroutine runner should wait on while keepWaiting is true (WWW, AsyncOperation...).
    internal interface IWait
    {
        bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction, IWait
    {
        internal bool m_Done;
        public bool isDone => m_Done;
        bool IWait.keepWaiting => !m_Done;
    }
}
