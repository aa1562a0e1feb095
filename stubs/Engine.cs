// Stand-in for Unity's player loop and its static services (Time, coroutines, scenes, Debug,
// Application, Screen, Input). Host is the engine's side for the program that runs the game; it is
// not Unity API. Written from the game's calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames for the hosting program: presses keys and moves the mouse for the next frame.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly HashSet<Key> pendingKeys = new HashSet<Key>(), pressedKeys = new HashSet<Key>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// While a scene or a clone is built, Awake and OnEnable wait until it is complete.
        /// </summary>
        internal static bool building;

        public static bool QuitRequested { get; internal set; }

        public static IEnumerable<GameObject> Roots => objects.Where(g => g.transform.parent == null).ToArray();

        public static void PressKey(Key key) => pendingKeys.Add(key);

        public static void SetMouse(float x, float y) => Input.mousePosition = new Vector3(x, y);

        public static void RunFrame(float realStep)
        {
            Time.unscaledDeltaTime = realStep;
            Time.deltaTime = realStep * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.realNow += realStep;
            pressedKeys.UnionWith(pendingKeys);
            pendingKeys.Clear();
            // A scene asked for in the last frame loads first, so it starts in this one.
            if (SceneManager.LoadPending()) FlushDestroyed();

            MonoBehaviour[] live = behaviours.ToArray();
            // Routines started in this frame's Start or Update resume in the next frame.
            Coroutine[] resumable = running.ToArray();
            foreach (MonoBehaviour b in live)
            {
                if (b.isEnabled && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.isEnabled && b.started) Call(b, "Update");
            }
            foreach (Coroutine routine in resumable)
            {
                if (!routine.done && routine.Ready()) routine.Advance();
            }
            running.RemoveAll(r => r.done);
            FlushDestroyed();
            pressedKeys.Clear();
        }

        private static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object target = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(target);
            }
        }

        /// <summary>
        /// Destroys every object and restores the engine's starting state.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in Roots) DestroyNow(root);
            running.Clear();
            destroyQueue.Clear();
            pendingKeys.Clear();
            SceneManager.Reset();
            Time.timeScale = 1f;
            Input.mousePosition = Input.centre;
            QuitRequested = false;
            Keyboard.current = new Keyboard();
        }

        internal static void Call(MonoBehaviour target, string message)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                           BindingFlags.DeclaredOnly;
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            try
            {
                // A Start declared as IEnumerator is only called here, which builds the iterator
                // without running its body, whereas Unity runs such a Start as a coroutine.
                method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Propagate(GameObject go, bool active)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (active) b.Activate();
                else b.Deactivate();
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Propagate(child.gameObject, active);
            }
        }

        /// <summary>
        /// Awake and OnEnable for the components that a build left waiting, in creation order.
        /// </summary>
        internal static void ActivatePending()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) b.Activate();
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is Component component)
            {
                if (component is MonoBehaviour b)
                {
                    b.Deactivate();
                    behaviours.Remove(b);
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }

            var go = (GameObject)target;
            if (go.activeInHierarchy) Propagate(go, false);
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            go.transform.SetParent(null);
            foreach (Component c in go.components.ToArray()) DestroyNow(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutine.Advance();
            if (!coroutine.done) running.Add(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Copies the whole hierarchy; serialized fields that referred inside the original, alone or
        /// in arrays, point at the copies.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            bool outer = building;
            building = true;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(original, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component)) continue;
                for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                            BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                        if (serialized && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)))
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                    }
                }
            }
            building = outer;
            if (!outer) ActivatePending();
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.activeSelf = source.activeSelf;
            go.transform.SetParent(parent);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy)) return copy;
            // Only arrays of Object are rebuilt. Other arrays, lists and serialized objects stay
            // the same instance in clone and original, whereas Unity's Instantiate gives the clone
            // its own copies.
            if (!(value is Object[] array)) return value;
            var mapped = (Object[])array.Clone();
            for (int i = 0; i < mapped.Length; i++) mapped[i] = (Object)Remap(array[i], map);
            return mapped;
        }
    }

    public static class Time
    {
        internal static double now, realNow;

        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// A running routine: nested IEnumerators run inside it; it resumes each frame after Update once
    /// what it yielded is over.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private object wait;
        private double until;

        internal bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds _: return Time.now >= until;
                case WaitForSecondsRealtime _: return Time.realNow >= until;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        internal void Advance()
        {
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (wait is WaitForSeconds scaled) until = Time.now + scaled.seconds;
                if (wait is WaitForSecondsRealtime real) until = Time.realNow + real.seconds;
                return;
            }
            done = true;
        }
    }

    /// <summary>
    /// Unity's LogType also has Assert, between Error and Warning, so these members carry different
    /// numeric values than Unity's.
    /// </summary>
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);

        public static void LogWarning(object message) => Write(LogType.Warning, message);

        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// This only sets the flag the hosting loop checks, whereas Unity's Quit shuts down a built
        /// player and is ignored in the editor.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;

        /// <summary>
        /// The stack trace argument is always empty here, whereas Unity passes the trace text for
        /// log types that have stack traces enabled.
        /// </summary>
        internal static void Raise(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which reports the current window or display size;
        /// Input.centre is built from these values.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Input
    {
        internal static readonly Vector3 centre = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);

        public static Vector3 mousePosition { get; internal set; } = centre;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// Scenes are builders that the hosting program registers by name; a load happens before the next
    /// frame and destroys every object that DontDestroyOnLoad does not keep.
    /// </summary>
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static string active = "", pending;

        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        public static void LoadScene(string sceneName) => pending = sceneName;

        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void Reset()
        {
            active = "";
            pending = null;
        }

        internal static bool LoadPending()
        {
            if (pending == null) return false;
            string sceneName = pending;
            pending = null;
            if (!scenes.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded: it is not registered.");
                return false;
            }
            foreach (GameObject root in Host.Roots)
            {
                if (!root.keptOnLoad) Host.DestroyNow(root);
            }
            active = sceneName;
            Host.building = true;
            try
            {
                build();
            }
            finally
            {
                Host.building = false;
            }
            Host.ActivatePending();
            return true;
        }
    }
}
