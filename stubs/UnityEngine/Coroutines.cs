// Stand-in for the Unity engine (UnityEngine): coroutines and yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation) and Invoke timers, run by EngineHost's frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// WaitForSecondsRealtime, WaitUntil, WaitWhile and CustomYieldInstruction from the engine have
    /// no counterpart in this stub. Any yielded object that Ready does not recognise resumes in the
    /// first Normal phase of a later frame.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>
    /// This stub's AsyncOperation lacks the engine's allowSceneActivation, priority and completed
    /// event. isDone is only set by the host when the queued load runs.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// In this stub, progress is only ever 0 or 1. The engine reports intermediate values while
        /// a load is under way.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done, failed;
    }

    public static partial class EngineHost
    {
        enum Phase { Fixed, Normal, EndOfFrame }

        static readonly List<Coroutine> coroutines = new List<Coroutine>();

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float at, rate;
            public bool cancelled;
        }

        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        // 엔진처럼 첫 단계는 StartCoroutine 안에서 바로 실행된다.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || owner.gameObject == null || !owner.gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && !c.done && match(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.stack.Clear();
            coroutines.Remove(c);
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    // 이 코루틴을 기다리던 것들은 같은 프레임에 바로 이어진다.
                    Finish(c);
                    foreach (Coroutine waiting in coroutines.ToArray())
                        if (waiting.waitingFor == c && !waiting.done) { waiting.waitingFor = null; Step(waiting); }
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.failed = true; Finish(c); return; }
                if (c.done) return;
                if (c.owner.destroyed || !c.owner.gameObject.live) { Finish(c); return; }
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitingFor = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            object y = c.waitingFor;
            // The EndOfFrame phase here runs straight after LateUpdate, with no rendering in
            // between. In the engine, WaitForEndOfFrame resumes only after the frame has been
            // rendered.
            if (y is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (y is WaitForFixedUpdate) return phase == Phase.Fixed;
            if (phase != Phase.Normal || Time.frameCount <= c.yieldFrame) return false;
            if (y is WaitForSeconds) return Time.time >= c.resumeAt;
            if (y is Coroutine other) return other.done && !other.failed; // 예외로 끝난 코루틴을 기다리는 쪽은 다시 돌지 않는다.
            if (y is AsyncOperation op) return op.isDone;
            if (y is WWW www) return www.isDone;
            return true;
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || c.owner.gameObject == null || !c.owner.gameObject.live) { Finish(c); continue; }
                if (Ready(c, phase)) Step(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (e.owner == (object)owner && (method == null || e.method == method)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(e => !e.cancelled && e.owner == (object)owner && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || e.at > Time.time) continue;
                if (e.owner.destroyed) { e.cancelled = true; continue; }
                if (e.rate > 0f) e.at += e.rate; else e.cancelled = true;
                if (e.owner.gameObject.live && !Invoke(e.owner, e.method, null, false))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
            invokes.RemoveAll(e => e.cancelled);
        }
    }
}
