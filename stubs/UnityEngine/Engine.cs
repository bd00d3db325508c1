// Stand-in for the Unity engine (UnityEngine): the player loop that loads scenes and calls the
// scripts, with time, keys, the log and plain physics, as shared/engine-notes.md describes.
// Engine is the host's side: it registers scenes, loads one, presses keys and steps frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;

        /// <summary>Scene builders by name; a builder makes the scene's objects and assets in code.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        public static string Scene { get; private set; }
        public static int FrameCount { get; private set; }
        public static double GameTime { get; private set; }
        internal static double RealTime { get; private set; }
        public static bool Quit { get; set; }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static int Hold;
        internal static string PendingScene;
        internal static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _keysPressed = new HashSet<KeyCode>();
        private static readonly List<Object> Doomed = new List<Object>();
        private static HashSet<(BoxCollider, BoxCollider)> _overlaps = new HashSet<(BoxCollider, BoxCollider)>();
        private static double _fixedTime;
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Replaces the scene now: every object goes, the builder runs, then Awake for all.</summary>
        public static void LoadScene(string name)
        {
            foreach (var o in Objects) o.InScene = false;
            Objects.Clear();
            _overlaps.Clear();
            PendingScene = null;
            Scene = name;
            Hold++;
            try
            {
                Scenes[name]();
            }
            finally
            {
                Hold--;
            }
            foreach (var o in Objects.Where(o => o.transform.parent == null).ToList()) Wake(o);
        }

        /// <summary>Takes an object and its children out of the scene, as an asset to Instantiate from.</summary>
        public static GameObject MakePrefab(GameObject prefab)
        {
            foreach (var o in Tree(prefab))
            {
                o.InScene = false;
                Objects.Remove(o);
            }
            return prefab;
        }

        /// <summary>The key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) => _keysPressed.Add(key);

        /// <summary>One frame of dt seconds: Start, FixedUpdate and physics, Update, coroutines, then
        /// destroys and a scene switch.</summary>
        public static void Frame(float dt)
        {
            FrameCount++;
            RealTime += dt;
            KeysDown = _keysPressed;
            _keysPressed = new HashSet<KeyCode>();
            var scaled = dt * Time.timeScale;
            GameTime += scaled;
            Time.deltaTime = scaled;
            StartScripts();
            _fixedTime += scaled;
            while (_fixedTime >= FixedStep - 1e-6)
            {
                _fixedTime -= FixedStep;
                Time.deltaTime = FixedStep;
                Each(true, "FixedUpdate");
                StepPhysics();
                StartScripts();
            }
            Time.deltaTime = scaled;
            Each(true, "Update");
            foreach (var script in Scripts(true))
            {
                foreach (var routine in script.Coroutines.ToList())
                {
                    if (routine.ResumeFrame < FrameCount && GameTime >= routine.ResumeAt - 1e-6) Resume(script, routine);
                }
            }
            foreach (var o in Doomed.ToList()) Remove(o);
            Doomed.Clear();
            if (PendingScene != null) LoadScene(PendingScene);
        }

        /// <summary>Calls a message by name on a script, public or private; an exception is printed.</summary>
        public static void Send(MonoBehaviour script, string message, params object[] args)
        {
            var key = (script.GetType(), message, args.Length);
            if (!Methods.TryGetValue(key, out var method))
            {
                for (var type = script.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                Methods[key] = method;
            }
            try
            {
                method?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"{e.InnerException.GetType().Name} in {script.GetType().Name}.{message}: {e.InnerException.Message}");
            }
        }

        internal static void Awake(MonoBehaviour script)
        {
            if (Hold > 0 || script.Awoken) return;
            script.Awoken = true;
            Send(script, "Awake");
        }

        internal static void Wake(GameObject root)
        {
            if (Hold > 0 || !root.InScene) return;
            foreach (var script in Tree(root).Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList())
                Awake(script);
        }

        private static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));

        internal static void Resume(MonoBehaviour script, Coroutine routine)
        {
            routine.ResumeFrame = FrameCount;
            bool more;
            try
            {
                more = routine.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine($"{e.GetType().Name} in {script.GetType().Name} coroutine: {e.Message}");
                more = false;
            }
            if (!more)
            {
                script.Coroutines.Remove(routine);
                return;
            }
            routine.ResumeAt = GameTime + ((routine.Routine.Current as WaitForSeconds)?.Seconds ?? 0);
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null) Doomed.Add(obj);
        }

        private static void Remove(Object obj)
        {
            if (obj is Component component)
            {
                component.gameObject.Components.Remove(component);
                return;
            }
            if (obj is not GameObject root) return;
            foreach (var o in Tree(root))
            {
                o.InScene = false;
                Objects.Remove(o);
            }
            root.transform.SetParentLocal(null);
        }

        private static IEnumerable<MonoBehaviour> Scripts(bool enabledOnly) =>
            Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<MonoBehaviour>())
                .Where(s => s.Awoken && (!enabledOnly || s.enabled && s.Started)).ToList();

        private static void Each(bool enabledOnly, string message)
        {
            foreach (var script in Scripts(enabledOnly))
            {
                if (script.gameObject.InScene) Send(script, message);
            }
        }

        private static void StartScripts()
        {
            List<MonoBehaviour> waiting;
            while ((waiting = Scripts(false).Where(s => s.enabled && !s.Started).ToList()).Count > 0)
            {
                foreach (var script in waiting)
                {
                    script.Started = true;
                    Send(script, "Start");
                }
            }
        }

        private static void StepPhysics()
        {
            var live = Objects.Where(o => o.activeInHierarchy).ToList();
            foreach (var body in live.SelectMany(o => o.Components.OfType<Rigidbody>()))
            {
                // A force from AddForce changes velocity by force / mass in a single step, not
                // scaled by the fixed step as Unity's default force mode does. There is no gravity
                // here either, unlike Unity.
                var velocity = body.velocity + body.Force * (1 / body.mass);
                body.Force = Vector3.zero;
                var wheels = body.GetComponentsInChildren<WheelCollider>();
                foreach (var wheel in wheels) velocity += wheel.transform.forward * (wheel.motorTorque / wheel.radius / body.mass);
                // A body with wheel colliders is pushed along each wheel's forward and kept level,
                // in place of Unity's tyre and suspension simulation.
                if (wheels.Length > 0) velocity.y = 0;
                velocity *= 1 - body.drag * FixedStep;
                body.velocity = velocity;
                body.transform.position += velocity * FixedStep;
            }

            var boxes = live.SelectMany(o => o.Components.OfType<BoxCollider>()).Where(b => b.enabled).ToList();
            var triggers = boxes.Where(b => b.isTrigger).ToList();
            var overlaps = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (var box in boxes.Where(b => b.GetComponent<Rigidbody>() != null))
            {
                var (c, h) = box.WorldBox();
                foreach (var trigger in triggers.Where(t => t.gameObject != box.gameObject))
                {
                    var (tc, th) = trigger.WorldBox();
                    if (Math.Abs(c.x - tc.x) <= h.x + th.x && Math.Abs(c.y - tc.y) <= h.y + th.y && Math.Abs(c.z - tc.z) <= h.z + th.z)
                        overlaps.Add((box, trigger));
                }
            }
            var before = _overlaps;
            _overlaps = overlaps;
            // Only enter and exit are sent, and only between a box with a rigidbody and a trigger
            // box. Unity also sends OnTriggerStay, collides solid bodies and handles other
            // collider shapes.
            foreach (var (box, trigger) in overlaps.Except(before)) Touch("OnTriggerEnter", box, trigger);
            foreach (var (box, trigger) in before.Except(overlaps).Where(p => p.Item1.gameObject.InScene && p.Item2.gameObject.InScene))
                Touch("OnTriggerExit", box, trigger);
        }

        private static void Touch(string message, Collider a, Collider b)
        {
            foreach (var script in a.gameObject.Components.OfType<MonoBehaviour>().ToList()) Send(script, message, b);
            foreach (var script in b.gameObject.Components.OfType<MonoBehaviour>().ToList()) Send(script, message, a);
        }

        internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            var dir = direction.normalized;
            var nearest = maxDistance;
            var boxes = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<BoxCollider>()).Where(b => b.enabled);
            foreach (var box in boxes)
            {
                // Boxes are tested axis-aligned, ignoring rotation, and only box colliders can be
                // hit, while Unity casts against every collider shape as oriented.
                var (c, h) = box.WorldBox();
                float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z }, d = { dir.x, dir.y, dir.z }, half = { h.x, h.y, h.z };
                if (Enumerable.Range(0, 3).All(i => Math.Abs(o[i]) <= half[i])) continue;
                float near = 0, far = float.MaxValue;
                for (var i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f)
                    {
                        if (Math.Abs(o[i]) > half[i]) near = float.MaxValue;
                        continue;
                    }
                    float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near > far || near > nearest) continue;
                nearest = near;
                // Only the collider of the hit is filled in, while Unity's hit also carries the
                // point, normal and distance.
                hit.collider = box;
            }
            return hit.collider != null;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>
    /// Only these two keys exist in this stub, unlike Unity's KeyCode, which names every key.
    /// </summary>
    public enum KeyCode { Escape, P }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.KeysDown.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// Quitting only sets a flag that the host's frame loop checks, while a Unity build closes
        /// the player.
        /// </summary>
        public static void Quit() => Engine.Quit = true;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Engine.Raycast(origin, direction, out hitInfo, maxDistance);
    }
}
