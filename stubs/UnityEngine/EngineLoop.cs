// Stand-in for the Unity engine's player loop (not the engine itself): frames of 1/60 s that give
// behaviours Start and Update, and run Invokes and coroutines. EngineLoop.Run is the stand-in's own call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Pending
        {
            public MonoBehaviour behaviour;
            public string method;
            public IEnumerator routine;
            public float at;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        private static readonly List<Pending> routines = new List<Pending>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;

        /// <summary>Plays frames of 1/60 s for that long.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
                Step();
        }

        private static void Step()
        {
            frame++;
            // Every frame here lasts exactly 1/60 s, so deltaTime never varies, unlike Unity,
            // where it is the measured length of the last frame.
            Time.deltaTime = 1f / 60;
            Time.time = frame / 60f;
            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] running = behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy).ToArray();
            foreach (MonoBehaviour behaviour in running.Where(b => !b.started))
            {
                behaviour.started = true;
                if (!behaviour.destroyed)
                    Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in running)
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                    Call(behaviour, "Update");
            foreach (Pending invoke in Due(invokes).OrderBy(p => p.at))
                if (!invoke.behaviour.destroyed)
                    Call(invoke.behaviour, invoke.method);
            // Routines here keep running while their object is inactive and stop only when their
            // behaviour is destroyed, while Unity also stops a coroutine when its object is
            // deactivated.
            foreach (Pending routine in Due(routines))
                if (!routine.behaviour.destroyed)
                    Resume(routine);
        }

        private static List<Pending> Due(List<Pending> pending)
        {
            List<Pending> due = pending.Where(p => p.at <= Time.time && p.frame <= frame).ToList();
            pending.RemoveAll(due.Contains);
            return due;
        }

        internal static void Resume(Pending routine)
        {
            if (!routine.routine.MoveNext())
                return;
            WaitForSeconds wait = routine.routine.Current as WaitForSeconds;
            routine.at = Time.time + (wait == null ? 0 : wait.seconds);
            routine.frame = frame + 1;
            routines.Add(routine);
        }

        /// <summary>Calls a method without parameters by name, private ones and those of base classes too.</summary>
        internal static void Call(object target, string name)
        {
            MethodInfo method;
            if (!methods.TryGetValue((target.GetType(), name), out method))
            {
                for (Type type = target.GetType(); type != null && method == null; type = type.BaseType)
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                        | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(target.GetType(), name)] = method;
            }
            if (method != null)
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
