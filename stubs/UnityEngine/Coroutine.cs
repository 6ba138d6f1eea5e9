// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each coroutine steps once when it starts, then sits in a static running list. RunPhase
    /// resumes it when the host calls the frame, end-of-frame or fixed phase and its yielded wait
    /// is over. A coroutine waiting on another is resumed directly when that one runs to its end,
    /// not by a phase.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Routine, Done }

        static readonly List<Coroutine> running = new List<Coroutine>();

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator Routine;
        internal readonly string methodName;
        internal bool finished;
        Wait wait;
        int resumeFrame;
        float resumeTime;
        Coroutine child;
        object doneObject;
        PropertyInfo doneProperty;
        readonly List<Coroutine> waiters = new List<Coroutine>();

        Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            Routine = routine;
            this.methodName = methodName;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            owner.coroutines.Add(c);
            running.Add(c);
            c.Step();
            return c;
        }

        internal void Stop()
        {
            if (finished) return;
            finished = true;
            running.Remove(this);
            owner.coroutines.Remove(this);
        }

        void Step()
        {
            if (finished) return;
            bool more;
            try { more = Routine.MoveNext(); }
            catch (Exception e) { Lifecycle.Report(e); more = false; }
            if (finished) return;
            if (!more)
            {
                Stop();
                foreach (var w in waiters.ToArray()) if (!w.finished && w.child == this) w.Step();
                waiters.Clear();
                return;
            }
            object y = Routine.Current;
            resumeFrame = Time.frameCount + 1;
            child = null;
            doneObject = null;
            if (y is WaitForSeconds) { wait = Wait.Seconds; resumeTime = Time.time + ((WaitForSeconds)y).seconds; }
            else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
            else if (y is WaitForFixedUpdate) wait = Wait.FixedUpdate;
            else if (y is Coroutine) WaitFor((Coroutine)y);
            else if (y is IEnumerator) WaitFor(Start(owner, (IEnumerator)y, null));
            else if (y != null && (doneProperty = y.GetType().GetProperty("isDone")) != null) { wait = Wait.Done; doneObject = y; }
            else wait = Wait.Frame;
        }

        void WaitFor(Coroutine c)
        {
            if (c == null || c.finished) { wait = Wait.Frame; return; }
            wait = Wait.Routine;
            child = c;
            c.waiters.Add(this);
        }

        /// <summary>
        /// A Routine wait never becomes ready here; it resumes only from the child's Step when the
        /// child runs out of steps.
        /// </summary>
        bool Ready(Wait phase)
        {
            if (finished || owner.destroyed) return false;
            switch (wait)
            {
                case Wait.Frame: return phase == Wait.Frame && Time.frameCount >= resumeFrame;
                case Wait.Seconds: return phase == Wait.Frame && Time.frameCount >= resumeFrame && Time.time >= resumeTime;
                case Wait.Done: return phase == Wait.Frame && Finished(doneObject, doneProperty);
                case Wait.Routine: return false;
                default: return wait == phase;
            }
        }

        // A request yielded to a coroutine (WWW) gets up to Host.NetworkWait seconds of real time to finish,
        // so that it always ends within the frame after it started and runs repeat.
        static bool Finished(object request, PropertyInfo isDone)
        {
            var until = DateTime.UtcNow.AddSeconds(Host.NetworkWait);
            while (!(bool)isDone.GetValue(request, null))
            {
                if (DateTime.UtcNow > until) return false;
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        // Resumes every coroutine whose wait is over in this phase of the frame (Frame: after Update).
        internal static void RunPhase(Wait phase)
        {
            foreach (var c in running.ToArray())
                if (c.Ready(phase)) c.Step();
        }
        internal static void RunFramePhase() { RunPhase(Wait.Frame); }
        internal static void RunEndOfFrame() { RunPhase(Wait.EndOfFrame); }
        internal static void RunFixed() { RunPhase(Wait.FixedUpdate); }
        internal static void Clear() { running.Clear(); }
    }
}
