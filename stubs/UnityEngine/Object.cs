// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy,
// with only the members that the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        private static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        // A destroyed object compares equal to null and tests false, as in the engine.
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!Alive(a) && !Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>Clones the hierarchy with its components and their serialized field values.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            Engine.loading++;
            GameObject copy = Engine.Clone(original as GameObject ?? ((Component)(object)original).gameObject, map);
            copy.transform.parent = parent;
            Engine.loading--;
            Engine.Sync(copy, true);
            return (T)map[original];
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object =>
            (T)FindObjectOfType(typeof(T), includeInactive);

        public static Object FindObjectOfType(Type type, bool includeInactive = false) =>
            Engine.objects.Where(o => includeInactive || o.activeInHierarchy)
                .SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        internal readonly bool inScene;

        public Transform transform { get; }
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject") : this(name, true) { }

        /// <summary>An object out of the scene is an asset, such as a prefab read from a bundle.</summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene) Engine.objects.Add(this);
        }

        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Sync(this, true);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null) AddComponent(required.type);
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            Engine.Sync(this, false);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// A tag that no active object has gives null. This stub keeps no list of defined tags,
        /// unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.GetComponent(type);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledNow, started;

        /// <summary>Runs the routine up to its first yield, then once a frame as its yields allow.</summary>
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            // This runs the routine up to its first yield even on an inactive object, while Unity
            // logs an error and does not start it.
            if (Engine.Step(coroutine)) Engine.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal System.Collections.IEnumerator routine;
        internal MonoBehaviour owner;
        internal Func<bool> ready;
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        /// <summary>
        /// Each transform's rotation is stored on its own and never combined with its parent's,
        /// whereas in Unity rotation is the world rotation derived through the parents.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                // The local position is kept when the parent changes, so the world position moves
                // with the new parent; Unity's parent setter keeps the world position instead.
                parentTransform = value;
                value?.children.Add(this);
                Engine.Sync(gameObject, true);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) child.parent = null;
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;
        }

        /// <summary>This object's components and those of its active descendants.</summary>
        public T[] GetComponentsInChildren<T>() =>
            gameObject.GetComponents<T>()
                .Concat(children.Where(c => c.gameObject.activeSelf).SelectMany(c => c.GetComponentsInChildren<T>()))
                .ToArray();
    }

    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Material : Object { }
    public class MeshRenderer : Component { }
    public class Rigidbody : Component { }
}
