// Stand-in for the Unity engine: the frame loop, scenes and the editor's part, driven by the host
// program that builds the scenes in code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Scene builders by name, and the project's layer names by index.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<string> layers = new List<string> { "Default" };

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string activeScene;
        internal static string pendingScene;
        internal static int frameCount;

        internal static void Register(Component component)
        {
            if (component is Collider2D collider)
            {
                colliders.Add(collider);
            }
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
            }
        }

        // Drops the current scene's objects and builds the named one; static fields survive.
        public static void Open(string scene)
        {
            objects.Clear();
            colliders.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Physics2D.Reset();
            activeScene = scene;
            pendingScene = null;
            scenes[scene]();
        }

        // An editor frame: Start and Update of the behaviours marked ExecuteInEditMode.
        public static void EditFrame()
        {
            Application.isPlaying = false;
            foreach (MonoBehaviour behaviour in Live().Where(b => b.GetType().IsDefined(typeof(ExecuteInEditModeAttribute))))
            {
                if (!behaviour.startedInEditMode)
                {
                    behaviour.startedInEditMode = true;
                    Send(behaviour, "Start");
                }
                Send(behaviour, "Update");
            }
        }

        // A played frame in Unity's order.
        public static void Frame()
        {
            Application.isPlaying = true;
            // Frame and AddComponent send no Awake or OnEnable, unlike Unity, which calls Awake
            // when a component is created; Start reaches each live behaviour on its first played
            // frame.
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Live())
            {
                // FixedUpdate runs exactly once a frame here, unlike Unity, which runs it zero or
                // more times per frame to keep a fixed timestep.
                Send(behaviour, "FixedUpdate");
            }
            Physics2D.Step();
            foreach (MonoBehaviour behaviour in Live())
            {
                Send(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                coroutine.Step();
            }
            coroutines.RemoveAll(c => c.done);
            frameCount++;
            if (pendingScene != null)
            {
                Open(pendingScene);
            }
        }

        // Selecting an object in the editor draws its gizmos.
        public static void DrawGizmos(GameObject gameObject)
        {
            Send(gameObject, "OnDrawGizmosSelected");
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return behaviours.ToArray().Where(b => b.enabled && b.gameObject.active);
        }

        internal static void Send(GameObject gameObject, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(behaviour, message, args);
            }
        }

        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // The load happens at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}
