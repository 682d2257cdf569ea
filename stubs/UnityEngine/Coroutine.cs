// Stand-in for Unity's coroutines and yield instructions (Unity engine): Coroutine, YieldInstruction,
// WaitForSeconds, WaitForEndOfFrame, WaitUntil; stepped by UnityPlayer.PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityPlayer;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what the
    /// top one waits for. Yielding null or any other value waits one frame.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private object waitingFor;
        private int resumeFrame;
        private float resumeTime;

        internal bool IsDone { get; private set; }

        private Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            this.routine = routine;
            this.owner = owner;
            stack.Push(routine);
        }

        internal static Coroutine Start(IEnumerator routine, MonoBehaviour owner)
        {
            var coroutine = new Coroutine(routine, owner);
            running.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        internal static void RunAll(bool endOfFrame)
        {
            foreach (var coroutine in running.ToArray())
            {
                if (!coroutine.IsDone && coroutine.Ready(endOfFrame))
                {
                    coroutine.Advance();
                }
            }

            running.RemoveAll(c => c.IsDone);
        }

        internal static void StopAll()
        {
            foreach (var coroutine in running)
            {
                coroutine.IsDone = true;
            }

            running.Clear();
        }

        internal static void StopOwned(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var coroutine in running)
            {
                if (coroutine.owner == owner && (routine == null || coroutine.routine == routine))
                {
                    coroutine.IsDone = true;
                }
            }
        }

        internal void Stop()
        {
            IsDone = true;
        }

        private bool Ready(bool endOfFrame)
        {
            if ((object) owner != null && (owner.destroyed || !owner.gameObject.activeInHierarchy))
            {
                IsDone = true;
                return false;
            }

            if (Time.frameCount < resumeFrame || endOfFrame != (waitingFor is WaitForEndOfFrame))
            {
                return false;
            }

            switch (waitingFor)
            {
                case WaitForSeconds _:
                    return Time.time >= resumeTime;
                case WaitUntil until:
                    return until.predicate();
                case Coroutine other:
                    return other.IsDone;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        private void Advance()
        {
            while (!IsDone)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    IsDone = true;
                    PlayerLoop.Report(e);
                    return;
                }

                if (!moved)
                {
                    stack.Pop();
                    IsDone = stack.Count == 0;
                    continue;
                }

                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }

                waitingFor = top.Current;
                var waitsForEnd = waitingFor is WaitForEndOfFrame;
                resumeFrame = waitsForEnd && !PlayerLoop.InEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                var seconds = waitingFor as WaitForSeconds;
                resumeTime = Time.time + (seconds != null ? seconds.seconds : 0f);
                return;
            }
        }
    }
}
