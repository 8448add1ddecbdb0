// Stand-in for the Unity engine's player loop and the host's part of it (what Unity's editor and
// scene files do): Engine steps frames, loads scenes from registered builders, feeds input and sets
// inspector fields. Only the members of the public Engine class are for the host; the rest is the
// loop behind UnityEngine's messages, coroutines, invokes and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const double Epsilon = 1e-4;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static bool inEndOfFrame;
        internal static bool quit;
        internal static event Action TweenPhase;
        internal static event Action ResetPhase;

        public static Dictionary<string, Action> Scenes { get; } = new Dictionary<string, Action>();

        public static void Step(float seconds = 0.02f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.timeValue += Time.deltaTime;

            RunStarts();
            // FixedUpdate runs once per frame here, whatever the step length, and not at all while
            // timeScale is 0; Unity calls it zero or more times per frame at Time.fixedDeltaTime.
            if (Time.timeScale > 0)
            {
                ForEachBehaviour("FixedUpdate");
                // Rigidbodies only move by their velocity here, with no gravity, forces, drag or
                // collisions, all of which Unity's physics applies.
                foreach (Rigidbody body in objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()))
                    body.transform.position += body.velocity * Time.deltaTime;
            }
            ForEachBehaviour("Update");
            ResumeRoutines();
            foreach (var invoke in invokes.Where(i => i.due <= Time.timeValue + Epsilon).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner && invoke.owner.gameObject.activeInHierarchy) Call(invoke.owner, invoke.method, null);
            }
            TweenPhase?.Invoke();
            ForEachBehaviour("LateUpdate");
            inEndOfFrame = true;
            ResumeRoutines();
            inEndOfFrame = false;
            foreach (var d in destroys.Where(d => d.due <= Time.timeValue + Epsilon).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            if (pendingScene != null) LoadPendingScene();
        }

        public static void Run(float seconds, float frame = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-5f && !quit; t += frame) Step(frame);
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            Scenes.Clear();
            pendingScene = null;
            pendingOperation = null;
            quit = false;
            ResetPhase?.Invoke();
            Input.Release();
            PlayerPrefs.DeleteAll();
            Time.timeValue = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Application.loadedLevelName = "";
        }

        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetButton(string name, bool down) { Input.Set(Input.buttons, name, down); }
        public static void SetKey(KeyCode key, bool down) { Input.Set(Input.keys, key, down); }

        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f == null) continue;
                if (value is IConvertible && f.FieldType.IsPrimitive) value = Convert.ChangeType(value, f.FieldType);
                f.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToList(); }
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void AddBehaviour(MonoBehaviour mb) { behaviours.Add(mb); }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
        }

        internal static void Disable(GameObject go)
        {
            foreach (MonoBehaviour mb in Hierarchy(go).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                routines.RemoveAll(r => r.owner == mb);
                if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null);
            }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !Runs(mb)) continue;
                mb.started = true;
                IEnumerator routine = Call(mb, "Start", null) as IEnumerator;
                if (routine != null) StartRoutine(mb, routine, null);
            }
        }

        static void ForEachBehaviour(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) Call(mb, message, null);
        }

        internal static object Call(MonoBehaviour target, string name, object argument)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + target.GetType().Name + "." + name + ")\n" + e.InnerException.StackTrace);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, methodName = methodName };
            if (routine == null) { c.done = true; return c; }
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in routines.Where(r => r.owner == owner && (methodName == null || r.methodName == methodName)).ToList())
            {
                c.done = true;
                routines.Remove(c);
            }
        }

        static void ResumeRoutines()
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) { routines.Remove(c); continue; }
                if (!Ready(c)) continue;
                c.waitingFor = null;
                Advance(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.endOfFrame) return inEndOfFrame && Time.frameCount >= c.resumeFrame;
            if (inEndOfFrame || Time.frameCount < c.resumeFrame) return false;
            AsyncOperation op = c.waitingFor as AsyncOperation;
            if (op != null) return op.isDone;
            Coroutine inner = c.waitingFor as Coroutine;
            if (inner != null) return inner.done;
            return Time.timeValue + Epsilon >= c.waitUntil;
        }

        static void Advance(Coroutine c)
        {
            c.endOfFrame = false;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogError(e.GetType().Name + ": " + e.Message + " (coroutine of " + c.owner.GetType().Name + ")\n" + e.StackTrace);
                    break;
                }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                c.waitingFor = y;
                c.waitUntil = y is WaitForSeconds ? Time.timeValue + ((WaitForSeconds)y).seconds : 0;
                c.endOfFrame = y is WaitForEndOfFrame;
                c.resumeFrame = Time.frameCount + (c.endOfFrame && !inEndOfFrame ? 0 : 1);
                return;
            }
            c.done = true;
            routines.Remove(c);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.timeValue + delay));
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add((target, Time.timeValue + delay));
        }

        static void DestroyNow(Object target)
        {
            if (Object.IsNull(target)) return;
            GameObject go = target as GameObject;
            if (go == null)
            {
                Component c = (Component)target;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) EndBehaviour(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            bool wasActive = go.activeInHierarchy;
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (wasActive && mb.awoken && mb.enabled) Call(mb, "OnDisable", null);
                EndBehaviour(mb);
            }
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            routines.RemoveAll(r => r.owner == mb);
            invokes.RemoveAll(i => i.owner == mb);
            if (mb.awoken) Call(mb, "OnDestroy", null);
            behaviours.Remove(mb);
        }

        internal static AsyncOperation RequestScene(string name)
        {
            if (!Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            pendingScene = name;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            AsyncOperation op = pendingOperation;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Application.loadedLevelName = name;
            Scenes[name]();
            op.isDone = true;
            // As in Unity, a coroutine waiting on the load goes on before the new scene's Start calls.
            foreach (Coroutine c in routines.Where(r => r.waitingFor == op && r.owner && r.owner.gameObject.activeInHierarchy).ToList())
            {
                c.waitingFor = null;
                Advance(c);
            }
        }
    }

    public static class Time
    {
        internal static double timeValue;
        public static float time { get { return (float)timeValue; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// frameCount is internal in this stub, while Unity's Time.frameCount is public.
        /// </summary>
        internal static int frameCount { get; set; }
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly Dictionary<object, (bool down, int frame)> buttons = new Dictionary<object, (bool, int)>();
        internal static readonly Dictionary<object, (bool down, int frame)> keys = new Dictionary<object, (bool, int)>();

        internal static void Set(Dictionary<object, (bool down, int frame)> states, object name, bool down)
        {
            if (states.TryGetValue(name, out var s) && s.down == down) return;
            states[name] = (down, Time.frameCount + 1);
        }

        internal static void Release() { axes.Clear(); buttons.Clear(); keys.Clear(); }

        /// <summary>
        /// An axis returns the set value at once, and an unknown name returns 0; Unity smooths
        /// keyboard axes and throws an ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
        /// <summary>
        /// An unknown button gives false here, while Unity throws an ArgumentException for a button
        /// that is not set up.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return buttons.TryGetValue(buttonName, out var s) && s.down && s.frame == Time.frameCount; }
        public static bool GetButtonUp(string buttonName) { return buttons.TryGetValue(buttonName, out var s) && !s.down && s.frame == Time.frameCount; }
        public static bool GetKey(KeyCode key) { return keys.TryGetValue(key, out var s) && s.down; }
    }
}
