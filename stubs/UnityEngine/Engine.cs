// Stand-in for the Unity engine: the player loop (life cycle, coroutines, frames, scene loads) and
// the handle through which the host drives it. Engine is not part of the engine's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int loading;
        internal static string activeScene, pendingScene;

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The live objects of the scene and of those kept with DontDestroyOnLoad.</summary>
        public static IEnumerable<GameObject> Objects => objects.ToArray();

        /// <summary>Registers what builds a scene; its objects wake once the whole scene is built.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>A type of the engine or of the scripts, by its class name.</summary>
        public static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(Engine).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name)
            ?? throw new ArgumentException("Unknown type " + name);

        /// <summary>Runs one frame: starts, updates, coroutines, then destroys and the scene load.</summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // realtimeSinceStartup advances by the host's unscaled frame time rather than by the
            // wall clock as in Unity, so WaitForSecondsRealtime waits on simulated time.
            Time.realtimeSinceStartup += deltaTime;

            MonoBehaviour[] live = objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in live)
            {
                if (behaviour && behaviour.enabledNow && !behaviour.started)
                {
                    behaviour.started = true;
                    if (Send(behaviour, "Start") is IEnumerator routine) behaviour.StartCoroutine(routine);
                }
            }
            foreach (MonoBehaviour behaviour in live)
            {
                if (behaviour && behaviour.enabledNow && behaviour.started) Send(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                // A routine ends with its object's destruction or deactivation.
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy || (coroutine.ready() && !Step(coroutine)))
                    coroutines.Remove(coroutine);
            }

            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in queue) DestroyNow(obj);
            }
            if (pendingScene != null) LoadNow();
        }

        /// <summary>Destroys every object, for a fresh start; scene registrations stay.</summary>
        public static void Reset()
        {
            pendingScene = activeScene = null;
            // A destroyed object's OnDestroy may create others; they go in the next round.
            for (int round = 0; round < 5 && objects.Count > 0; round++)
            {
                foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(root);
            }
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            Time.timeScale = 1;
        }

        private static void LoadNow()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject root in objects.Where(o => o.transform.parent == null && !o.persistent).ToArray()) DestroyNow(root);
            if (!scenes.TryGetValue(scene, out Action build)) throw new ArgumentException("No scene " + scene);
            activeScene = scene;
            loading++;
            build();
            loading--;
            foreach (GameObject obj in objects.ToArray()) Sync(obj, false);
        }

        /// <summary>
        /// Brings each behaviour in line with its object's activity: Awake on the first activation,
        /// OnEnable and OnDisable as it changes.
        /// </summary>
        internal static void Sync(GameObject obj, bool withChildren)
        {
            if (loading > 0 || !obj.inScene || obj.destroyed) return;
            foreach (MonoBehaviour behaviour in obj.GetComponents<MonoBehaviour>())
            {
                if (obj.activeInHierarchy && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
                // No enabled flag is kept, so a behaviour counts as enabled whenever it has awoken
                // and its object is active; Unity also lets a script be disabled on an active
                // object.
                if (behaviour.destroyed || behaviour.enabledNow == (behaviour.awoken && obj.activeInHierarchy)) continue;
                behaviour.enabledNow = !behaviour.enabledNow;
                Send(behaviour, behaviour.enabledNow ? "OnEnable" : "OnDisable");
            }
            if (withChildren)
            {
                foreach (Transform child in obj.transform.children.ToArray()) Sync(child.gameObject, true);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component component in gameObject.components.ToArray()) DestroyNow(component);
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    if (behaviour.enabledNow) Send(behaviour, "OnDisable");
                    if (behaviour.awoken) Send(behaviour, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        internal static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, whereas Unity's Instantiate appends "(Clone)" to
            // it.
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.GetComponent(component.GetType()) ?? copy.AddComponent(component.GetType());
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, map).transform.parent = copy.transform;
            }
            // Serialized fields are copied, with references inside the hierarchy pointing at the copies.
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                    object value = field.GetValue(component);
                    // Values are copied shallowly: an array or list field of the copy is the same
                    // instance as the original's, and references held inside it are not remapped,
                    // whereas Unity's Instantiate builds new collections from the serialized data.
                    field.SetValue(map[component], value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                }
            }
            return copy;
        }

        /// <summary>Moves a coroutine to its next yield; false once it has ended.</summary>
        internal static bool Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            int frame = Time.frameCount;
            float time = Time.time, realtime = Time.realtimeSinceStartup;
            // Any other yielded value, including a Coroutine or a nested IEnumerator, waits a
            // single frame, whereas Unity waits for a yielded Coroutine to finish.
            coroutine.ready = coroutine.routine.Current switch
            {
                WaitForSeconds wait => () => Time.time >= time + wait.seconds,
                WaitForSecondsRealtime wait => () => Time.realtimeSinceStartup >= realtime + wait.seconds,
                AsyncOperation operation => () => operation.isDone,
                _ => () => Time.frameCount > frame,
            };
            return true;
        }

        /// <summary>Calls a life-cycle method found by name, private or public; errors are logged.</summary>
        private static object Send(MonoBehaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                messages[(type, message)] = method;
            }
            try
            {
                return method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
