// Stand-in of the Unity engine (namespace UnityEngine): objects, components, transforms and
// MonoBehaviour, with the members that the scripts call. Host (below, not a Unity name) runs the
// frame loop and builds the scenes and prefabs that the example registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        /// <summary>
        /// Here Equals is plain reference equality, so a destroyed object is not Equal to null;
        /// Unity's Equals compares like ==, with destroyed objects equal to null.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object o)
        {
            // Destruction happens at once here, in the middle of the caller's frame; Unity's
            // Destroy waits until the end of the current frame.
            if (o != null) o.destroy();
        }

        internal virtual void destroy() { destroyed = true; }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o as Component)?.gameObject;
            // Any object, a child included, keeps its whole root hierarchy here; Unity's
            // DontDestroyOnLoad only works on root GameObjects or their components and warns
            // otherwise.
            if (g != null) g.transform.root.gameObject.kept = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Host.activeComponents().Where(c => type.IsInstanceOfType(c)).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            GameObject prefab = original as GameObject;
            // Only templates made by Host.prefab can be copied, and anything else throws; Unity's
            // Instantiate clones any object, scene objects and components included.
            if (prefab == null || prefab.build == null) throw new ArgumentException("not a prefab: " + original);
            return Host.building(prefab.build);
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public string tag = "Untagged";
        internal bool active = true;
        internal bool kept;
        internal List<Component> components = new List<Component>();
        internal Func<GameObject> build; // set on a prefab: Instantiate builds a fresh copy

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (inScene) Host.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool activeSelf { get { return active; } }

        public void SetActive(bool value)
        {
            active = value;
            // Activating runs Awake for scripts that have not had it yet, but OnEnable and
            // OnDisable are never called here, unlike in Unity.
            if (activeInHierarchy) Host.awake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            if (component is Transform t)
            {
                // A RectTransform takes the place of the plain one.
                t.parent_ = transform.parent_;
                t.children = transform.children;
                foreach (Transform child in t.children) child.parent_ = t;
                if (t.parent_ != null) t.parent_.children[t.parent_.children.IndexOf(transform)] = t;
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            if (activeInHierarchy) Host.awake(this);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        internal override void destroy()
        {
            // OnDestroy for each script that had its Awake, as Unity does.
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
            {
                if (m.awoken) Host.call(m, "OnDestroy");
            }
            base.destroy();
            foreach (Component c in components) c.destroyed = true;
            Host.objects.Remove(this);
            foreach (Transform child in transform.children.ToList()) child.gameObject.destroy();
            if (transform.parent != null) transform.parent.children.Remove(transform);
        }

        public static GameObject Find(string name)
        {
            // Only an exact name matches; Unity's GameObject.Find also takes a slash-separated
            // path through the hierarchy.
            return Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined just finds nothing here; Unity throws for an undefined
            // tag.
            return Host.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }

        internal override void destroy()
        {
            base.destroy();
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The returned Coroutine is not tied to the routine, and there is no StopCoroutine, so
            // a routine ends only when it finishes, throws, or its object is destroyed or
            // inactive.
            Host.startRoutine(this, routine);
            return new Coroutine();
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Call { owner = this, method = methodName, at = Time.time + time });
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// position and localPosition are separate fields that no parent change keeps in step,
        /// unlike in Unity, which derives one from the other through the parents; there is no
        /// localRotation either.
        /// </summary>
        public Vector3 position;
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        internal Transform parent_;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return parent_; } set { SetParent(value); } }
        public Transform root { get { return parent == null ? this : parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

        public void SetParent(Transform newParent)
        {
            if (parent_ != null) parent_.children.Remove(this);
            parent_ = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (gameObject.activeInHierarchy) Host.awake(gameObject);
        }

        /// <summary>
        /// Only a direct child with exactly that name is found; Unity's Transform.Find also follows
        /// a slash-separated path to deeper children.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }

        public void LookAt(Vector3 target)
        {
            float dx = target.x - position.x, dy = target.y - position.y, dz = target.z - position.z;
            float pitch = -(float)(Math.Atan2(dy, Math.Sqrt(dx * dx + dz * dz)) * 180 / Math.PI);
            float yaw = (float)(Math.Atan2(dx, dz) * 180 / Math.PI);
            rotation = Quaternion.Euler(pitch, yaw, 0);
        }
    }

    public class RectTransform : Transform { }

    /// <summary>
    /// The host's side of the engine: scenes, prefabs, settings and the frame loop, paced to real
    /// time. Not a Unity class: the example and the tests drive it.
    /// </summary>
    public static class Host
    {
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lessons-data");
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static float frameSeconds = 1 / 60f;
        public static int frameCount;
        public static List<string> errors = new List<string>();

        internal class Call { public MonoBehaviour owner; public string method; public float at; }
        class Routine { public MonoBehaviour owner; public IEnumerator steps; public object wait; public float until; public int frame; }

        internal static List<GameObject> objects = new List<GameObject>();
        public static IReadOnlyList<GameObject> allObjects { get { return objects; } }
        internal static List<Call> invokes = new List<Call>();
        static List<Routine> routines = new List<Routine>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, GameObject> resources = new Dictionary<string, GameObject>();
        static List<GameObject> toAwake = new List<GameObject>();
        static int buildDepth;
        static string pendingScene;
        static Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame;
        static Collider gazeFrom, gazeAt;

        public static string currentScene { get; private set; }

        public static void registerScene(string name, Action build) { scenes[name] = build; }

        public static void registerResource(string name, GameObject prefab) { resources[name] = prefab; }

        /// <summary>A prefab: Instantiate and Resources.Load give a fresh copy made by build.</summary>
        public static GameObject prefab(string name, Func<GameObject> build)
        {
            GameObject template = new GameObject(name, false);
            template.build = build;
            return template;
        }

        /// <summary>Runs build with Awake held back until the whole hierarchy is made, as a load does.</summary>
        public static T building<T>(Func<T> build)
        {
            buildDepth++;
            try { return build(); }
            finally
            {
                if (--buildDepth == 0)
                {
                    List<GameObject> pending = new List<GameObject>(toAwake);
                    toAwake.Clear();
                    foreach (GameObject g in pending) awake(g);
                }
            }
        }

        internal static void awake(GameObject g)
        {
            if (buildDepth > 0) { toAwake.Add(g); return; }
            if (!g.activeInHierarchy) return;
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (m.awoken || m.destroyed) continue;
                m.awoken = true;
                call(m, "Awake");
                if (!g.activeInHierarchy) return;
            }
            foreach (Transform child in g.transform.children.ToList()) awake(child.gameObject);
        }

        /// <summary>Replaces every object that is not kept with the scene registered under name.</summary>
        public static void loadScene(string name)
        {
            foreach (GameObject g in objects.ToList())
            {
                if (g.transform.parent == null && !g.kept) Object.Destroy(g);
            }
            currentScene = name;
            building(() => { scenes[name](); return 0; });
        }

        internal static void requestScene(string name) { pendingScene = name; }

        /// <summary>Clears every object, call and setting, for a fresh start of the program.</summary>
        public static void reset()
        {
            foreach (GameObject g in objects.ToList()) Object.Destroy(g);
            invokes.Clear(); routines.Clear(); errors.Clear();
            pendingScene = null;
            gazeFrom = gazeAt = null;
            com.ootii.Messages.MessageDispatcher.reset();
            Ucss.UCSS.HTTP.reset();
            PlayerPrefs.load();
        }

        internal static IEnumerable<Component> activeComponents()
        {
            return objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList());
        }

        /// <summary>
        /// Gazing sends no OnTriggerEnter, unlike a Unity trigger: frame sends only OnTriggerStay,
        /// and endGaze only OnTriggerExit, each to the scripts on both objects.
        /// </summary>
        public static void gaze(Collider reticle, Collider target) { gazeFrom = reticle; gazeAt = target; }

        public static void endGaze()
        {
            if (gazeAt != null && gazeFrom != null) trigger("OnTriggerExit");
            gazeFrom = gazeAt = null;
        }

        static void trigger(string method)
        {
            foreach (MonoBehaviour m in gazeFrom.gameObject.components.OfType<MonoBehaviour>().ToList()) call(m, method, gazeAt);
            foreach (MonoBehaviour m in gazeAt.gameObject.components.OfType<MonoBehaviour>().ToList()) call(m, method, gazeFrom);
        }

        /// <summary>One frame: triggers, Start, Update, coroutines, Invoke, messages, replies, then a scene load.</summary>
        public static void frame()
        {
            double wait = lastFrame + frameSeconds - clock.Elapsed.TotalSeconds;
            if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            double now = clock.Elapsed.TotalSeconds;
            // deltaTime is capped at 0.1 seconds here; Unity caps it with Time.maximumDeltaTime,
            // one third of a second by default.
            Time.deltaTime = (float)Math.Min(now - lastFrame, 0.1);
            Time.time += Time.deltaTime;
            lastFrame = now;
            frameCount++;

            if (gazeAt != null && gazeFrom != null)
            {
                if (gazeAt.enabled && gazeAt.gameObject.activeInHierarchy && gazeFrom.gameObject.activeInHierarchy) trigger("OnTriggerStay");
            }
            List<MonoBehaviour> behaviours = activeComponents().OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour m in behaviours)
            {
                if (!m.started && m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) { m.started = true; call(m, "Start"); }
            }
            foreach (MonoBehaviour m in behaviours)
            {
                if (m.started && m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) call(m, "Update");
            }
            foreach (Routine r in routines.ToList())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (r.frame == frameCount) continue;
                // Only WaitForSeconds and WWW are waited on. Any other yielded value, a nested
                // coroutine included, resumes the next frame, whereas Unity waits for a nested
                // coroutine to finish.
                bool ready = r.wait is WaitForSeconds ? Time.time >= r.until : r.wait is WWW www ? www.isDone : true;
                if (ready) step(r);
            }
            foreach (Call c in invokes.Where(c => c.at <= Time.time).ToList())
            {
                invokes.Remove(c);
                if (!c.owner.destroyed) call(c.owner, c.method);
            }
            com.ootii.Messages.MessageDispatcher.tick(Time.deltaTime);
            Ucss.UCSS.HTTP.tick();
            GvrViewer.Instance.BackButtonPressed = false;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                loadScene(name);
            }
        }

        /// <summary>Runs frames for that many seconds of real time.</summary>
        public static void run(float seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (clock.Elapsed.TotalSeconds < end) frame();
        }

        /// <summary>Runs frames until done() holds or the time runs out; tells which.</summary>
        public static bool runUntil(Func<bool> done, float seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (!done())
            {
                if (clock.Elapsed.TotalSeconds >= end) return false;
                frame();
            }
            return true;
        }

        public static void quit()
        {
            foreach (MonoBehaviour m in activeComponents().OfType<MonoBehaviour>().ToList()) call(m, "OnApplicationQuit");
        }

        internal static void startRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine r = new Routine { owner = owner, steps = steps };
            routines.Add(r);
            step(r);
        }

        static void step(Routine r)
        {
            r.frame = frameCount;
            try
            {
                if (!r.steps.MoveNext()) { routines.Remove(r); return; }
            }
            catch (Exception e)
            {
                routines.Remove(r);
                logError(e);
                return;
            }
            r.wait = r.steps.Current;
            if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
        }

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the most derived method of that name, private ones too, as Unity does.</summary>
        public static void call(Component c, string name, params object[] args)
        {
            MethodInfo method;
            if (!methods.TryGetValue((c.GetType(), name), out method))
            {
                for (Type t = c.GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                methods[(c.GetType(), name)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                logError(e.InnerException);
            }
        }

        public static void logError(Exception e)
        {
            errors.Add(e.ToString());
            Console.WriteLine("Exception: " + e);
        }
    }
}
