// Stand-in for the game engine (UnityEngine): scene objects, components, behaviours and the frame
// loop that calls them. It draws nothing; the example host and the tests drive its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of what the engine keeps: a name, and the mark that keeps an object across scene loads.
    /// </summary>
    public class Object
    {
        public string name { get; set; } = string.Empty;

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject obj = target as GameObject ?? ((Component)target).gameObject;
            obj.isKept = true;
        }

        /// <summary>
        /// Every component of type T on an active object of the loaded scenes.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.objects.Where(obj => obj.activeSelf).SelectMany(obj => obj.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal bool isKept;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "")
        {
            this.name = name;
            EngineLoop.objects.Add(this);
            AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// A Transform added later (a RectTransform) takes the place of the first. A behaviour added
        /// to an active object wakes at once; on an inactive one it wakes when the object is shown.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            if (component is Transform newTransform)
            {
                components.Remove(transform);
                transform = newTransform;
            }
            components.Add(component);

            if (activeSelf && component is MonoBehaviour behaviour)
            {
                behaviour.Wake();
                behaviour.Call("OnEnable");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;

            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (value) behaviour.Wake();
                behaviour.Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }

        public void SetParent(Transform parent)
        {
            this.parent = parent;
        }
    }

    public class RectTransform : Transform
    {
    }

    /// <summary>
    /// A script. The engine calls its Awake, OnEnable, Start, Update, OnDisable and OnDestroy by
    /// name, whatever their access, as the real engine does.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool isAwake;
        internal bool isStarted;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal void Wake()
        {
            if (isAwake) return;
            isAwake = true;
            Call("Awake");
        }

        internal object Call(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            return method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>
    /// A running coroutine. It resumes on the frame after `yield return null`, once the scaled clock
    /// has passed a WaitForSeconds, or once a nested coroutine has ended.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool isDone;
        private int yieldFrame;
        private float resumeTime;
        private Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool IsReady
        {
            get { return !isDone && EngineLoop.frame > yieldFrame && Time.time >= resumeTime && (waitFor == null || waitFor.isDone); }
        }

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                isDone = true;
                return;
            }
            yieldFrame = EngineLoop.frame;
            waitFor = routine.Current as Coroutine;
            resumeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// The engine's own loop, which the host drives: one call of Frame is one frame.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static int frame;
        internal static string sceneToLoad;

        /// <summary>
        /// Builds a scene by name when the game loads one.
        /// </summary>
        public static Action<string> sceneBuilder;

        public static bool hasQuit { get; internal set; }

        /// <summary>
        /// Holds the key down during the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        /// <summary>
        /// Advances the clocks by step seconds of real time, calls Start on behaviours not started
        /// yet, Update on active ones, resumes coroutines, then loads the scene that was asked for.
        /// </summary>
        public static void Frame(float step)
        {
            frame++;
            Time.Advance(step);

            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                if (behaviour.isStarted) continue;
                behaviour.isStarted = true;
                if (behaviour.Call("Start") is IEnumerator routine) behaviour.StartCoroutine(routine);
            }
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                if (behaviour.gameObject.activeSelf) behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.IsReady) coroutine.Step();
            }
            coroutines.RemoveAll(coroutine => coroutine.isDone);
            keysDown.Clear();

            if (sceneToLoad != null) LoadScene();
        }

        /// <summary>
        /// Drops every object and coroutine, kept ones too, and sets the clocks back to zero.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            keysDown.Clear();
            sceneToLoad = null;
            hasQuit = false;
            Time.Reset();
        }

        private static MonoBehaviour[] ActiveBehaviours()
        {
            return Object.FindObjectsOfType<MonoBehaviour>();
        }

        private static void LoadScene()
        {
            string scene = sceneToLoad;
            sceneToLoad = null;

            foreach (GameObject obj in objects.Where(obj => !obj.isKept).ToArray())
            {
                foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>())
                {
                    if (behaviour.isAwake) behaviour.Call("OnDestroy");
                }
                objects.Remove(obj);
            }
            coroutines.RemoveAll(coroutine => !objects.Contains(coroutine.owner.gameObject));

            sceneBuilder?.Invoke(scene);
        }
    }
}
