// Stand-in for the Unity engine, not Unity itself: the frame loop, time, input, triggers, timers
// and scene loading that the scripts in src/ rely on. Engine is the host's side: the program that
// loads the scripts registers its scenes, passes keys and runs the frames through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame lasts a fixed 1/60 second times timeScale, where Unity measures the real time
        /// between frames.
        /// </summary>
        private const float frameTime = 1f / 60;

        // Set by Application.Quit, read by the host
        public static bool quitCalled;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<(double due, Object target, string method)> timers = new List<(double, Object, string)>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static double clock;
        private static bool inFrame;
        private static string sceneToLoad;

        public static void registerScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // The key counts as pressed, or released, during the next frame
        public static void press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static void release(KeyCode key)
        {
            released.Add(key);
        }

        public static void runFrame()
        {
            inFrame = true;
            Time.deltaTime = frameTime * Time.timeScale;
            clock += Time.deltaTime;
            Time.time = (float)clock;
            Input.down.UnionWith(pressed);
            Input.up.UnionWith(released);
            pressed.Clear();
            released.Clear();

            startNew();

            // Physics stops while time is stopped
            if (Time.deltaTime > 0)
            {
                // Here any two overlapping circles get trigger messages, while Unity 2D sends them
                // only when at least one collider of the pair has a Rigidbody2D.
                checkTriggers();
            }

            foreach (GameObject obj in objects.ToArray())
            {
                foreach (Component component in obj.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && behaviour.started && !behaviour.destroyed && obj.activeSelf)
                    {
                        call(behaviour, "Update");
                    }
                }
            }

            runTimers();
            Input.down.Clear();
            Input.up.Clear();
            inFrame = false;

            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                loadScene(name);
            }
        }

        // Behaviours added since the last frame get Awake, all of them, then Start
        private static void startNew()
        {
            // Awake waits for the next frame here, while Unity calls Awake inside AddComponent
            // when the object is active.
            List<MonoBehaviour> ready = starting.FindAll(behaviour => behaviour.gameObject.activeSelf);
            starting.RemoveAll(ready.Contains);

            foreach (MonoBehaviour behaviour in ready)
            {
                if (!behaviour.destroyed)
                {
                    call(behaviour, "Awake");
                }
            }

            foreach (MonoBehaviour behaviour in ready)
            {
                if (!behaviour.destroyed)
                {
                    call(behaviour, "Start");
                    behaviour.started = true;
                }
            }
        }

        // Colliders are circles: each pair that overlaps gets Enter, then Stay each frame, then Exit
        private static void checkTriggers()
        {
            List<Collider2D> colliders = new List<Collider2D>();

            foreach (GameObject obj in objects)
            {
                if (obj.activeSelf)
                {
                    colliders.AddRange(obj.components.OfType<Collider2D>());
                }
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();

            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    float reach = colliders[i].radius + colliders[j].radius;

                    if (Vector3.Distance(colliders[i].transform.position, colliders[j].transform.position) < reach)
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }

            foreach ((Collider2D, Collider2D) pair in touching)
            {
                if (!now.Contains(pair))
                {
                    trigger(pair, "OnTriggerExit2D");
                }
            }

            foreach ((Collider2D, Collider2D) pair in now)
            {
                trigger(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            touching = now;
        }

        // Each side's behaviours get the other side's collider, unless either is gone or inactive
        private static void trigger((Collider2D a, Collider2D b) pair, string message)
        {
            if (live(pair.a) && live(pair.b))
            {
                send(pair.a.gameObject, message, pair.b);
            }

            if (live(pair.a) && live(pair.b))
            {
                send(pair.b.gameObject, message, pair.a);
            }
        }

        private static bool live(Collider2D collider)
        {
            return !collider.destroyed && collider.gameObject.activeSelf;
        }

        internal static void send(GameObject obj, string method, params object[] args)
        {
            foreach (Component component in obj.components.ToArray())
            {
                if (component is MonoBehaviour && !component.destroyed)
                {
                    call(component, method, args);
                }
            }
        }

        // Calls the named method if the object has one, private ones included
        private static void call(Object target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // A method of null destroys the target
        internal static void schedule(float delay, Object target, string method)
        {
            timers.Add((clock + delay, target, method));
        }

        private static void runTimers()
        {
            foreach ((double due, Object target, string method) timer in timers.Where(t => t.due <= clock).OrderBy(t => t.due).ToList())
            {
                timers.Remove(timer);

                if (timer.target.destroyed)
                {
                    continue;
                }

                if (timer.method == null)
                {
                    destroy(timer.target);
                }

                else
                {
                    call(timer.target, timer.method);
                }
            }
        }

        internal static void destroy(Object obj)
        {
            // Destruction takes effect at once here, so the object compares equal to null during
            // the same frame. Unity delays it until after the current Update loop.
            obj.destroyed = true;

            if (obj is GameObject gameObject)
            {
                objects.Remove(gameObject);

                foreach (Component component in gameObject.components)
                {
                    component.destroyed = true;
                }
            }

            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        // Within a frame the scene is loaded at its end; every object of the old scene is destroyed
        internal static void loadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            }

            // Outside a frame this replaces the scene at once, whereas Unity's LoadScene loads the
            // scene in the next frame.
            if (inFrame)
            {
                sceneToLoad = name;
                return;
            }

            foreach (GameObject obj in objects.ToArray())
            {
                destroy(obj);
            }
            starting.Clear();
            timers.Clear();
            touching.Clear();
            build();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;

        // Scaled seconds since the start
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these ten keys exist, numbered from 0 in this order, unlike the values of Unity's
        /// KeyCode.
        /// </summary>
        Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, W, A, S, D
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            // Unity closes the running player, while this stub only sets the flag that the host
            // reads.
            Engine.quitCalled = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.loadScene(sceneName);
        }
    }
}
