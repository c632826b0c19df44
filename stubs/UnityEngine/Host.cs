// Part of the engine stand-in (stubs/UnityEngine): the host's side. The engine's loop, messages,
// scenes and contacts, with the few public members that the example and the tests use to play the
// host: register scenes, run frames, press keys, say what touches, make prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<Behaviour> pending = new HashSet<Behaviour>();
        internal static bool building;
        internal static int frame;
        static bool inFrame;
        static string sceneToLoad;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Pair> touching = new List<Pair>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Registers the builder of a scene: it creates the scene's objects and sets their fields.
        /// </summary>
        public static void Scene(string name, Action builder)
        {
            scenes[name] = builder;
        }

        /// <summary>
        /// Every live object of the scene, inactive ones too, in creation order.
        /// </summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(g => !g.destroyed && !g.isPrefab).ToList(); }
        }

        public static Texture2D CursorTexture { get { return Cursor.texture; } }

        /// <summary>
        /// A GameObject outside every scene: never woken, updated or found, kept across loads.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.prefab = true;
            return go;
        }

        public static void Press(KeyCode key)
        {
            Input.held.Add(key);
            Input.down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            Input.held.Remove(key);
        }

        /// <summary>
        /// Declares that two objects touch; the physics step reports the contact while it lasts.
        /// </summary>
        public static void Touch(GameObject a, GameObject b)
        {
            // Contacts here come only from pairs that the host declares, unlike Unity, which finds
            // contacts from the shapes and positions of the colliders.
            Pair pair = touching.FirstOrDefault(p => p.Is(a, b));
            if (pair == null)
                touching.Add(pair = new Pair { a = a, b = b });
            pair.parted = false;
        }

        public static void Part(GameObject a, GameObject b)
        {
            foreach (Pair pair in touching.Where(p => p.Is(a, b)))
                pair.parted = true;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        public static void Frame()
        {
            DestroyPending();
            inFrame = true;
            frame++;
            List<Behaviour> fresh;
            while ((fresh = Live().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (Behaviour b in fresh)
                {
                    if (!b.started && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                }
            }
            // FixedUpdate and the physics step run exactly once in each frame here, unlike Unity,
            // which runs them on a fixed timestep, so that a frame may hold none or several of
            // them depending on the elapsed time.
            Each("FixedUpdate");
            PhysicsStep();
            Each("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (c.due && c.owner.isActiveAndEnabled)
                    c.Step();
            coroutines.RemoveAll(c => c.done);
            Input.down.Clear();
            DestroyPending();
            inFrame = false;
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        /// <summary>
        /// Destroys every object but the prefabs and clears input and contacts, as a new start would.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.prefab).ToList())
                DestroyNow(go);
            toDestroy.Clear();
            coroutines.Clear();
            touching.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Input.mousePosition = Vector3.zero;
            sceneToLoad = null;
            Cursor.texture = null;
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (inFrame)
            {
                sceneToLoad = name;
                return;
            }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.prefab && !g.kept).ToList())
                DestroyNow(go);
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.ToList())
                foreach (Component c in go.components.ToList())
                    if (pending.Remove(c as Behaviour))
                        Wake((Behaviour)c);
            pending.Clear();
        }

        internal static IEnumerable<Component> SceneComponents()
        {
            return Objects.SelectMany(g => g.components).Where(c => !c.destroyed).OrderBy(c => c.id).ToList();
        }

        static List<Behaviour> Live()
        {
            return SceneComponents().OfType<Behaviour>().Where(b => b.awoken && b.isActiveAndEnabled).ToList();
        }

        static void Each(string message)
        {
            foreach (Behaviour b in Live())
                if (b.started && b.isActiveAndEnabled)
                    Send(b, message);
        }

        internal static void Wake(Behaviour b)
        {
            if (b == null || building && pending.Contains(b) || b.go.isPrefab || !b.go.activeInHierarchy)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.isActiveAndEnabled && !b.onEnableCalled)
            {
                b.onEnableCalled = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Sleep(Behaviour b)
        {
            if (!b.onEnableCalled)
                return;
            b.onEnableCalled = false;
            foreach (Coroutine c in coroutines.Where(c => c.owner == b))
                c.done = true;
            b.Disabled();
            Send(b, "OnDisable");
        }

        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                List<Object> list = toDestroy.ToList();
                toDestroy.Clear();
                foreach (Object o in list)
                    DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            GameObject go = o as GameObject;
            if (go == null)
            {
                Component c = (Component)o;
                // Destroying a Transform silently does nothing here, whereas Unity refuses it and
                // logs an error.
                if (c is Transform)
                    return;
                End(c as Behaviour);
                c.destroyed = true;
                c.go.components.Remove(c);
                return;
            }
            List<GameObject> all = go.SelfAndDescendants().ToList();
            foreach (Behaviour b in all.SelectMany(g => g.components).OfType<Behaviour>().ToList())
                End(b);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components)
                    c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
            go.transform.parent = null;
        }

        static void End(Behaviour b)
        {
            if (b == null)
                return;
            Sleep(b);
            if (b.awoken)
                Send(b, "OnDestroy");
        }

        internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, clones);
            foreach (KeyValuePair<Object, Object> pair in clones)
                if (pair.Key is Component)
                    CopyFields((Component)pair.Key, (Component)pair.Value, clones);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            foreach (Behaviour b in copy.SelfAndDescendants().SelectMany(g => g.components).OfType<Behaviour>().ToList())
                Wake(b);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> clones)
        {
            GameObject go = new GameObject(source.name);
            clones[source] = go;
            clones[source.transform] = go.transform;
            go.layer = source.layer;
            go.tag = source.tag;
            go.SetActive(source.activeSelf);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed).ToList())
                clones[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in source.transform.children.ToList())
                CloneTree(child.gameObject, go.transform, clones);
            return go;
        }

        /// <summary>
        /// Copies what the engine would serialise: a script's public and [SerializeField] fields,
        /// a stand-in component's settings, and whether it is enabled. A reference to an object of
        /// the cloned tree points to its clone.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> clones)
        {
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Host).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        continue;
                    object value = f.GetValue(from);
                    Object clone;
                    if (value is Object && clones.TryGetValue((Object)value, out clone))
                        value = clone;
                    // Only the reference is copied, so an array or list field is shared between
                    // source and clone, and a field whose type Unity cannot serialise, such as a
                    // dictionary, is copied too. Unity's Instantiate instead deep-copies
                    // serialised data and leaves unserialisable fields at their defaults.
                    f.SetValue(to, value);
                }
            }
            if (from is Behaviour)
                ((Behaviour)to).enabledField = ((Behaviour)from).enabled;
        }

        /// <summary>
        /// Two objects that the host says touch, and the colliders by which they are in contact
        /// since the last physics step, or null.
        /// </summary>
        sealed class Pair
        {
            internal GameObject a, b;
            internal bool parted;
            internal Behaviour[] colliders;

            internal bool Is(GameObject x, GameObject y) { return a == x && b == y || a == y && b == x; }
        }

        /// <summary>
        /// The contact messages of the declared pairs: Enter when a pair comes into contact (or
        /// touches by other colliders), Stay while it lasts, Exit with the colliders it had when it
        /// ends. A parted pair, or one of a destroyed object, is dropped once out of contact.
        /// </summary>
        static void PhysicsStep()
        {
            foreach (Pair pair in touching.ToList())
            {
                Behaviour[] before = pair.colliders;
                Behaviour[] now = pair.parted ? null : Colliders(pair.a, pair.b);
                bool same = before != null && now != null && ReferenceEquals(before[0], now[0]) && ReferenceEquals(before[1], now[1]);
                pair.colliders = now;
                if (before != null && !same)
                    Contact(pair, before, "Exit");
                if (now != null)
                    Contact(pair, now, same ? "Stay" : "Enter");
            }
            touching.RemoveAll(p => p.colliders == null && (p.parted || p.a.destroyed || p.b.destroyed));
        }

        /// <summary>
        /// The colliders by which two objects are in contact: both active, each with an enabled
        /// collider (2D before 3D, a trigger before a solid one), and one of them with a body.
        /// </summary>
        static Behaviour[] Colliders(GameObject a, GameObject b)
        {
            return Colliders<Collider2D, Rigidbody2D>(a, b) ?? Colliders<Collider, Rigidbody>(a, b);
        }

        static Behaviour[] Colliders<T, TBody>(GameObject a, GameObject b) where T : Behaviour where TBody : Component
        {
            T ca = ContactCollider<T>(a);
            T cb = ContactCollider<T>(b);
            if (ca == null || cb == null || ca.GetComponentInParent<TBody>() == null && cb.GetComponentInParent<TBody>() == null)
                return null;
            return new Behaviour[] { ca, cb };
        }

        static T ContactCollider<T>(GameObject go) where T : Behaviour
        {
            List<T> colliders = go.GetComponents<T>().Where(c => c.isActiveAndEnabled).ToList();
            // Only one collider per object takes part: the first enabled trigger, or else the
            // first enabled collider. Unity instead reports each touching pair of colliders
            // separately.
            return colliders.FirstOrDefault(IsTrigger) ?? colliders.FirstOrDefault();
        }

        static bool IsTrigger(Behaviour c)
        {
            return c is Collider2D ? ((Collider2D)c).isTrigger : ((Collider)c).isTrigger;
        }

        /// <summary>
        /// Trigger messages when either collider is a trigger, collision messages otherwise; each
        /// object is told of the other's collider.
        /// </summary>
        static void Contact(Pair pair, Behaviour[] colliders, string phase)
        {
            bool flat = colliders[0] is Collider2D;
            bool trigger = IsTrigger(colliders[0]) || IsTrigger(colliders[1]);
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + (flat ? "2D" : "");
            Message(pair.a, message, trigger ? colliders[1] : Collision(colliders[1]));
            Message(pair.b, message, trigger ? colliders[0] : Collision(colliders[0]));
        }

        static object Collision(Behaviour other)
        {
            return other is Collider2D ? (object)new Collision2D((Collider2D)other) : new Collision((Collider)other);
        }

        static void Message(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                if (b.awoken && b.isActiveAndEnabled)
                    Send(b, message, arg);
        }

        internal static void Send(Behaviour b, string message, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), message, args.Length);
            if (m != null)
                Invoke(b, m, args);
        }

        /// <summary>
        /// The most derived method of that name and parameter count, whatever its access.
        /// </summary>
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[key] = found;
        }

        internal static void Invoke(Behaviour b, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + b.GetType().Name + "." + m.Name + ")");
            }
        }
    }
}
