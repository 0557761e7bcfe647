// Stand-in for the Unity engine's objects and its player loop: the members that the game's scripts
// call, run in the order Unity's player runs them. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Takes effect at once, sending OnDestroy to awoken behaviours and destroying the children
        /// too; Unity destroys at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                GameObject.all.Remove(gameObject);
                foreach (Component component in gameObject.components)
                {
                    if (component is MonoBehaviour { awoken: true } behaviour)
                    {
                        PlayerLoop.Send(behaviour, "OnDestroy");
                    }
                    component.destroyed = true;
                }
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
            }
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            Component[] found = GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
            Object[] result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag: no OnEnable or OnDisable is sent, and a first activation wakes
        /// components on the next Run, not during the call as in Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            // No Awake here, unlike Unity, which wakes a component of an active object during
            // AddComponent; it waits for the next PlayerLoop.Run.
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public static GameObject Find(string name) => all.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 eulerAngles { get; private set; }

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Adds the angles and wraps each into 0 up to 360, so 350 + 20 gives 10; Unity rotates in
        /// local space, so turning on several axes can end at other angles.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            Vector3 sum = eulerAngles + eulers;
            eulerAngles = new Vector3(Wrap(sum.x), Wrap(sum.y), Wrap(sum.z));
        }

        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.StartCoroutine(this, routine);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// Host-facing: Unity's player runs its frames itself; here the host calls Run for each frame.
    /// Awake for each component of an active object, all before any Start; Start before the first
    /// Update; Update; then the coroutines, and last those waiting for the end of the frame.
    /// OnDestroy when an awoken component's object is destroyed.
    /// </summary>
    public static class PlayerLoop
    {
        class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
            public float until;
            public bool endOfFrame;
        }

        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frameCount;

        public static void Run(float seconds)
        {
            frameCount++;
            Input.BeginFrame();
            SceneManager.LoadPending();
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Send("Awake", b => !b.awoken, b => b.awoken = true);
            Send("Start", b => b.awoken && !b.started, b => b.started = true);
            Send("Update", b => b.started, b => { });
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.endOfFrame && coroutine.frame < frameCount && Time.time >= coroutine.until)
                {
                    Resume(coroutine);
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.endOfFrame)
                {
                    Resume(coroutine);
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
        }

        static void Resume(Coroutine coroutine)
        {
            if (coroutine.owner.destroyed || !coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.frame = frameCount;
            coroutine.until = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            coroutine.endOfFrame = coroutine.routine.Current is WaitForEndOfFrame;
        }

        static void Send(string message, Func<MonoBehaviour, bool> due, Action<MonoBehaviour> mark)
        {
            MonoBehaviour[] behaviours = GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(due).ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.destroyed)
                {
                    continue;
                }
                mark(behaviour);
                Send(behaviour, message);
            }
        }

        internal static void Send(MonoBehaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                messages[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            method?.Invoke(behaviour, null);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        static KeyCode? pressed, down;

        /// <summary>
        /// One key per frame: a second PressKey before a frame replaces the first, where Unity
        /// tracks each key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down == key;

        /// <summary>Host-facing: the user presses a key; it is down during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            pressed = key;
        }

        internal static void BeginFrame()
        {
            down = pressed;
            pressed = null;
        }
    }
}
