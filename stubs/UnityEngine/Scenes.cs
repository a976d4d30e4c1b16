// Stand-in for the Unity engine: scenes (UnityEngine.SceneManagement) and pointer events (UnityEngine.EventSystems).
// A scene is built by the code that the start program registers under its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public GameObject[] GetRootGameObjects() => Engine.roots.Select(root => root.gameObject).ToArray();
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;

        /// <summary>For the start program: what builds the scene of that name.</summary>
        public static void AddScene(string name, Action build) => builders[name] = build;

        /// <summary>The scene changes when the frame ends; static fields stay.</summary>
        public static void LoadScene(string name) => pending = name;

        public static Scene GetActiveScene() => new Scene();

        internal static void LoadPending()
        {
            if (pending == null) return;
            Action build = builders[pending];
            pending = null;
            Engine.Unload();
            Engine.loading = true;
            try
            {
                build();
            }
            finally
            {
                Engine.loading = false;
            }
            foreach (Transform root in Engine.roots.ToList()) Engine.Awaken(root.gameObject);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}
