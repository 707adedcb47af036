// Stand-in for Unity's coroutine scheduler: yield null, WaitForSeconds (scaled time),
// WaitForSecondsRealtime and other custom yields, WaitForEndOfFrame, nested IEnumerators and
// waiting on another Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        internal enum Phase { Update, EndOfFrame }

        class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Coroutine handle;
            public Phase phase;
            public float until = -1;
            public Coroutine waitOn;
            public IEnumerator waitCustom;
            public AsyncOperation waitOp;
            public int startFrame;
        }

        static readonly List<Routine> routines = new List<Routine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator e)
        {
            var handle = new Coroutine();
            if (e == null) { handle.done = true; return handle; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                handle.done = true;
                return handle;
            }
            var r = new Routine { owner = owner, handle = handle };
            r.stack.Push(e);
            routines.Add(r);
            Advance(r);
            return handle;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var r in routines.ToArray()) if (r.owner == (object)owner) Finish(r);
        }

        static void Finish(Routine r)
        {
            routines.Remove(r);
            r.handle.done = true;
        }

        internal static void Resume(Phase phase)
        {
            foreach (var r in routines.ToArray())
            {
                if (!routines.Contains(r) || r.phase != phase) continue;
                if (r.owner.destroyed) { Finish(r); continue; }
                if (phase == Phase.Update && r.startFrame == Time.frameCount && r.until < 0 && r.waitOn == null && r.waitCustom == null && r.waitOp == null) continue;
                if (r.until >= 0 && Time.time < r.until) continue;
                if (r.waitOn != null && !r.waitOn.done) continue;
                if (r.waitCustom != null && r.waitCustom.MoveNext()) continue;
                if (r.waitOp != null && !r.waitOp.isDone) continue;
                Advance(r);
            }
        }

        static void Advance(Routine r)
        {
            r.until = -1; r.waitOn = null; r.waitCustom = null; r.waitOp = null; r.phase = Phase.Update;
            r.startFrame = Time.frameCount;
            while (true)
            {
                var top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(r); return; }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) { Finish(r); return; }
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds w) { r.until = Time.time + w.seconds; return; }
                // Resumes right after LateUpdate in this frame with nothing rendered; Unity
                // resumes it after rendering.
                if (y is WaitForEndOfFrame) { r.phase = Phase.EndOfFrame; return; }
                if (y is Coroutine c) { if (c.done) continue; r.waitOn = c; return; }
                if (y is CustomYieldInstruction cy) { if (!cy.keepWaiting) continue; r.waitCustom = cy; return; }
                if (y is AsyncOperation op) { if (op.isDone) continue; r.waitOp = op; return; }
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                // Any other yielded value acts as yield null here and resumes in the next Update;
                // Unity would resume a WaitForFixedUpdate after the next physics step instead.
                return;
            }
        }
    }
}
