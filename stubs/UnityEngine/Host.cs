// Stand-in for the Unity engine's player loop: the host side that the example and the tests drive
// (step a frame, hold keys and buttons, move the mouse, XR nodes, screen, reset) and the lifecycle,
// message and coroutine machinery behind it. Written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.XR;

namespace UnityEngine
{
    public static class Host
    {
        public struct Line { public Vector3 start, end; public Color color; public string source; }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float at)> delayedDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static int created;

        /// <summary>Ticks once a frame after Update (UniRx's EveryUpdate, DOTween's tweens).</summary>
        internal static event Action Updated;

        public static Vector3 MousePosition;
        public static bool XREnabled;
        public static readonly List<XRNodeState> NodeStates = new List<XRNodeState>();
        public static readonly List<(XRNode node, uint channel, float amplitude, float duration)> Haptics = new List<(XRNode, uint, float, float)>();
        public static readonly List<Line> Lines = new List<Line>();
        public static readonly List<string> Log = new List<string>();
        public static bool PrintLog = true;
        public static int ScreenWidth = 1280, ScreenHeight = 720, MonitorWidth = 1920, MonitorHeight = 1080;
        public static bool QuitRequested;
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent");

        /// <summary>Holds exactly these keys and mouse buttons (KeyCode.Mouse0.. for buttons) for the next frames.</summary>
        public static void Hold(params KeyCode[] keys) { held.Clear(); held.UnionWith(keys); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        /// <summary>Sets a field or property by name, private ones included, as Unity's scene loader sets serialized fields.</summary>
        public static void Set(object target, string member, object value)
        {
            MemberInfo found = Member(target, member);
            if (found is FieldInfo field) field.SetValue(target, value); else ((PropertyInfo)found).SetValue(target, value);
        }
        public static T Get<T>(object target, string member)
        {
            MemberInfo found = Member(target, member);
            return (T)(found is FieldInfo field ? field.GetValue(target) : ((PropertyInfo)found).GetValue(target));
        }
        static MemberInfo Member(object target, string member)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MemberInfo found = (MemberInfo)type.GetField(member, flags) ?? type.GetProperty(member, flags);
                if (found != null) return found;
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        /// <summary>Runs one frame in Unity's order.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Lines.Clear();
            Time.Advance(deltaTime);
            RunStarts();
            // FixedUpdate runs exactly once per Step whatever the deltaTime, while Unity calls it
            // zero or more times a frame to keep steps of Time.fixedDeltaTime.
            Broadcast("FixedUpdate");
            Physics.UpdateTriggers();
            RunStarts();
            Broadcast("Update");
            Updated?.Invoke();
            ResumeCoroutines(false);
            Broadcast("LateUpdate");
            foreach (Behaviour b in Live()) if (b is Camera && b.onEnableCalled) foreach (Behaviour other in b.gameObject.GetComponents<Behaviour>()) Send(other, "OnPostRender");
            ResumeCoroutines(true);
            foreach (var delayed in delayedDestroys.Where(d => d.at <= Time.time).ToArray()) { delayedDestroys.Remove(delayed); QueueDestroy(delayed.obj); }
            foreach (Object obj in destroyQueue.ToArray()) DestroyNow(obj);
            destroyQueue.Clear();
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }

        /// <summary>The editor's part for the selected objects: sends OnDrawGizmosSelected to their behaviours, with Gizmos.color white for each; what they draw lands in Lines.</summary>
        public static void DrawGizmosSelected(params GameObject[] selected)
        {
            foreach (GameObject go in selected) foreach (Behaviour b in go.GetComponents<Behaviour>()) { Gizmos.color = Color.white; Send(b, "OnDrawGizmosSelected"); }
        }

        /// <summary>Forgets the scene, time, input and everything the host recorded.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            Objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); delayedDestroys.Clear();
            held.Clear(); heldBefore.Clear(); axes.Clear(); Lines.Clear(); Log.Clear(); NodeStates.Clear(); Haptics.Clear();
            MousePosition = Vector3.zero; XREnabled = false; QuitRequested = false;
            ScreenWidth = 1280; ScreenHeight = 720; MonitorWidth = 1920; MonitorHeight = 1080;
            Time.Reset(); Physics.Reset();
            foreach (Action reset in Resets) reset();
        }
        internal static readonly List<Action> Resets = new List<Action>();

        internal static void Write(string kind, string message)
        {
            Log.Add(kind + ": " + message);
            if (PrintLog) Console.WriteLine(kind == "Log" ? message : kind + ": " + message);
        }

        // ---- lifecycle ----

        internal static void Register(Behaviour behaviour)
        {
            behaviour.order = created++;
            behaviours.Add(behaviour);
            Sync(behaviour);
        }

        static readonly Dictionary<Type, int> executionOrders = new Dictionary<Type, int>();
        static int ExecutionOrder(Behaviour b)
        {
            Type type = b.GetType();
            if (!executionOrders.TryGetValue(type, out int order))
                executionOrders[type] = order = ((DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true))?.order ?? 0;
            return order;
        }
        static IEnumerable<Behaviour> Sorted(IEnumerable<Behaviour> list) { return list.OrderBy(ExecutionOrder).ThenBy(b => b.order).ToArray(); }
        static IEnumerable<Behaviour> Live() { return Sorted(behaviours.Where(b => !b.destroyed)); }

        internal static void Sync(Behaviour b)
        {
            if (b.destroyed || b.gameObject is null) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
            bool wanted = active && b.enabled && !b.destroyed;
            if (wanted && !b.onEnableCalled) { b.onEnableCalled = true; Send(b, "OnEnable"); }
            else if (!wanted && b.onEnableCalled) { b.onEnableCalled = false; Send(b, "OnDisable"); }
            if (!active) StopCoroutines(b);
        }

        internal static void SyncTree(GameObject root)
        {
            foreach (Behaviour b in Sorted(root.transform.Tree().SelectMany(t => t.gameObject.components.OfType<Behaviour>()))) Sync(b);
        }

        static void RunStarts()
        {
            foreach (Behaviour b in Live())
                if (!b.started && b.onEnableCalled) { b.started = true; Send(b, "Start"); }
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in Live()) if (b.started && b.onEnableCalled && !b.destroyed) Send(b, message);
        }

        internal static void SendMessage(GameObject go, string message, params object[] args)
        {
            // Nothing is logged when no behaviour has the method, whereas Unity's SendMessage with
            // the default RequireReceiver option logs an error.
            foreach (Behaviour b in go.components.OfType<MonoBehaviour>().ToArray()) if (b.awoken && !b.destroyed) Send(b, message, args);
        }

        static MethodInfo Find(Type type, string message, int arguments)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == arguments);
            return messages[(type, message)] = found;
        }

        internal static void Send(Behaviour b, string message, params object[] args)
        {
            MethodInfo method = Find(b.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                object result = method.Invoke(b, args);
                if (result is IEnumerator routine && b is MonoBehaviour mono) StartCoroutine(mono, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void QueueDestroy(Object obj, float at = 0)
        {
            if (at > Time.time) { delayedDestroys.Add((obj, at)); return; }
            if (!obj.destroyQueued) { obj.destroyQueued = true; destroyQueue.Add(obj); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Transform[] tree = go.transform.Tree().ToArray();
                Behaviour[] all = tree.SelectMany(t => t.gameObject.components.OfType<Behaviour>()).ToArray();
                foreach (Behaviour b in all) if (b.onEnableCalled) { b.onEnableCalled = false; Send(b, "OnDisable"); }
                foreach (Behaviour b in all) if (b.awoken) Send(b, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                foreach (Transform t in tree)
                {
                    t.gameObject.destroyed = true;
                    foreach (Component c in t.gameObject.components) { c.destroyed = true; if (c is MonoBehaviour m) StopCoroutines(m); }
                    Objects.Remove(t.gameObject);
                    behaviours.RemoveAll(b => ReferenceEquals(b.gameObject, t.gameObject));
                }
            }
            else if (obj is Component component)
            {
                if (component is Behaviour b)
                {
                    if (b.onEnableCalled) { b.onEnableCalled = false; Send(b, "OnDisable"); }
                    if (b.awoken) Send(b, "OnDestroy");
                    behaviours.Remove(b);
                    if (b is MonoBehaviour m) StopCoroutines(m);
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else obj.destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c) { if (c != null) { c.done = true; coroutines.Remove(c); } }
        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToArray()) StopCoroutine(c);
        }

        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); StopCoroutine(c); return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) StopCoroutine(c);
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waiting = yielded;
                if (yielded is WaitForSeconds seconds) c.resumeAt = Time.time + seconds.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is CustomYieldInstruction custom) return !custom.keepWaiting;
            if (w is Coroutine other) return other.done;
            if (w is WaitCondition condition) return condition.ready();
            if (c.frame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt;
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && Ready(c, endOfFrame)) Advance(c);
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }
    /// <summary>A yield that resumes once its condition holds (what DOTween's WaitForCompletion hands out).</summary>
    internal sealed class WaitCondition : YieldInstruction
    {
        internal Func<bool> ready;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        /// <summary>
        /// Counts only the deltas passed to Host.Step, not wall-clock time as Unity's
        /// WaitForSecondsRealtime does.
        /// </summary>
        public WaitForSecondsRealtime(float time) { until = Time.frameRealtime + time; }
        public override bool keepWaiting { get { return Time.frameRealtime < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>The host's frame clock plus the real time spent since the frame began.</summary>
        public static float realtimeSinceStartup { get { return frameRealtime + (float)sinceFrameBegan.Elapsed.TotalSeconds; } }
        internal static float frameRealtime { get; private set; }
        static readonly System.Diagnostics.Stopwatch sinceFrameBegan = new System.Diagnostics.Stopwatch();
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float delta)
        {
            unscaledDeltaTime = delta;
            // Any delta passed to Step is used as given; Unity caps deltaTime at
            // Time.maximumDeltaTime.
            deltaTime = delta * timeScale;
            time += deltaTime;
            unscaledTime += delta;
            frameRealtime += delta;
            frameCount++;
            sinceFrameBegan.Restart();
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = frameRealtime = 0; frameCount = 0; timeScale = 1; sinceFrameBegan.Reset(); }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.MousePosition; } }
        public static bool GetKey(KeyCode key) { return Host.held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return Host.held.Contains(key) && !Host.heldBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !Host.held.Contains(key) && Host.heldBefore.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        /// <summary>
        /// An axis that was never set gives 0 here, where Unity throws ArgumentException for an
        /// axis that is not set up; GetAxis also does no smoothing, so it and GetAxisRaw return the
        /// same value.
        /// </summary>
        public static float GetAxis(string axisName) { return Host.axes.TryGetValue(axisName, out float value) ? value : 0; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
    }

    /// <summary>
    /// Holds only the keys the scripts use, numbered from 0 in this order, so casting to or from
    /// int differs from Unity's KeyCode values (A is 97 there).
    /// </summary>
    public enum KeyCode
    {
        Tab, Return, Escape, Space,
        A, D, E, Q, S, W,
        KeypadEnter,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        LeftShift,
        Mouse0, Mouse1, Mouse2,
        JoystickButton0, JoystickButton2, JoystickButton8, JoystickButton9
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Write("Log", message?.ToString() ?? "Null"); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Host.Write("Warning", message?.ToString() ?? "Null"); }
        public static void LogError(object message) { Host.Write("Error", message?.ToString() ?? "Null"); }
        public static void LogException(Exception exception) { Host.Write("Exception", exception.ToString()); }
        public static void DrawLine(Vector3 start, Vector3 end) { DrawLine(start, end, Color.white); }
        /// <summary>
        /// Duration and depthTest are ignored: each line lives only until the next Host.Step clears
        /// Lines, while Unity keeps a line visible for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0, bool depthTest = true)
        {
            Host.Lines.Add(new Host.Line { start = start, end = end, color = color, source = "Debug" });
        }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) { DrawLine(start, start + dir, color); }
    }
}
