// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, coroutines, Time) and the host-side frame loop. Nothing is rendered or
// simulated: Engine.Frame does what Unity's player loop does for the plugin and the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Every object that is not destroyed, in creation order.</summary>
        internal static readonly List<Object> Live = new();

        private bool _destroyed;

        protected Object()
        {
            Live.Add(this);
        }

        public virtual string name { get; set; }

        /// <summary>Immediate, where Unity waits for the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }

            if (obj is GameObject gameObject)
            {
                foreach (var component in gameObject.Components.ToList())
                {
                    Destroy(component);
                }
            }
            else if (obj is Component component)
            {
                if (component is Behaviour { enabled: true })
                {
                    component.Message("OnDisable");
                }

                component.Message("OnDestroy");
                component.gameObject.Components.Remove(component);
            }

            obj._destroyed = true;
            Live.Remove(obj);
        }

        // A destroyed object reads as null, as it does in Unity.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => !IsNull(obj);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        private static bool IsNull(Object obj) => obj is null || obj._destroyed;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new();

        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// This Transform is not a Component or an Object, unlike Unity's, and it is not in the
        /// Components list.
        /// </summary>
        public Transform transform { get; } = new Transform();

        /// <summary>Calls Awake (and OnEnable) at once, as Unity does.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Components.Add(component);
            component.Message("Awake");
            if (component is Behaviour { enabled: true })
            {
                component.Message("OnEnable");
            }

            return component;
        }

        public T GetComponent<T>() where T : Component => Components.OfType<T>().FirstOrDefault();
    }

    /// <summary>Position and facing only; there is no hierarchy.</summary>
    public sealed class Transform
    {
        public Vector3 position { get; set; }

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        /// <summary>
        /// Calls a Unity message (Awake, Update, OnGUI...) by name. An exception is logged and
        /// the loop goes on, as Unity does.
        /// </summary>
        internal void Message(string message)
        {
            for (var type = GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method == null)
                {
                    continue;
                }

                try
                {
                    method.Invoke(this, null);
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine($"[Error  : Unity Log] {e.InnerException}");
                }

                return;
            }
        }
    }

    public sealed class Rigidbody : Component
    {
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }

                _enabled = value;
                Message(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public sealed class Coroutine
    {
        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }

        internal MonoBehaviour Owner { get; }

        internal IEnumerator Routine { get; }

        internal float ResumeAt { get; set; }
    }

    public sealed class WaitForSeconds
    {
        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        internal float Seconds { get; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<Coroutine> Running = new();

        /// <summary>Runs the routine to its first yield at once, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StepAll()
        {
            foreach (var coroutine in Running.ToList())
            {
                if (coroutine.Owner == null)
                {
                    Running.Remove(coroutine);
                }
                else if (Time.time >= coroutine.ResumeAt)
                {
                    Step(coroutine);
                }
            }
        }

        private static void Step(Coroutine coroutine)
        {
            if (!coroutine.Routine.MoveNext())
            {
                Running.Remove(coroutine);
                return;
            }

            // Anything but WaitForSeconds resumes on the next frame.
            coroutine.ResumeAt = coroutine.Routine.Current is WaitForSeconds wait ? Time.time + wait.Seconds : 0f;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float deltaTime { get; private set; }

        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            deltaTime = step;
            time += step;
            unscaledTime += step;
            frameCount++;
        }
    }

    /// <summary>
    /// Host-side player loop (not Unity's API): the example and the tests drive the world with it.
    /// </summary>
    public static class Engine
    {
        /// <summary>Seconds of game time one frame lasts.</summary>
        public const float Step = 0.05f;

        public static void Frame()
        {
            Time.Advance(Step);
            foreach (var behaviour in Enabled())
            {
                behaviour.Message("Update");
            }

            MonoBehaviour.StepAll();
            GUI.BeginFrame();
            foreach (var behaviour in Enabled())
            {
                behaviour.Message("OnGUI");
            }

            GUI.EndFrame();
            Keyboard.current.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (var t = 0f; t < seconds; t += Step)
            {
                Frame();
            }
        }

        /// <summary>Destroys every object, so a new world starts empty.</summary>
        public static void Reset()
        {
            foreach (var obj in Object.Live.OfType<GameObject>().ToList())
            {
                Object.Destroy(obj);
            }

            MonoBehaviour.Running.Clear();
        }

        /// <summary>Live objects of a type, in creation order.</summary>
        public static List<T> Find<T>() where T : Object => Object.Live.OfType<T>().ToList();

        private static List<Behaviour> Enabled() => Object.Live.OfType<Behaviour>().Where(b => b.enabled).ToList();
    }

    public static class Resources
    {
        /// <summary>
        /// Only live objects are returned, while Unity also lists inactive objects and loaded
        /// assets.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.Find<T>().ToArray();
    }

    /// <summary>
    /// Texture is not a UnityEngine.Object here, unlike Unity's, so it cannot be destroyed or found
    /// through Engine.Find.
    /// </summary>
    public class Texture
    {
    }

    public sealed class Texture2D : Texture
    {
        private readonly Color[,] _pixels;

        public Texture2D(int width, int height)
        {
            _pixels = new Color[width, height];
        }

        public void SetPixel(int x, int y, Color color) => _pixels[x, y] = color;

        /// <summary>
        /// Apply does nothing here, while Unity uploads the set pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public sealed class Font : Object
    {
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, while Unity reports the actual window or display size.
        /// </summary>
        public static int width => 1920;

        public static int height => 1080;
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        /// <summary>
        /// The cursor settings are only stored here, while Unity shows, hides or locks the real
        /// cursor.
        /// </summary>
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }
    }
}
