// Stand-in for Unity's coroutine scheduler and yield instructions (YieldInstruction, Coroutine,
// WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate,
// CustomYieldInstruction, WaitUntil, WaitWhile). A yielded IEnumerator runs nested; a yielded
// Coroutine, AsyncOperation, WWW or CustomYieldInstruction is waited for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, FixedUpdate, Custom, Async, Coroutine }
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator root;
        internal string methodName;
        internal bool done;
        internal Wait wait;
        internal object waitOn;
        internal int waitFrame;
        internal double waitUntil;
        internal int waitFixedStep;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double end = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (end < 0) end = Time.realtimeSinceStartupAsDouble + waitTime;
                if (Time.realtimeSinceStartupAsDouble < end - 1e-9) return true;
                end = -1;
                return false;
            }
        }
        public override void Reset() { end = -1; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static int fixedSteps;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        static bool OwnerGone(Coroutine co)
        {
            var o = co.owner;
            return o.destroyed || (o.gameObject != null && !o.gameObject.activeInHierarchy);
        }

        /// <summary>Advances the coroutine until it yields something to wait for, or ends.</summary>
        static void Step(Coroutine co)
        {
            co.wait = Coroutine.Wait.None;
            co.waitOn = null;
            while (!co.done)
            {
                if (OwnerGone(co)) { Kill(co); return; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, co.owner);
                    Finish(co);
                    return;
                }
                if (co.done) return; // stopped from inside
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                co.waitFrame = Time.frameCount;
                switch (y)
                {
                    case null:
                        co.wait = Coroutine.Wait.NextFrame; return;
                    case WaitForSeconds w:
                        co.wait = Coroutine.Wait.Seconds; co.waitUntil = Time.timeAsDouble + w.seconds; return;
                    case WaitForEndOfFrame _:
                        co.wait = Coroutine.Wait.EndOfFrame;
                        co.waitFrame = PlayerLoop.InFrame && !PlayerLoop.inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                        return;
                    case WaitForFixedUpdate _:
                        co.wait = Coroutine.Wait.FixedUpdate; co.waitFixedStep = fixedSteps; return;
                    case Coroutine other:
                        if (other.done) { co.wait = Coroutine.Wait.NextFrame; return; }
                        co.wait = Coroutine.Wait.Coroutine; co.waitOn = other; other.waiters.Add(co); return;
                    case AsyncOperation op:
                        co.wait = Coroutine.Wait.Async; co.waitOn = op; return;
                    case CustomYieldInstruction custom:
                        if (!custom.keepWaiting) continue;
                        co.wait = Coroutine.Wait.Custom; co.waitOn = custom; return;
                    case IEnumerator nested:
                        co.stack.Push(nested); continue;
                    default:
                        co.wait = Coroutine.Wait.NextFrame; return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            if (co.done) return;
            Kill(co);
            foreach (var w in co.waiters.ToArray())
                if (!w.done && w.wait == Coroutine.Wait.Coroutine && w.waitOn == co) Step(w);
            co.waiters.Clear();
        }

        /// <summary>Stops without resuming those that wait for it (Unity leaves them waiting).</summary>
        static void Kill(Coroutine co)
        {
            co.done = true;
            co.wait = Coroutine.Wait.None;
            running.Remove(co);
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                if (OwnerGone(co)) { Kill(co); continue; }
                bool ready;
                try { ready = due(co); }
                catch (Exception e) { Debug.LogException(e, co.owner); Kill(co); continue; }
                if (ready) Step(co);
            }
        }

        internal static void AfterUpdate()
        {
            int frame = Time.frameCount;
            Resume(co =>
            {
                if (co.waitFrame >= frame) return false;
                switch (co.wait)
                {
                    case Coroutine.Wait.NextFrame: return true;
                    case Coroutine.Wait.Seconds: return Time.timeAsDouble >= co.waitUntil - 1e-9;
                    case Coroutine.Wait.Async: return ((AsyncOperation)co.waitOn).isDone;
                    case Coroutine.Wait.Custom: return !((CustomYieldInstruction)co.waitOn).keepWaiting;
                    default: return false;
                }
            });
        }

        internal static void AfterFixedUpdate()
        {
            fixedSteps++;
            Resume(co => co.wait == Coroutine.Wait.FixedUpdate && co.waitFixedStep < fixedSteps);
        }

        internal static void EndOfFrame()
        {
            int frame = Time.frameCount;
            Resume(co => co.wait == Coroutine.Wait.EndOfFrame && co.waitFrame <= frame);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == (object)owner) Kill(routine);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner && co.root == routine) Kill(co);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner && co.methodName == methodName) Kill(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner) Kill(co);
        }

        internal static void Clear() { running.Clear(); fixedSteps = 0; }
    }
}
