// Stand-in for the Unity player's main loop (Unity engine): owns the main thread and runs the frames.
//
// API (namespace UnityPlayer, static class PlayerLoop):
//   Step(float delta)                 runs one frame of `delta` game seconds on the calling thread.
//   StepFor(TimeSpan span, delta)     runs as many frames of `delta` as `span` holds (rounded up).
//   RunUntil(Func<bool>, TimeSpan timeout, delta)
//                                     runs frames of `delta` until the condition holds (true) or the
//                                     wall-clock timeout passes (false); waits up to 1 ms between frames
//                                     for work posted from other threads (HTTP completions).
//   Run(Func<bool> stop, int frameRate)
//                                     the program: real-time frames at `frameRate` until `stop` holds;
//                                     then sends OnApplicationQuit.
//   Post(Action)                      queues work from any thread; it runs on the loop's thread in the
//                                     next frame.
//   Schedule(TimeSpan, Action)        runs work on the loop's thread once that much game time passed.
//   StartCoroutine(IEnumerator) / StopCoroutine(Coroutine)
//                                     a coroutine that belongs to the loop, not to a MonoBehaviour.
//   Pause(bool) / Quit()              send OnApplicationPause / OnApplicationQuit to the behaviours.
//   Reset()                           destroys all objects, clears queued work, coroutines, scenes,
//                                     time and the cached PlayerPrefs and device id, which are read
//                                     again from $UNITY_PLAYERPREFS_FILE (tests call it between tests).
//   Error                             event raised with each exception that a frame caught and logged.
//
// A frame: Time advances (time, deltaTime, frameCount); FixedUpdate; Start of new behaviours; queued
// work and due scheduled work; Update; coroutines; LateUpdate; WaitForEndOfFrame coroutines; objects
// destroyed during the frame go (FixedUpdate runs once a frame). An exception in any of them is logged and
// the frame goes on, as in Unity.
// At start and after Reset the active scene is an empty untitled one: the host loads its first scene with
// SceneManager.LoadScene("Root"), then builds that scene's objects; SceneManager.sceneLoaded tells it of
// each scene that the game loads later.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityPlayer
{
    public static class PlayerLoop
    {
        public const float DefaultDelta = 1f / 60f;

        private static readonly object gate = new object();
        private static List<Action> posted = new List<Action>();
        private static readonly List<Scheduled> scheduled = new List<Scheduled>();
        private static readonly ManualResetEventSlim wake = new ManualResetEventSlim(false);
        private static long sequence;
        private static bool inFrame;

        /// <summary>Game time in ticks (100 ns), the clock of Time.time and of the main-thread scheduler.</summary>
        internal static long Clock { get; private set; }

        internal static bool InEndOfFrame { get; private set; }

        public static event Action<Exception> Error;

        public static void Post(Action work)
        {
            lock (gate)
            {
                posted.Add(work);
            }

            wake.Set();
        }

        public static IDisposable Schedule(TimeSpan delay, Action work)
        {
            var item = new Scheduled { Work = work };
            lock (gate)
            {
                item.Due = Clock + Math.Max(0, delay.Ticks);
                item.Order = sequence++;
                scheduled.Add(item);
            }

            wake.Set();
            return item;
        }

        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(routine, null);
        }

        public static void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public static void Step(float delta)
        {
            if (inFrame)
            {
                throw new InvalidOperationException("PlayerLoop.Step called from inside a frame");
            }

            inFrame = true;
            try
            {
                Frame(delta);
            }
            finally
            {
                inFrame = false;
                InEndOfFrame = false;
            }
        }

        public static void StepFor(TimeSpan span, float delta = DefaultDelta)
        {
            var frames = (int) Math.Ceiling(span.TotalSeconds / delta - 1e-6);
            for (var i = 0; i < frames; i++)
            {
                Step(delta);
            }
        }

        public static bool RunUntil(Func<bool> condition, TimeSpan timeout, float delta = DefaultDelta)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > timeout)
                {
                    return false;
                }

                Step(delta);
                if (!condition())
                {
                    wake.Wait(1);
                }
            }

            return true;
        }

        public static void Run(Func<bool> stop, int frameRate = 60)
        {
            var frame = TimeSpan.FromSeconds(1.0 / frameRate);
            var watch = Stopwatch.StartNew();
            var last = TimeSpan.Zero;
            while (!stop())
            {
                var now = watch.Elapsed;
                Step((float) (now - last).TotalSeconds);
                last = now;
                var rest = frame - (watch.Elapsed - now);
                if (rest > TimeSpan.Zero)
                {
                    wake.Wait(rest);
                }
            }

            Quit();
        }

        public static void Pause(bool paused)
        {
            MonoBehaviour.Broadcast("OnApplicationPause", paused);
        }

        public static void Quit()
        {
            MonoBehaviour.Broadcast("OnApplicationQuit");
        }

        public static void Reset()
        {
            foreach (var gameObject in GameObject.All.ToArray())
            {
                UnityEngine.Object.DestroyNow(gameObject);
            }

            lock (gate)
            {
                posted.Clear();
                scheduled.Clear();
            }

            Coroutine.StopAll();
            UnityEngine.Object.ClearPending();
            SceneManager.Reset();
            PlayerPrefs.Unload();
            SystemInfo.Unload();
            Clock = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
        }

        internal static void Report(Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
            var handler = Error;
            if (handler != null)
            {
                handler(exception);
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        private static void Frame(float delta)
        {
            wake.Reset();
            var scaled = TimeSpan.FromSeconds(Math.Max(0f, delta) * Time.timeScale).Ticks;
            Clock += scaled;
            Time.time = (float) (Clock / (double) TimeSpan.TicksPerSecond);
            Time.deltaTime = (float) (scaled / (double) TimeSpan.TicksPerSecond);
            Time.frameCount++;

            MonoBehaviour.RunPhase("FixedUpdate");
            MonoBehaviour.RunStarts();
            RunQueued();
            MonoBehaviour.RunPhase("Update");
            Coroutine.RunAll(false);
            MonoBehaviour.RunPhase("LateUpdate");
            InEndOfFrame = true;
            Coroutine.RunAll(true);
            UnityEngine.Object.DestroyPending();
        }

        private static void RunQueued()
        {
            List<Action> work;
            var due = new List<Scheduled>();
            lock (gate)
            {
                work = posted;
                posted = new List<Action>();
                foreach (var item in scheduled)
                {
                    if (item.Due <= Clock)
                    {
                        due.Add(item);
                    }
                }

                scheduled.RemoveAll(due.Contains);
            }

            due.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Order.CompareTo(b.Order));
            foreach (var action in work)
            {
                Guard(action);
            }

            foreach (var item in due)
            {
                if (!item.Cancelled)
                {
                    Guard(item.Work);
                }
            }
        }

        private sealed class Scheduled : IDisposable
        {
            public long Due;
            public long Order;
            public Action Work;
            public volatile bool Cancelled;

            public void Dispose()
            {
                Cancelled = true;
                lock (gate)
                {
                    scheduled.Remove(this);
                }
            }
        }
    }
}
