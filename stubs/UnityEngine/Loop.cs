// Stand-in for Unity's player loop: the host moves time on with EngineLoop.NextFrame, which runs the
// coroutines that wait (null, WaitForEndOfFrame, WaitForSeconds, a nested routine); Time, Input and
// Screen are plain values that the host sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("UniTask")]

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        Func<bool> ready = () => true;
        internal bool done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            running.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        void Step()
        {
            while (!done)
            {
                // An owner that is destroyed or inactive ends the coroutine silently, including at
                // Start, where Unity logs an error for an inactive object.
                if (!owner || !owner.gameObject.activeInHierarchy) { done = true; break; }
                var routine = routines.Peek();
                if (!routine.MoveNext())
                {
                    routines.Pop();
                    done = routines.Count == 0;
                    continue;
                }
                switch (routine.Current)
                {
                    case IEnumerator nested: routines.Push(nested); continue;
                    case Coroutine other: ready = () => other.done; return;
                    case WaitForSeconds wait:
                        var until = Time.time + wait.seconds;
                        ready = () => Time.time >= until;
                        return;
                    // WaitForEndOfFrame falls in here, so it resumes on the next NextFrame like a
                    // yielded null, whereas Unity resumes it at the end of the same frame.
                    default: ready = () => true; return;
                }
            }
            running.Remove(this);
        }

        internal static void StepAll()
        {
            foreach (var coroutine in running.ToList().Where(c => c.ready()))
                coroutine.Step();
        }
    }

    public static class EngineLoop
    {
        /// <summary>The host's frame: time moves on, the keys of the last frame are released and waiting coroutines go on.</summary>
        public static void NextFrame(float deltaTime = 1f / 60)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.keysDown.Clear();
            Coroutine.StepAll();
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>The keys the host pressed during this frame.</summary>
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
