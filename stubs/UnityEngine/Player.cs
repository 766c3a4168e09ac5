// Stand-in for Unity's engine: the player loop, which the host drives frame by frame. Not part of
// Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>
        /// Every frame here lasts exactly this long; in Unity the frame time varies from frame to
        /// frame.
        /// </summary>
        public const float FrameTime = 0.02f;
        const double Tolerance = 1e-6;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly Dictionary<Object, double> Doomed = new Dictionary<Object, double>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();
        static double _time;
        static double _fixedTime;
        static int _frame;

        public static bool Quitting { get; internal set; }

        /// <summary>
        /// Runs frames for the given seconds of real time, or until the application quits.
        /// </summary>
        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds / FrameTime) && !Quitting; i++)
                Step();
        }

        public static void Step()
        {
            _frame++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            _time += Time.deltaTime;
            Time.time = (float)_time;

            foreach (var behaviour in Behaviours())
                Start(behaviour);

            while (_fixedTime + Time.fixedDeltaTime <= _time + Tolerance)
            {
                _fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }

            Time.deltaTime = FrameTime * Time.timeScale;
            Broadcast("Update");

            foreach (var coroutine in Coroutines.ToList())
            {
                if (coroutine.Owner == null || !coroutine.Owner.gameObject.activeInHierarchy)
                    Coroutines.Remove(coroutine);
                else if (coroutine.Frame < _frame && _time + Tolerance >= coroutine.ResumeAt && !Advance(coroutine))
                    Coroutines.Remove(coroutine);
            }

            foreach (var doomed in Doomed.Where(i => i.Value <= _time + Tolerance).ToList())
            {
                Doomed.Remove(doomed.Key);
                if (!doomed.Key.Destroyed)
                    doomed.Key.DestroyNow();
            }

            Input.Clear();
        }

        /// <summary>
        /// Unloads every object and starts time again from zero, as a new scene does.
        /// </summary>
        public static void Reset()
        {
            foreach (var gameObject in Objects.ToList())
                gameObject.DestroyNow();
            Coroutines.Clear();
            Doomed.Clear();
            _time = _fixedTime = 0;
            _frame = 0;
            // Unity keeps Time.time and Time.timeScale across a scene load; only this Reset puts
            // them back to 0 and 1.
            Time.time = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Input.Clear();
            Quitting = false;
        }

        /// <summary>
        /// Sends a message to every enabled script on an active object.
        /// </summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var behaviour in Behaviours())
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && Method(behaviour.GetType(), message, args.Length) != null)
                {
                    Start(behaviour);
                    Send(behaviour, message, args);
                }
        }

        internal static IEnumerable<Component> Components()
        {
            return Objects.Where(i => !i.Destroyed && i.activeInHierarchy).SelectMany(i => i.Components).ToList();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Components().OfType<MonoBehaviour>().Where(i => i.enabled).ToList();
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.Awoken)
                return;
            behaviour.Awoken = true;
            Send(behaviour, "Awake");
        }

        static void Start(MonoBehaviour behaviour)
        {
            if (behaviour.Started || !behaviour.gameObject.activeInHierarchy)
                return;
            behaviour.Started = true;
            Send(behaviour, "Start");
        }

        /// <summary>
        /// Calls the named method of the script's type or its bases, public or not. An exception is
        /// logged and the frame goes on, as in Unity.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var method = Method(behaviour.GetType(), message, args.Length);
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException ex)
            {
                Debug.Log(ex.InnerException);
            }
        }

        static MethodInfo Method(Type type, string name, int parameters)
        {
            var key = string.Format("{0}.{1}/{2}", type.AssemblyQualifiedName, name, parameters);
            MethodInfo method;
            if (Methods.TryGetValue(key, out method))
                return method;
            for (var t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(i => i.Name == name && i.GetParameters().Length == parameters);
            return Methods[key] = method;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            if (Advance(coroutine))
                Coroutines.Add(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Runs the routine to its next yield; a WaitForSeconds resumes it after that much scaled
        /// time, anything else on the next frame.
        /// </summary>
        static bool Advance(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.Routine.MoveNext())
                    return false;
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
                return false;
            }
            var wait = coroutine.Routine.Current as WaitForSeconds;
            coroutine.Frame = _frame;
            coroutine.ResumeAt = _time + (wait != null ? wait.Seconds : 0);
            return true;
        }

        internal static void Destroy(Object obj, float delay)
        {
            double at;
            var time = _time + delay;
            Doomed[obj] = Doomed.TryGetValue(obj, out at) ? Math.Min(at, time) : time;
        }
    }
}
