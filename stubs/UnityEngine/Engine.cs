// The engine stand-in's frame loop: what Unity's player loop does on its main thread.
// The host (the example program, the tests) calls Frame() once per frame, or RunUntil(...).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timed> timed = new List<Timed>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly MainThreadContext context = new MainThreadContext();
        static int mainThreadId = -1;

        sealed class Timed
        {
            public MonoBehaviour Owner;
            public string Method;
            public Action Action;
            public float Due;
        }

        /// <summary>The SynchronizationContext of the main thread, drained once per frame.</summary>
        public static SynchronizationContext MainThreadContext => context;

        public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == mainThreadId;

        /// <summary>Raised each frame after the behaviours' Update, whatever is active: plug-ins with their own loop (MEC) hook here.</summary>
        public static event Action Updated;

        /// <summary>Makes the calling thread the main thread, as Unity's player thread is.</summary>
        public static void Attach()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>One frame: Start, Update, coroutines, Invoke, posted work, LateUpdate, end of frame, Destroy.</summary>
        public static void Frame()
        {
            Attach();
            Time.Advance();
            context.Drain();
            foreach (var b in behaviours.ToArray())
            {
                if (b is MonoBehaviour && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) ((MonoBehaviour)b).StartCoroutine(routine);
                }
            }
            // This frame sends no FixedUpdate and runs no physics step, unlike Unity's player
            // loop, which calls FixedUpdate before Update.
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            Updated?.Invoke();
            StepCoroutines(false);
            RunTimed();
            context.Drain();
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");
            StepCoroutines(true);
        }

        /// <summary>Pumps frames until the condition holds or the bound passes; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, double seconds = 30)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                Frame();
                if (condition()) return true;
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(1);
            }
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>(Roots.Select(r => r.transform));
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                foreach (var c in t.children) stack.Push(c);
            }
        }

        static MethodInfo Message(Type type, string name, object[] args)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            var types = args.Select(a => a.GetType()).ToArray();
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
            return messages[(type, name)] = m;
        }

        /// <summary>The player gains or loses focus: OnApplicationFocus(bool) to the active behaviours, as Unity sends it.</summary>
        public static void ApplicationFocus(bool hasFocus)
        {
            foreach (var b in behaviours.ToArray())
                if (b.isActiveAndEnabled) Send(b, "OnApplicationFocus", hasFocus);
        }

        /// <summary>Calls a message on a component; as in Unity, an exception is logged and the frame goes on.</summary>
        internal static object Send(Component c, string name, params object[] args)
        {
            var m = Message(c.GetType(), name, args);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>While above zero (a tree being built), components get no lifecycle messages.</summary>
        internal static int Suspended;

        internal static void Added(Component c)
        {
            if (!(c is Behaviour b)) return;
            behaviours.Add(b);
            if (Suspended > 0 || !c.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed) Send(b, "OnEnable");
        }

        /// <summary>Awake and OnEnable for a tree built while suspended.</summary>
        internal static void Awaken(GameObject root) => ActivationChanged(root, true);

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (Suspended > 0) return;
            foreach (var c in Subtree(go).SelectMany(g => g.components.ToArray()).ToArray())
            {
                if (!(c is Behaviour b) || b.destroyed) continue;
                if (active && b.gameObject.activeInHierarchy)
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Send(b, "Awake");
                    }
                    if (b.enabled) Send(b, "OnEnable");
                }
                else if (!active && b.awoken)
                {
                    if (b.enabled) Send(b, "OnDisable");
                    StopAll(b);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!b.awoken) return;
            Send(b, enabled ? "OnEnable" : "OnDisable");
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var g in Subtree(child.gameObject)) yield return g;
        }

        internal static void QueueDestroy(Object obj, float delay) =>
            timed.Add(new Timed { Action = () => DestroyNow(obj), Due = Time.time + delay });

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (var g in Subtree(go).Reverse().ToArray())
                    {
                        foreach (var c in g.components.ToArray()) DestroyComponent(c, g.activeInHierarchy);
                        g.destroyed = true;
                    }
                    if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                    Roots.Remove(go);
                    break;
                case Component c:
                    DestroyComponent(c, c.gameObject.activeInHierarchy);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (active && b.enabled && b.awoken) Send(b, "OnDisable");
                StopAll(b);
                if (b.awoken) Send(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        internal static void Start(Coroutine co)
        {
            coroutines.Add(co);
            Step(co);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co, IEnumerator routine) =>
            Stop(owner, c => c == co || c.routine == routine);

        /// <summary>The coroutines started by that method's name.</summary>
        internal static void Stop(MonoBehaviour owner, string method) => Stop(owner, c => c.method == method);

        static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void StopAll(Behaviour b)
        {
            if (b is MonoBehaviour mb) Stop(mb, null, null);
            timed.RemoveAll(t => t.Owner == b);
        }

        static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || co.done)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            var y = co.routine.Current;
            switch (y)
            {
                case WaitForSeconds w:
                    co.waitingOn = Time.time + w.seconds;
                    break;
                case CustomYieldInstruction _:
                case Coroutine _:
                case AsyncOperation _:
                case WaitForEndOfFrame _:
                    co.waitingOn = y;
                    break;
                case IEnumerator nested:
                    co.waitingOn = co.owner.StartCoroutine(nested);
                    break;
                default:
                    co.waitingOn = null;
                    break;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waitingOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case float due: return !endOfFrame && Time.time >= due;
                case CustomYieldInstruction c: return !endOfFrame && !c.keepWaiting;
                case Coroutine nested: return !endOfFrame && nested.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && (endOfFrame || co.startFrame != Time.frameCount) && Ready(co, endOfFrame)) Step(co);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) =>
            timed.Add(new Timed { Owner = owner, Method = method, Due = Time.time + delay });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            timed.RemoveAll(t => t.Owner == owner && t.Method != null && (method == null || t.Method == method));

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            timed.Any(t => t.Owner == owner && t.Method == method);

        static void RunTimed()
        {
            foreach (var t in timed.ToArray())
            {
                if (Time.time < t.Due || !timed.Contains(t)) continue;
                timed.Remove(t);
                if (t.Action != null) t.Action();
                else if (t.Owner) Send(t.Owner, t.Method);
            }
        }
    }

    sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Engine.IsMainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                queue.Enqueue((s => { try { d(s); } finally { done.Set(); } }, state));
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        internal void Drain()
        {
            int n = queue.Count;
            while (n-- > 0 && queue.TryDequeue(out var work))
            {
                try
                {
                    work.Item1(work.Item2);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
