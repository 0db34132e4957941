// Stand-in for Unity's coroutine machinery (Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, CustomYieldInstruction, WaitUntil, WaitWhile,
// AsyncOperation) and for MonoBehaviour.Invoke. A coroutine runs to its first yield when started;
// the Engine's frame loop resumes it when its yield is due. A nested IEnumerator (and a
// CustomYieldInstruction, which is one) runs inside its parent; a yielded Coroutine resumes the parent
// when it ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal int readyFrame;
        internal double resumeAt = -1;
        internal bool endOfFrame;
        internal int eofFrame;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Unlike Unity, which calls a handler added after the operation is done right away, this
        /// plain event reaches only the handlers already added when Complete runs.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    /// <summary>The Engine's coroutine and Invoke scheduler.</summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
            public float repeat;
            public int frame;
            public bool cancelled;
        }

        internal static void Clear()
        {
            all.Clear();
            invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb || !mb.gameObject.activeInHierarchy || !Engine.LifecycleAllowed(mb.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (((object)mb.m_go != null) ? mb.m_go.name : "") + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            co.stack.Push(routine);
            all.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (SetWait(co, y)) continue;
                return;
            }
        }

        /// <summary>Records what the coroutine waits for; true when it may go on at once.</summary>
        static bool SetWait(Coroutine co, object y)
        {
            co.wait = y;
            co.readyFrame = Engine.s_frameCount + 1;
            co.resumeAt = -1;
            co.endOfFrame = false;
            switch (y)
            {
                case WaitForSeconds w:
                    co.resumeAt = Engine.s_time + w.m_Seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.endOfFrame = true;
                    co.eofFrame = Engine.s_inFrame && Engine.s_phase < Engine.Phase.EndOfFrame ? Engine.s_frameCount : Engine.s_frameCount + 1;
                    break;
                case Coroutine c:
                    if (c.done) { co.wait = null; return true; }
                    c.waiters.Add(co);
                    break;
            }
            return false;
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine w in co.waiters.ToArray())
                if (!w.done && w.wait == co)
                {
                    w.wait = null;
                    Step(w);
                }
            co.waiters.Clear();
        }

        static bool Ready(Coroutine co)
        {
            if (Engine.s_frameCount < co.readyFrame) return false;
            switch (co.wait)
            {
                case Coroutine c: return c.done;
                case WWW w: return w.isDone;
                case AsyncOperation a: return a.isDone;
            }
            return co.resumeAt < 0 || Engine.s_time + 1e-6 >= co.resumeAt;
        }

        /// <summary>Coroutines whose yield is due, then due Invokes.</summary>
        internal static void RunDue()
        {
            foreach (Coroutine co in all.ToArray())
                if (!co.done && !co.endOfFrame && Ready(co)) Step(co);
            all.RemoveAll(c => c.done);
            RunInvokes();
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in all.ToArray())
                if (!co.done && co.endOfFrame && co.eofFrame <= Engine.s_frameCount)
                {
                    co.endOfFrame = false;
                    Step(co);
                }
            all.RemoveAll(c => c.done);
        }

        internal static void Stop(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in all)
                if (co.owner == (object)mb && !co.done && which(co)) co.done = true;
        }

        internal static void StopAll(MonoBehaviour mb) => Stop(mb, c => true);

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            if (!mb) return;
            if (repeat == 0f)
            {
                Debug.LogError("InvokeRepeating: repeatRate must be > 0");
                return;
            }
            invokes.Add(new InvokeEntry { owner = mb, name = name, due = Engine.s_time + time, repeat = repeat, frame = Engine.s_frameCount });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_destroyed) { e.cancelled = true; continue; }
                if (Engine.s_frameCount <= e.frame || Engine.s_time + 1e-6 < e.due) continue;
                if (e.repeat < 0) e.cancelled = true;
                else e.due += e.repeat;
                MethodInfo m = Engine.FindMethod(e.owner.GetType(), e.name, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                    continue;
                }
                Engine.Call(e.owner, m, null);
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (InvokeEntry e in invokes)
                if (e.owner == (object)mb && (name == null || e.name == name)) e.cancelled = true;
        }
    }
}
