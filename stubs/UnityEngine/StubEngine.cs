// Stand-in for the Unity player loop (not a Unity API: the host drives it). Keeps the live
// objects, delivers Awake/OnEnable/OnDisable/Start/Update in Unity's order, runs Invoke timers and
// brings async continuations back onto the frame loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class StubEngine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static FrameContext context = new FrameContext();

        /// <summary>Exceptions that a message, Invoke or tap raised; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        class Timer
        {
            public float due;
            public MonoBehaviour owner;
            public Action action;
        }

        /// <summary>Drops the whole scene and all pending work (PlayerPrefs, the device's storage, stay), and installs the frame loop's context.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            DG.Tweening.DOTween.Clear();
            objects.Clear();
            behaviours.Clear();
            timers.Clear();
            Errors.Clear();
            context = new FrameContext();
            Resources.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.time += FrameTime;
            Time.frameCount++;
            RunPosted();
            StartPass();
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.live && mb.started && !mb.destroyed) Send(mb, "Update");
            RunTimers();
            StartPass();
        }

        /// <summary>Runs the async continuations that are waiting for the main thread.</summary>
        public static void RunPosted()
        {
            while (context.queue.TryDequeue(out var item)) Call(() => item.Item1(item.Item2));
        }

        /// <summary>Starts the scripts that became active since the last frame, as Unity does before any later input.</summary>
        public static void StartPass()
        {
            List<MonoBehaviour> pending;
            while ((pending = behaviours.Where(b => b.live && !b.started && !b.destroyed).ToList()).Count > 0)
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.started || !mb.live) continue;
                    mb.started = true;
                    Send(mb, "Start");
                }
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.Where(t => t.due <= Time.time + 1e-4f).OrderBy(t => t.due).ToList())
            {
                if (!timers.Remove(t)) continue;
                if (t.owner is null || !t.owner.destroyed) Call(t.action);
            }
        }

        internal static void Schedule(float delay, MonoBehaviour owner, Action action) =>
            timers.Add(new Timer { due = Time.time + Math.Max(delay, 0f), owner = owner, action = action });



        internal static void Register(GameObject go) => objects.Add(go);
        internal static void Unregister(GameObject go) => objects.Remove(go);
        internal static void Track(MonoBehaviour mb) => behaviours.Add(mb);

        internal static void Retire(MonoBehaviour mb)
        {
            behaviours.Remove(mb);
            timers.RemoveAll(t => t.owner == (object)mb);
        }

        /// <summary>All live objects, roots and children, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects() => objects.ToList();

        /// <summary>
        /// Brings every script under root in line with its object's state: Awake the first time the
        /// object is active in the hierarchy, then OnEnable or OnDisable on each change.
        /// </summary>
        internal static void Reconcile(GameObject root)
        {
            if (root == null || root.destroyed) return;
            bool active = root.activeInHierarchy;
            foreach (MonoBehaviour mb in root.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                if (active && !mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                bool shouldLive = active && mb.enabledField && root.activeInHierarchy && !mb.destroyed;
                if (shouldLive && !mb.live)
                {
                    mb.live = true;
                    Send(mb, "OnEnable");
                }
                else if (!shouldLive && mb.live)
                {
                    mb.live = false;
                    Send(mb, "OnDisable");
                }
            }
            foreach (Transform child in root.transform.children.ToList()) Reconcile(child.go);
        }

        static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m != null && m.GetParameters().Length == 0) Call(() => m.Invoke(mb, null));
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = found;
        }

        /// <summary>Runs game code the way Unity does: an exception is logged and the loop goes on.</summary>
        public static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Errors.Add(e);
                Debug.LogException(e);
            }
        }

        class FrameContext : SynchronizationContext
        {
            public readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
        }
    }
}
