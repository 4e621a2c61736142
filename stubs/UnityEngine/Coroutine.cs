// Stand-in for the Unity engine: Coroutine, an IEnumerator stepped by EngineLoop.RunFrame.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Condition }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal Wait m_Wait;
        internal float m_ResumeTime;
        internal object m_WaitOn;
        internal int m_SteppedFrame;
        internal Coroutine m_Waiter;

        internal Coroutine() { }

        internal bool Ready(bool endOfFrame)
        {
            if (m_Done) return false;
            switch (m_Wait)
            {
                case Wait.EndOfFrame: return endOfFrame;
                case Wait.NextFrame: return !endOfFrame && m_SteppedFrame != Time.frameCount;
                case Wait.Seconds: return !endOfFrame && m_SteppedFrame != Time.frameCount && Time.time >= m_ResumeTime;
                default: return !endOfFrame && !KeepWaiting(m_WaitOn);
            }
        }

        static bool KeepWaiting(object wait)
        {
            Coroutine c = wait as Coroutine;
            if (c != null) return !c.m_Done;
            CustomYieldInstruction custom = wait as CustomYieldInstruction;
            if (custom != null) return custom.keepWaiting;
            AsyncOperation op = wait as AsyncOperation;
            if (op != null) return !op.isDone;
            return false;
        }

        void Finish()
        {
            m_Done = true;
            Coroutine waiter = m_Waiter;
            m_Waiter = null;
            if (waiter != null && !waiter.m_Done && ReferenceEquals(waiter.m_WaitOn, this)) waiter.Step();
        }

        internal void Step()
        {
            m_SteppedFrame = Time.frameCount;
            object current;
            try
            {
                if (!m_Routine.MoveNext())
                {
                    Finish();
                    return;
                }
                current = m_Routine.Current;
            }
            catch (System.Exception e)
            {
                Debug.LogException(e, m_Owner);
                Finish();
                return;
            }
            m_WaitOn = null;
            if (current == null)
            {
                m_Wait = Wait.NextFrame;
            }
            else if (current is WaitForSeconds)
            {
                m_Wait = Wait.Seconds;
                m_ResumeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                m_Wait = Wait.EndOfFrame;
            }
            else if (current is CustomYieldInstruction || current is AsyncOperation)
            {
                m_Wait = Wait.Condition;
                m_WaitOn = current;
            }
            else if (current is Coroutine || current is IEnumerator)
            {
                Coroutine inner = current as Coroutine ?? EngineLoop.StartCoroutine(m_Owner, (IEnumerator)current, null, true);
                m_Wait = Wait.Condition;
                m_WaitOn = inner;
                if (inner != null && !inner.m_Done) inner.m_Waiter = this;
            }
            else
            {
                // Any other yielded value, including a WaitForFixedUpdate, resumes on the next
                // frame in this stub, while Unity resumes a WaitForFixedUpdate after the next
                // physics step.
                m_Wait = Wait.NextFrame;
            }
        }
    }
}
