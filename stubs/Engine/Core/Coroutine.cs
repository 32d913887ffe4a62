// Engine stand-in: coroutines and what they wait on (a frame, WaitForSeconds, WaitForEndOfFrame,
// a nested IEnumerator or Coroutine, a WWW or another CustomYieldInstruction).
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This AsyncOperation has only isDone, unlike Unity's, which also exposes progress,
        /// priority, allowSceneActivation and a completed event.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        object m_Waiting;
        float m_WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Routine = routine; }

        internal void Stop() { m_Done = true; }

        internal bool ReadyToResume(bool endOfFrame)
        {
            object w = m_Waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= m_WaitUntil;
            if (w is Coroutine) return ((Coroutine)w).m_Done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is IEnumerator) return !((IEnumerator)w).MoveNext();
            return true;
        }

        internal void MoveNext()
        {
            m_Waiting = null;
            bool more;
            try { more = m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || m_Done) { m_Done = true; return; }
            object y = m_Routine.Current;
            if (y is WaitForSeconds) m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
            if (y is IEnumerator && !(y is CustomYieldInstruction))
            {
                Coroutine nested = m_Owner.StartCoroutine((IEnumerator)y);
                y = nested;
                if (nested == null) { m_Done = true; return; }
            }
            else if (y is CustomYieldInstruction && !((CustomYieldInstruction)y).keepWaiting) y = null;
            m_Waiting = y;
        }
    }
}
