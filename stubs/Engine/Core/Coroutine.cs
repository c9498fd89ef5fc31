// Stand-in for the engine's coroutines and yield instructions, resumed by the player loop on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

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
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float resumeTime;
        int yieldFrame;
        internal bool done;

        internal IEnumerator Root { get; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
        }

        bool Ready(bool endOfFrame)
        {
            if (waitingFor is WaitForEndOfFrame) return endOfFrame;
            if (Time.frameCount <= yieldFrame) return false;
            switch (waitingFor)
            {
                case WaitForSeconds _: return !endOfFrame && Time.time >= resumeTime - 1e-5f;
                case Coroutine c: return c.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                // WaitForFixedUpdate also ends up here, so it resumes on the next frame's update
                // like a null yield, whereas Unity resumes it after the next physics step.
                default: return !endOfFrame;
            }
        }

        internal void Resume(bool endOfFrame)
        {
            if (!done && Ready(endOfFrame)) Step();
        }

        /// <summary>Runs the routine to its next yield; a yielded IEnumerator runs nested at once.</summary>
        internal void Step()
        {
            waitingFor = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    stack.Clear();
                }
                if (!more)
                {
                    if (stack.Count > 0) stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
