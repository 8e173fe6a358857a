// Stand-in for the Unity engine: objects, components, input, time, gizmos and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object o)
        {
            // Only null reads false in this stub, unlike Unity, where a destroyed object also
            // reads false.
            return (object)o != null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        // Components of the live active objects, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.active).SelectMany(o => o.components).OfType<T>().ToArray();
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool active = true;
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.name = name;
            component.gameObject = this;
            components.Add(component);
            Engine.Register(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            // Matches the exact name only, unlike Unity, where a name containing slashes is taken
            // as a path through the hierarchy.
            return Engine.objects.FirstOrDefault(o => o.active && o.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    // Nothing has a parent here, so the local position is the position.
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;

        public Vector3 localPosition
        {
            get { return position; }
            set { position = value; }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal bool startedInEditMode;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        // The engine's log.
        public static void print(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditModeAttribute : Attribute { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first Camera found, whatever its tag, unlike Unity, which returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
    }

    // Parameters are kept so that they can be read back; a trigger reads as a bool that stays set.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetBool(string name, bool value) { parameters[name] = value ? 1 : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = 1; }
        public bool GetBool(string name) { return GetFloat(name) != 0; }
        public float GetFloat(string name) { return parameters.GetValueOrDefault(name); }
    }

    public class SpriteRenderer : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    // A blank placeholder: only a name.
    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public readonly string text;

        public TextAsset(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 0.02 seconds every frame, unlike Unity, where deltaTime follows the real frame
        /// time outside FixedUpdate.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get { return Engine.frameCount * deltaTime; } }
    }

    public enum KeyCode { R }

    // The host says what is held each frame; a button is down on the frame on which it became held.
    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> held = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>();

        public static void Hold(Dictionary<string, float> axisValues, IEnumerable<string> buttons)
        {
            axes = axisValues;
            down = new HashSet<string>(buttons.Except(held));
            held = new HashSet<string>(buttons);
        }

        public static void Release()
        {
            held.Clear();
        }

        /// <summary>
        /// Returns the raw value, unlike Unity, where GetAxis on keyboard axes eases toward the raw
        /// value over time.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName) { return axes.GetValueOrDefault(axisName); }
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
    }

    // Draws by printing each shape with its colour.
    public static class Gizmos
    {
        public static Color color;

        public static void DrawCube(Vector3 center, Vector3 size)
        {
            Console.WriteLine("cube " + center + " size " + size + " " + color);
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
            Console.WriteLine("sphere " + center + " radius " + radius + " " + color);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float start;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Runs its routine up to each yield: null resumes on the next frame, WaitForSeconds once that
    // time has passed, a Coroutine once that one has ended.
    public sealed class Coroutine : YieldInstruction
    {
        readonly IEnumerator routine;
        object wait;
        int yieldFrame = -1;
        Coroutine waiter;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        bool Ready()
        {
            if (wait is WaitForSeconds seconds)
            {
                return Time.time - seconds.start >= seconds.seconds - 0.0001f;
            }
            if (wait is Coroutine other)
            {
                return other.done;
            }
            return Engine.frameCount > yieldFrame;
        }

        internal void Step()
        {
            while (!done && Ready())
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    waiter?.Step();
                    return;
                }
                wait = routine.Current;
                yieldFrame = Engine.frameCount;
                if (wait is WaitForSeconds seconds)
                {
                    seconds.start = Time.time;
                }
                else if (wait is Coroutine other)
                {
                    other.waiter = this;
                }
            }
        }
    }
}
