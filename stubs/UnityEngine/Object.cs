// Stand-in for the Unity engine: its object model (Object, GameObject, Component, Transform and the
// behaviours), as far as the game's scripts and the start program use it. Engine.cs runs its life cycle.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>False for null and for destroyed objects, as in Unity.</summary>
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>Copies original's whole GameObject under parent and returns the copy of original.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Engine.Clone(original as GameObject ?? (original as Component).gameObject, copies);
            copy.transform.SetParent(parent);
            Engine.Awaken(copy);
            return (T)copies[original];
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // A Component passed here is ignored in this stub, while Unity's Destroy removes that
            // component from its object.
            if (obj is GameObject gameObject) Engine.destroyQueue.Add(gameObject);
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.ActiveObjects().SelectMany(gameObject => gameObject.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Awaken(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Awaken(this);
        }

        /// <summary>
        /// In this stub only an exact name matches; Unity's GameObject.Find also accepts a '/' path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.ActiveObjects().FirstOrDefault(gameObject => gameObject.name == name);
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        public void SetParent(Transform newParent)
        {
            (parent?.children ?? Engine.roots).Remove(this);
            parent = newParent;
            (parent?.children ?? Engine.roots).Add(this);
        }

        /// <summary>A child by name, or a deeper one by a path such as "Timer/TimerText".</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found.children.FirstOrDefault(child => child.gameObject.name == part);
                if (found == null) return null;
            }
            return found;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
