// Stand-in for Unity: the engine's own loop. It wakes objects in Unity's order (Awake and OnEnable, Start before
// the first update, OnDisable, OnDestroy), runs frames of FixedUpdate, physics and Update, coroutines, Invoke, the
// continuations of `await` on the main thread, deferred Destroy, scene loads and the input that the start feeds.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The scene builders, by scene name.</summary>
        public static readonly Dictionary<string, Action> scenes = new();
        public static string scene;
        public static bool quit;

        internal static readonly List<GameObject> roots = new();
        internal static readonly HashSet<GameObject> kept = new();
        internal static string pendingScene;
        static bool loading;
        static readonly List<Routine> routines = new();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new();
        static readonly List<Object> destroyQueue = new();
        static readonly FrameContext context = new();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new();
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float until;
            public int frame;
        }

        class FrameContext : SynchronizationContext
        {
            public readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new();
            public override void Post(SendOrPostCallback callback, object state) => posted.Enqueue((callback, state));
        }

        /// <summary>Every object of the scene and the kept ones, in order; prefabs are not among them.</summary>
        public static IEnumerable<GameObject> Objects()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject go in Tree(root))
                    yield return go;
        }

        static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToArray().SelectMany(child => Tree(child.gameObject)));

        static List<Component> running;

        /// <summary>The enabled components of active objects, kept until an object changes.</summary>
        public static List<Component> Running() => running ??= Objects().SelectMany(go => go.components).Where(c => c.running).ToList();

        internal static void Changed() => running = null;

        /// <summary>Keeps a builder's object out of the scene, as a prefab.</summary>
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            return go;
        }

        internal static GameObject Wake(GameObject go)
        {
            Refresh(go);
            return go;
        }

        internal static void Refresh(GameObject go)
        {
            if (!loading && go != null && go.InScene)
                Update(go);
        }

        static void Update(GameObject go)
        {
            Changed();
            bool live = go.activeInHierarchy;
            foreach (Component component in go.components.ToArray())
            {
                if (live && !component.awoken)
                {
                    component.awoken = true;
                    Send(component, "Awake");
                }
                bool run = live && (component is not Behaviour behaviour || behaviour.enabled) && !component.destroyed;
                if (run != component.running)
                {
                    component.running = run;
                    Send(component, run ? "OnEnable" : "OnDisable");
                }
            }
            if (!live)
                routines.RemoveAll(r => r.owner.go == go);
            foreach (Transform child in go.transform.children.ToArray())
                Update(child.gameObject);
        }

        /// <summary>Calls the message method of that name, private or public, as Unity does; logs what it throws.</summary>
        public static void Send(Component component, string method, object argument = null)
        {
            var key = (component.GetType(), method, argument != null);
            if (!methods.TryGetValue(key, out MethodInfo info))
                methods[key] = info = Find(component.GetType(), method, argument != null ? 1 : 0);
            if (info == null) return;
            try
            {
                info.Invoke(component, argument != null ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        static MethodInfo Find(Type type, string name, int parameters)
        {
            for (; type != null; type = type.BaseType)
            {
                MethodInfo info = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (info != null) return info;
            }
            return null;
        }

        /// <summary>Sends a message to every component of an object, as SendMessage and animation events do.</summary>
        public static void SendMessage(GameObject go, string method, object argument = null)
        {
            // Skips disabled components and stays silent when no component has the method; Unity's
            // SendMessage also reaches disabled scripts and, by default, logs an error when there
            // is no receiver.
            foreach (Component component in go.components.ToArray())
                if (component.running)
                    Send(component, method, argument);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
            return new Coroutine();
        }

        static void Step(Routine routine)
        {
            bool more;
            try
            {
                more = routine.steps.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            if (routine.steps.Current is WaitForSeconds wait)
                routine.until = Time.time + wait.seconds;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!routines.Contains(routine)) continue;
                object current = routine.steps.Current;
                // Any other yielded value, such as a started Coroutine or a nested IEnumerator,
                // resumes on the next frame here; Unity waits for that coroutine to finish.
                bool ready = endOfFrame ? current is WaitForEndOfFrame
                    : current is WaitForSeconds ? Time.time >= routine.until
                    : current is not WaitForEndOfFrame && routine.frame < frame;
                if (ready) Step(routine);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));

        internal static void Destroy(Object obj)
        {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            Changed();
            if (obj is Component component)
            {
                if (component.running) Send(component, "OnDisable");
                if (component.awoken) Send(component, "OnDestroy");
                component.running = false;
                component.destroyed = true;
                component.go.components.Remove(component);
                return;
            }
            var go = (GameObject)obj;
            foreach (Transform child in go.transform.children.ToArray())
                Kill(child.gameObject);
            foreach (Component part in go.components.ToArray())
            {
                if (part.running) Send(part, "OnDisable");
                if (part.awoken) Send(part, "OnDestroy");
                part.running = false;
                part.destroyed = true;
            }
            go.destroyed = true;
            go.transform.Link(null);
            roots.Remove(go);
            kept.Remove(go);
            routines.RemoveAll(r => r.owner.go == go);
            invokes.RemoveAll(i => i.owner.go == go);
        }

        /// <summary>One frame: Start for new components, a fixed step while time runs, Update, coroutines and
        /// invokes, posted continuations, end-of-frame coroutines, then destruction and a pending scene load.</summary>
        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            frame++;
            // Each frame runs exactly one fixed step, so deltaTime is fixedDeltaTime times
            // timeScale; in Unity deltaTime is the measured frame time and FixedUpdate may run
            // zero or more times per frame.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            List<Component> running = Running();
            foreach (Component component in running.Where(c => !c.started))
            {
                component.started = true;
                Send(component, "Start");
            }
            if (Time.timeScale > 0f)
            {
                foreach (Component component in running.Where(c => c.running))
                    Send(component, "FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            foreach (Component component in running.Where(c => c.running))
                Send(component, "Update");
            RunRoutines(false);
            foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(invoke);
                if (invoke.owner != null) Send(invoke.owner, invoke.method);
            }
            while (context.posted.TryDequeue(out var posted))
                posted.Item1(posted.Item2);
            RunRoutines(true);
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Kill(obj);
            }
            if (pendingScene != null) Load();
        }

        /// <summary>Runs frames for that many seconds of play; paced, each frame waits for the clock.</summary>
        public static void Run(float seconds, bool paced = false)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 1; i <= Math.Round(seconds / Time.fixedDeltaTime) && !quit; i++)
            {
                Frame();
                if (paced) Thread.Sleep(Math.Max(0, (int)(i * Time.fixedDeltaTime * 1000 - clock.ElapsedMilliseconds)));
            }
        }

        static void Load()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject root in roots.Where(r => !kept.Contains(r)).ToArray())
                Kill(root);
            loading = true;
            scenes[name]();
            loading = false;
            scene = name;
            foreach (GameObject root in roots.ToArray())
                Refresh(root);
        }

        /// <summary>A new start: no objects, time at zero and running.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
                Kill(root);
            routines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Time.timeScale = 1f;
            Time.time = 0f;
            quit = false;
            scene = null;
        }

        static IEnumerable<InputAction> Actions(string name) =>
            Running().OfType<PlayerInput>().Select(input => input.actions[name]).Where(action => action.enabled).ToList();

        public static void Press(string action)
        {
            foreach (InputAction input in Actions(action)) input.Raise(true);
        }

        public static void Release(string action)
        {
            foreach (InputAction input in Actions(action)) input.Raise(false);
        }

        public static void SetValue(string action, Vector2 value)
        {
            foreach (PlayerInput input in Running().OfType<PlayerInput>())
                input.actions[action].value = value;
        }
    }
}
