// Stand-in for the Unity engine, not the engine: objects, components, behaviours, coroutines,
// invokes, destroy and the frame loop, with only the members that the game, the example and the
// tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other && this == other; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>
        /// A zero delay marks the object destroyed at once, so it compares equal to null right
        /// after the call; Unity delays the actual destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            if (t > 0f) { Engine.delayedDestroys.Add((Time.time + t, obj)); return; }
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Destroying a Transform removes its whole object here, while Unity refuses to destroy
            // a Transform.
            if (obj is GameObject || obj is Transform) Engine.DestroyTree(go);
            else obj.destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            return (T)(Object)Engine.Clone(source, source.transform.position);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Engine.Clone(source, position);
            copy.transform.rotation = rotation;
            // Returns the copied GameObject cast to T; Unity, given a component, returns the
            // copy's matching component.
            return (T)(Object)copy;
        }

        public static T FindObjectOfType<T>() { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.sceneObjects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        private bool active = true;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            // Made inside Engine.Prefab, an object stays out of the scene and its behaviours never
            // wake or run; Unity puts every new GameObject in the active scene.
            if (Engine.building) Engine.sceneObjects.Add(this);
            else isPrefab = true;
            foreach (Type t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (!isPrefab && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            List<GameObject> before = Engine.Tree(this).Where(g => g.activeInHierarchy).ToList();
            active = value;
            foreach (GameObject g in Engine.Tree(this).Where(g => g.activeInHierarchy != before.Contains(g)))
            {
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    // Deactivating stops coroutines but sends no OnDisable, which Unity would
                    // call.
                    if (value) Engine.Wake(b);
                    else b.StopAllCoroutines();
                }
            }
        }

        /// <summary>
        /// Matches the whole name exactly; Unity's Find also takes a path with slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.sceneObjects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        private GameObject owner;
        public GameObject gameObject { get => owner; internal set { owner = value; name = value.name; } }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                bool wasOff = !isEnabled;
                isEnabled = value;
                // Setting false sends nothing, where Unity sends OnDisable.
                if (value && wasOff && this is MonoBehaviour && !gameObject.isPrefab && gameObject.activeInHierarchy) Engine.Wake(this);
            }
        }
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal int frame = Engine.frame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.stack.Push(routine);
            coroutines.Add(c);
            Engine.Advance(this, c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) { coroutines.Remove(routine); }
        public void StopAllCoroutines() { coroutines.Clear(); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }
    }

    /// <summary>The stand-in's own frame loop: the host builds scenes through it and advances frames.</summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static List<GameObject> sceneObjects = new List<GameObject>();
        internal static List<(float at, Object obj)> delayedDestroys = new List<(float, Object)>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static string activeScene = "", pendingScene;
        internal static bool building = true;
        internal static int frame;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at, repeat;
        }

        /// <summary>Registers the code that builds a scene; SceneManager.LoadScene runs it.</summary>
        public static void AddScene(string sceneName, Action builder) { sceneBuilders[sceneName] = builder; }

        /// <summary>Runs the code that makes a prefab: objects made in it stay outside every scene.</summary>
        public static GameObject Prefab(Func<GameObject> make)
        {
            building = false;
            try { return make(); }
            finally { building = true; }
        }

        /// <summary>Forgets every scene, object, timer and key, as a fresh start of the program.</summary>
        public static void Reset()
        {
            sceneObjects.Clear(); delayedDestroys.Clear(); invokes.Clear(); touching.Clear();
            sceneBuilders.Clear();
            activeScene = ""; pendingScene = null; building = true;
            Time.timeScale = 1f; Time.time = 0f; Time.deltaTime = 0f;
            Input.ReleaseAll();
            PlayerPrefs.Reload();
            Application.quitRequested = false;
        }

        /// <summary>Advances one frame of FrameTime seconds.</summary>
        public static void Step()
        {
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            StartPending();
            if (Time.timeScale > 0f) Triggers();
            // Only Update is sent each frame; FixedUpdate and LateUpdate, which Unity also calls,
            // never run.
            foreach (MonoBehaviour b in Running()) Send(b, "Update");
            foreach (Invocation inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0f) inv.at += inv.repeat;
                else invokes.Remove(inv);
                Send(inv.target, inv.method);
            }
            foreach (MonoBehaviour b in sceneObjects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                foreach (Coroutine c in b.coroutines.ToList())
                {
                    if (!b.destroyed && b.coroutines.Contains(c) && c.frame < frame && Ready(c)) Advance(b, c);
                }
            }
            foreach (var d in delayedDestroys.Where(d => d.at <= Time.time).ToList())
            {
                delayedDestroys.Remove(d);
                Object.Destroy(d.obj);
            }
            sceneObjects.RemoveAll(g => g.destroyed);
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                foreach (GameObject g in sceneObjects) DestroyTree(g);
                sceneObjects.Clear(); delayedDestroys.Clear(); touching.Clear();
                activeScene = next;
                sceneBuilders[next]();
            }
            Input.EndFrame();
            // Objects made during the frame, or by a new scene, start before the host's next input.
            StartPending();
        }

        private static IEnumerable<MonoBehaviour> Running()
        {
            return sceneObjects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<MonoBehaviour>().Where(b => b.enabled && !b.destroyed).ToList();
        }

        private static void StartPending()
        {
            foreach (MonoBehaviour b in Running().Where(b => !b.started).ToList())
            {
                if (b.destroyed) continue;
                b.started = true;
                Send(b, "Start");
            }
        }

        internal static void Wake(Component c)
        {
            if (c is not MonoBehaviour b || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Send(MonoBehaviour b, string method, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), method), out MethodInfo m))
                methods[(b.GetType(), method)] = m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length != args.Length) return;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
        }

        private static bool Ready(Coroutine c)
        {
            // Anything yielded other than WaitForSeconds, a Coroutine included, resumes on the
            // next frame; Unity waits for a yielded Coroutine to finish.
            return c.waitingOn is not WaitForSeconds || Time.time >= c.resumeAt - 0.0001f;
        }

        internal static void Advance(MonoBehaviour owner, Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e.ToString()); more = false; c.stack.Clear(); }
                if (!more) { if (c.stack.Count > 0) c.stack.Pop(); continue; }
                c.waitingOn = top.Current;
                c.frame = frame;
                if (top.Current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                return;
            }
            owner.coroutines.Remove(c);
        }

        private static void Triggers()
        {
            // Every pair of enabled circle colliders on different objects touches when their
            // centres are closer than the summed radii, e.g. two radius-0.5 circles 0.99 apart but
            // not 1.0 apart; Unity also needs a trigger collider and a Rigidbody2D, and sends
            // OnTriggerExit2D, which is never sent here.
            List<CircleCollider2D> all = sceneObjects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<CircleCollider2D>().Where(c => c.enabled && !c.destroyed).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    CircleCollider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject) continue;
                    if (Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius) now.Add((a, b));
                }
            }
            foreach (var pair in now)
            {
                string message = touching.Contains(pair) ? null : "OnTriggerEnter2D";
                foreach (string m in new[] { message, "OnTriggerStay2D" }.Where(m => m != null))
                {
                    Notify(pair.Item1, pair.Item2, m);
                    Notify(pair.Item2, pair.Item1, m);
                }
            }
            touching = now;
        }

        private static void Notify(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed || other.destroyed || !self.enabled || !other.enabled) return;
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled && !b.destroyed).ToList())
                Send(b, message, other);
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        internal static void DestroyTree(GameObject root)
        {
            if (root is null) return;
            // Marks the object and its children destroyed without sending OnDisable or OnDestroy,
            // which Unity calls.
            foreach (GameObject g in Tree(root).ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            root.transform.SetParent(null, true);
        }

        internal static GameObject Clone(GameObject source, Vector3 position)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            foreach (Component c in map.Values.OfType<Component>())
            {
                foreach (FieldInfo f in Fields(c.GetType()))
                {
                    if (f.GetValue(c) is Object old && map.TryGetValue(old, out Object mapped)) f.SetValue(c, mapped);
                }
            }
            copy.transform.position = position;
            foreach (GameObject g in Tree(copy).Where(g => g.activeInHierarchy).ToList())
                foreach (Component c in g.components.ToList()) Wake(c);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            bool wasBuilding = building;
            building = true;
            // Only a prefab's copy, children included, gets "(Clone)"; Unity appends it to the
            // root of every copy, scene objects too.
            GameObject copy = new GameObject(source.isPrefab ? source.name + "(Clone)" : source.name,
                source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            building = wasBuilding;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyFrom(source.transform);
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                // Every field is copied, private and unserialized ones too, and lists stay shared
                // with the source; Unity's Instantiate copies only serialized fields, as new
                // lists.
                Component clone = (Component)c.ShallowCopy();
                clone.gameObject = copy;
                clone.destroyed = false;
                if (clone is MonoBehaviour b)
                {
                    b.awoken = b.started = false;
                    b.coroutines = new List<Coroutine>();
                }
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children.ToList()) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>The active scene's objects in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => sceneObjects.Where(g => !g.destroyed).ToList();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
