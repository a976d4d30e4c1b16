// Stand-in for the Unity engine: its frame loop and life cycle (Awake, Start, Update, coroutines, deferred
// Destroy, copies for Instantiate), Time, Random, PlayerPrefs and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What Unity does between the scripts' calls. The start program runs it frame by frame.</summary>
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static bool loading;
        static readonly List<Routine> routines = new List<Routine>();
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
            public int frame;
        }

        /// <summary>Advances time by deltaTime and runs one frame: a pending scene load, then Start,
        /// Update, coroutines, and the Destroy calls of the frame.</summary>
        public static void RunFrame(float deltaTime)
        {
            SceneManager.LoadPending();
            frame++;
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            List<MonoBehaviour> live = LiveBehaviours().ToList();
            foreach (MonoBehaviour behaviour in live)
            {
                if (!behaviour.started && IsLive(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in live.Where(IsLive)) Call(behaviour, "Update");
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if (routine.frame < frame && Time.now >= routine.resumeAt && !Advance(routine)) routines.Remove(routine);
            }
            foreach (GameObject gameObject in destroyQueue.ToList())
            {
                (gameObject.transform.parent?.children ?? roots).Remove(gameObject.transform);
                // Marks the objects destroyed without calling OnDisable or OnDestroy, which Unity
                // calls on each destroyed behaviour; Unload does the same for a whole scene.
                MarkDestroyed(gameObject.transform);
            }
            destroyQueue.Clear();
        }

        /// <summary>Active objects that are not destroyed, in hierarchy order.</summary>
        internal static IEnumerable<GameObject> ActiveObjects() => Walk(roots);

        static IEnumerable<GameObject> Walk(IEnumerable<Transform> level) =>
            level.Where(transform => transform.gameObject.activeSelf && !transform.destroyed)
                 .SelectMany(transform => Walk(transform.children).Prepend(transform.gameObject));

        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            ActiveObjects().SelectMany(gameObject => gameObject.components).OfType<MonoBehaviour>().Where(IsLive);

        static bool IsLive(MonoBehaviour behaviour) =>
            behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static void Call(Component component, string method) =>
            component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);

        /// <summary>Calls Awake once on each component of gameObject's active hierarchy, disabled ones too.
        /// While a scene is being built, this waits until the whole scene is there.</summary>
        internal static void Awaken(GameObject gameObject)
        {
            if (loading || !gameObject.activeInHierarchy) return;
            foreach (Component component in Walk(new[] { gameObject.transform }).SelectMany(o => o.components).ToList())
            {
                if (component.awoken) continue;
                component.awoken = true;
                Call(component, "Awake");
            }
        }

        internal static void Unload()
        {
            roots.ForEach(MarkDestroyed);
            roots.Clear();
            destroyQueue.Clear();
            routines.Clear();
        }

        static void MarkDestroyed(Transform transform)
        {
            transform.gameObject.destroyed = true;
            transform.gameObject.components.ForEach(component => component.destroyed = true);
            transform.children.ForEach(MarkDestroyed);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Advance(routine)) routines.Add(routine);
        }

        /// <summary>Runs a coroutine to its next yield: null waits for the next frame, WaitForSeconds for its time.</summary>
        static bool Advance(Routine routine)
        {
            if (!routine.body.MoveNext()) return false;
            routine.frame = frame;
            routine.resumeAt = Time.now + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0);
            return true;
        }

        /// <summary>Copies source's hierarchy with its components' fields. References into the hierarchy point
        /// to the copies, lists are new, and listeners added at run time are not copied.</summary>
        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> copies)
        {
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CloneObjects(source, copies, pairs);
            foreach (var (from, to) in pairs)
            {
                for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    // Copies every instance field, including private and non-serialized ones,
                    // whereas Unity's Instantiate copies only serialized fields and leaves the
                    // others at their defaults.
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(to, CopyValue(field.GetValue(from), copies));
                }
            }
            return copy;
        }

        static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> copies, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                var componentCopy = (Component)Activator.CreateInstance(component.GetType());
                componentCopy.gameObject = copy;
                copy.components.Add(componentCopy);
                copies[component] = componentCopy;
                pairs.Add((component, componentCopy));
            }
            foreach (Transform child in source.transform.children)
                CloneObjects(child.gameObject, copies, pairs).transform.SetParent(copy.transform);
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            switch (value)
            {
                case Object original:
                    return copies.TryGetValue(original, out Object copy) ? copy : original;
                case UnityEvent _:
                    return new UnityEvent();
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(CopyValue(item, copies));
                    return listCopy;
                default:
                    return value;
            }
        }
    }

    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>From min up to max, max left out.</summary>
        public static int Range(int min, int max) => source.Next(min, max);
    }

    /// <summary>Kept in a small file in the user's home folder, so values outlive a restart.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");

        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key) => Read().TryGetValue(key, out string value) ? int.Parse(value) : 0;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> all = Read();
            all[key] = value.ToString();
            // Rewrites the whole file on each SetInt, whereas Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting and stores them in a platform location rather than this
            // file.
            File.WriteAllLines(FilePath, all.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting, whereas Unity's Quit also shuts the player down, and Unity ignores
        /// it in the Editor.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }
}
