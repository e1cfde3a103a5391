// Stand-in for Unity's coroutine types (UnityEngine): Coroutine, YieldInstruction, WaitForSeconds, AsyncOperation, ResourceRequest.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>
    /// Waits for the given seconds of scaled game time.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// An operation that finishes in a later frame; a coroutine may yield it.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        public float progress => isDone ? 1f : 0f;

        internal void Complete() => isDone = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// A running routine of a MonoBehaviour and what it waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        object wait;
        int frame;
        double until;
        Coroutine waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool WaitsOnOperation => wait is AsyncOperation;

        /// <summary>
        /// Whether what it yielded is over; never in the frame it was yielded.
        /// </summary>
        internal bool Ready()
        {
            if (Time.frameCount <= frame)
            {
                return false;
            }
            switch (wait)
            {
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case WaitForSeconds _: return Time.now >= until;
                default: return true;
            }
        }

        /// <summary>
        /// Runs the routine to its next yield.
        /// </summary>
        internal void Advance()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
                more = false;
            }
            if (done)
            {
                return;
            }
            if (!more)
            {
                Stop();
                if (waiter != null && !waiter.done && waiter.wait == this)
                {
                    waiter.Advance();
                }
                return;
            }
            wait = routine.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds s)
            {
                until = Time.now + s.seconds;
            }
            else if (wait is IEnumerator nested)
            {
                wait = owner.StartCoroutine(nested);
            }
            if (wait is Coroutine child && !child.done)
            {
                child.waiter = this;
            }
        }

        internal void Stop()
        {
            done = true;
            owner.running?.Remove(this);
        }
    }
}
