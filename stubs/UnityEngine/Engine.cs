// Stand-in for the game engine's (Unity's) runtime: the frame loop that the host drives one frame at
// a time, scenes, coroutines, Invoke, Time, Input, Debug, Application, PlayerPrefs and
// SceneManager. The engine itself cannot be had here; this runs the scripts as it would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it registers the scenes in build order, loads one and runs
    /// frames, 30 a second, with the input it sets for them.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame is this fixed slice of scaled time, so deltaTime is timeScale / 30, about
        /// 0.0333 seconds at timeScale 1, whereas Unity measures how long each frame really took.
        /// </summary>
        public const int FramesPerSecond = 30;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        static int frame;
        static int? pendingScene;

        // Scaled time in double precision, so waits end on the same frame however long the run.
        static double now;
        const double Tolerance = 1e-6;

        internal static Scene activeScene;

        /// <summary>Runs each frame after Update, coroutines and Invoke: tweens and devices.</summary>
        internal static event Action FrameEnded;

        /// <summary>Counts the scenes loaded, so a device can tell a new scene from the last.</summary>
        internal static int SceneLoads { get; private set; }

        public static bool QuitRequested { get; set; }

        public static List<GameObject> SceneObjects => objects.Where(g => !g.destroyed && !g.transform.root.owner.isPrefab).ToList();

        public static void AddScene(string name, Action build) => scenes.Add(new KeyValuePair<string, Action>(name, build));

        public static IEnumerable<string> SceneNames => scenes.Select(s => s.Key);

        /// <summary>A prefab: an object that is not in the scene, for Instantiate to copy.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.isPrefab = true;
            return prefab;
        }

        /// <summary>Loads a scene at once: every object of the last one goes, then its builder runs.</summary>
        public static void LoadScene(string name) => LoadScene(scenes.FindIndex(s => s.Key == name));

        static void LoadScene(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded");
                return;
            }
            foreach (GameObject g in objects.ToArray()) DestroyNow(g);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invocations.Clear();
            toDestroy.Clear();
            activeScene = new Scene(scenes[buildIndex].Key, buildIndex);
            building++;
            try
            {
                scenes[buildIndex].Value();
            }
            finally
            {
                building--;
            }
            SceneLoads++;
            foreach (MonoBehaviour behaviour in behaviours.ToArray()) RefreshBehaviour(behaviour);
        }

        internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;
        internal static void RequestScene(string name) => pendingScene = scenes.FindIndex(s => s.Key == name);

        /// <summary>One frame: Start, triggers, Update, coroutines, Invoke, tweens, destroys, scene loads.</summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = Time.timeScale / FramesPerSecond;
            now += (double)Time.timeScale / FramesPerSecond;
            Time.time = (float)now;

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (Running(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            Physics.SendTriggers();
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (Running(behaviour) && behaviour.started) Call(behaviour, "Update");
            }
            RunCoroutines();
            RunInvocations();
            FrameEnded?.Invoke();
            foreach (Object obj in toDestroy.ToArray()) DestroyNow(obj);
            toDestroy.Clear();
            if (pendingScene.HasValue)
            {
                int index = pendingScene.Value;
                pendingScene = null;
                LoadScene(index);
            }
            Input.Clear();
        }

        /// <summary>Presses a key for one frame and releases it the next.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.down.Add(key);
            Frame();
            Input.up.Add(key);
            Frame();
        }

        /// <summary>One tap on the screen, for one frame.</summary>
        public static void Tap()
        {
            Input.tapped = true;
            Frame();
        }

        static bool Running(MonoBehaviour behaviour) =>
            !behaviour.destroyed && behaviour.enabled && behaviour.awoken && behaviour.gameObject.activeInHierarchy;

        internal static void Register(GameObject gameObject) => objects.Add(gameObject);

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
                RefreshBehaviour(behaviour);
            }
        }

        /// <summary>Awake, OnEnable and OnDisable for the object and its children, after a change.</summary>
        internal static void Refresh(GameObject gameObject)
        {
            if (building > 0 || ReferenceEquals(gameObject, null)) return;
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour) RefreshBehaviour(behaviour);
            }
            foreach (Transform child in gameObject.transform.children.ToArray()) Refresh(child.owner);
        }

        internal static void RefreshBehaviour(MonoBehaviour behaviour)
        {
            if (building > 0 || behaviour.destroyed || ReferenceEquals(behaviour.owner, null)) return;
            bool active = behaviour.owner.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
                if (behaviour.destroyed) return;
                active = behaviour.owner.activeInHierarchy;
            }
            bool enable = active && behaviour.enabled;
            if (enable && !behaviour.onEnableCalled)
            {
                behaviour.onEnableCalled = true;
                Call(behaviour, "OnEnable");
            }
            else if (!enable && behaviour.onEnableCalled)
            {
                behaviour.onEnableCalled = false;
                Call(behaviour, "OnDisable");
            }
            if (!behaviour.owner.activeInHierarchy) StopCoroutines(behaviour);
        }

        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static bool HasMethod(MonoBehaviour behaviour, string name, int parameters) =>
            FindMethod(behaviour.GetType(), name, parameters) != null;

        /// <summary>Calls a message by name; an exception in it is logged and the loop goes on.</summary>
        internal static void Call(MonoBehaviour behaviour, string name, params object[] arguments)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name, arguments.Length);
            if (method == null) return;
            try
            {
                method.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray()) DestroyNow(child.owner);
                // Components are only flagged here, and no OnDisable or OnDestroy is called. Unity
                // sends both to each behaviour it destroys, including those removed when a scene
                // is unloaded.
                foreach (Component component in gameObject.components) component.destroyed = true;
                Transform parent = gameObject.transform.parentTransform;
                if (!ReferenceEquals(parent, null)) parent.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
            }
            else if (obj is Component component && !ReferenceEquals(component.owner, null))
            {
                component.owner.components.Remove(component);
            }
            obj.destroyed = true;
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            building++;
            GameObject copy;
            try
            {
                copy = Copy(original, null, copies);
            }
            finally
            {
                building--;
            }
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            foreach (Object made in copies.Values)
            {
                if (made is Component component && !(made is Transform)) Remap(component, copies);
            }
            Refresh(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.active = original.active;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            if (!ReferenceEquals(parent, null))
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component component in original.components)
            {
                if (component is Transform) continue;
                Component made = (Component)component.ShallowCopy();
                made.owner = copy;
                made.OnCloned();
                copy.components.Add(made);
                copies[component] = made;
                if (made is MonoBehaviour behaviour) behaviours.Add(behaviour);
            }
            foreach (Transform child in original.transform.children) Copy(child.owner, copy.transform, copies);
            return copy;
        }

        /// <summary>References into the copied hierarchy point at the copies; lists are copied.</summary>
        static void Remap(Component component, Dictionary<Object, Object> copies)
        {
            for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Object obj && copies.TryGetValue(obj, out Object made))
                    {
                        field.SetValue(component, made);
                    }
                    else if (value is IList list && value.GetType().IsGenericType)
                    {
                        IList copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list) copy.Add(item is Object o && copies.TryGetValue(o, out Object m) ? m : item);
                        field.SetValue(component, copy);
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            coroutine.frame = frame;
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogException(e);
                return;
            }
            // Only WaitForSeconds delays a coroutine. Any other yielded value, a Coroutine
            // included, resumes on the next frame, whereas Unity waits for a yielded coroutine to
            // finish.
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? now + wait.seconds : double.NegativeInfinity;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.frame < frame && now + Tolerance >= coroutine.resumeAt) Step(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (ReferenceEquals(coroutine.owner, owner)) coroutine.done = true;
            }
        }

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public float repeatRate;
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float repeatRate) =>
            invocations.Add(new Invocation { owner = owner, method = method, time = now + time, repeatRate = repeatRate });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invocations.RemoveAll(i => ReferenceEquals(i.owner, owner) && i.method == method);

        static void RunInvocations()
        {
            foreach (Invocation invocation in invocations.ToArray())
            {
                if (invocation.owner.destroyed)
                {
                    invocations.Remove(invocation);
                }
                else if (now + Tolerance >= invocation.time && invocations.Contains(invocation))
                {
                    invocation.time += invocation.repeatRate;
                    Call(invocation.owner, invocation.method);
                }
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    /// <summary>Waits in scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        Return,
        Escape,
        Space,
        A,
        I,
        S,
        JoystickButton0
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>The input the host sets for one frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static bool tapped;

        internal static void Clear()
        {
            down.Clear();
            up.Clear();
            tapped = false;
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Only a tap set by the host counts, and only as button 0, so other buttons never report a
        /// press, unlike Unity, which reports each real mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && tapped;
        public static int touchCount => tapped ? 1 : 0;
        /// <summary>
        /// The index is ignored and every touch reports Began, whereas Unity returns the touch at
        /// that index with its own phase.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began };
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) =>
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + Environment.NewLine
                + (exception.StackTrace ?? string.Empty).Split('\n')[0]);
    }

    public static class Application
    {
        /// <summary>
        /// Nothing here reads this: frames come at the fixed FramesPerSecond whatever it is set to,
        /// while Unity tries to run at this rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Tells the host to stop.</summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    /// <summary>Kept in a small file, as on a device: PLAYERPREFS names it, else playerprefs.txt.</summary>
    public static class PlayerPrefs
    {
        static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS") is string path && path != "" ? path : "playerprefs.txt";

        static Dictionary<string, string> Load()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (!File.Exists(Path)) return values;
            foreach (string line in File.ReadAllLines(Path))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
            return values;
        }

        static void Save(Dictionary<string, string> values) =>
            File.WriteAllLines(Path, values.Select(pair => pair.Key + "\t" + pair.Value));

        public static string GetString(string key) => Load().TryGetValue(key, out string value) ? value : string.Empty;

        /// <summary>
        /// Each set rereads and rewrites the whole file at once, whereas Unity keeps values in
        /// memory and writes them on PlayerPrefs.Save or at quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> values = Load();
            values[key] = value;
            Save(values);
        }

        public static void DeleteAll() => Save(new Dictionary<string, string>());
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }

        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }

    /// <summary>Loads happen at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
        public static Scene GetActiveScene() => Engine.activeScene;
    }
}
