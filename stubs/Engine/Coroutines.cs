// Stand-in for UnityEngine (core): coroutines and what they can wait for (YieldInstruction,
// CustomYieldInstruction, WaitForSeconds, AsyncOperation, Coroutine), and Time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines started on behaviours, resuming each one after the frame's Update once what
    /// it yielded (null, WaitForSeconds, a custom instruction, an AsyncOperation or another
    /// Coroutine) allows, and keeps the clock, delta time and frame count that EngineLoop advances.
    /// </summary>
    public class YieldInstruction
    {
    }

    /// <summary>A yield that holds the coroutine while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction
    {
        /// <summary>
        /// Unlike Unity's CustomYieldInstruction, which implements IEnumerator, this stub class
        /// does not, so it can only be yielded.
        /// </summary>
        public abstract bool keepWaiting { get; }
    }

    /// <summary>Waits by Time.time; the same instance can be yielded again.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
        internal float resumeTime;
        internal int lastStepFrame;
        internal bool done;

        internal Coroutine()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> completedHandlers;
        private bool done;
        private float progressValue;

        internal AsyncOperation()
        {
        }

        public bool isDone => done;

        public float progress => progressValue;

        /// <summary>Raised when the operation ends; a handler added afterwards is called at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (done)
                    Lifecycle.Guard(() => value(this));
                else
                    completedHandlers += value;
            }
            remove => completedHandlers -= value;
        }

        internal void Complete()
        {
            done = true;
            progressValue = 1f;
            Action<AsyncOperation> handlers = completedHandlers;
            completedHandlers = null;
            if (handlers != null)
            {
                foreach (Action<AsyncOperation> h in handlers.GetInvocationList())
                    Lifecycle.Guard(() => h(this));
            }
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>Runs the routine to its first yield at once, then it is stepped each frame.</summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!owner.gameObject.live || !owner.gameObject.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            Advance(co);
            if (!co.done)
                running.Add(co);
            return co;
        }

        internal static void Step()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || co.lastStepFrame >= Time.frameIndex || !Ready(co))
                    continue;
                Advance(co);
            }
            running.RemoveAll(c => c.done);
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.waitingFor)
            {
                case null:
                    return true;
                case WaitForSeconds _:
                    // There is no time scale here, so this matches Unity only at a Time.timeScale
                    // of 1.
                    return Time.time >= co.resumeTime;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine other:
                    return other.done;
                default:
                    return true;
            }
        }

        private static void Advance(Coroutine co)
        {
            co.lastStepFrame = Time.frameIndex;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Lifecycle.LogException(e);
                return;
            }
            co.waitingFor = co.routine.Current;
            if (co.waitingFor is WaitForSeconds wait)
                co.resumeTime = Time.time + wait.seconds;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner))
                    co.done = true;
            }
        }

        internal static void StopAll(GameObject go)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner.owner, go))
                    co.done = true;
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }
    }

    public static class Time
    {
        private static float delta;
        private static float now;

        internal static int frameIndex;

        public static float deltaTime => delta;

        public static float time => now;

        internal static void Advance(float deltaTime)
        {
            delta = deltaTime;
            now += deltaTime;
            frameIndex++;
        }

        internal static void Clear()
        {
            delta = 0;
            now = 0;
            frameIndex = 0;
        }
    }
}
