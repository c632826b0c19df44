// Part of the engine stand-in (stubs/UnityEngine): objects, game objects and components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int created;
        internal readonly int id = ++created;
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only game objects can be cloned here, and a component passed in fails the cast.
            // Unity clones the component's whole game object and returns the copy's component.
            GameObject source = (GameObject)(Object)original;
            return (T)(Object)Host.Clone(source, source.transform.localPosition, source.transform.localRotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)(Object)Host.Clone((GameObject)(Object)original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (obj != null && !Host.toDestroy.Contains(obj))
                Host.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Marks the object even when it has a parent, while Unity applies this only to root
            // objects and warns for others.
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Searches components only, so asking for GameObject finds nothing, unlike Unity.
            return Host.SceneComponents().Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        internal bool kept;
        readonly Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.go = this;
            components.Add(_transform);
            Host.objects.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;

        internal GameObject root { get { return transform.parent == null ? this : transform.parent.gameObject.root; } }
        internal bool isPrefab { get { return root.prefab; } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject go in child.gameObject.SelfAndDescendants())
                    yield return go;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            activeSelf = value;
            foreach (Behaviour b in SelfAndDescendants().SelectMany(g => g.components).OfType<Behaviour>().ToList())
            {
                if (value)
                    Host.Wake(b);
                else
                    Host.Sleep(b);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type) == null)
                    AddComponent(rc.m_Type);
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            Host.Wake(c as Behaviour);
            return c;
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (Host.building && c is Behaviour)
                Host.pending.Add((Behaviour)c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.children)
            {
                if (!child.gameObject.activeSelf || child.destroyed)
                    continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            if (found == null && transform.parent != null)
                return transform.parent.gameObject.GetComponentInParent<T>();
            return found;
        }

        /// <summary>
        /// Calls the method of that name on every script of this object; the value is converted to
        /// the parameter's type where it can be.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = Host.Find(b.GetType(), methodName, 1) ?? Host.Find(b.GetType(), methodName, 0);
                if (m == null)
                    continue;
                received = true;
                object[] args = new object[0];
                if (m.GetParameters().Length == 1)
                {
                    Type p = m.GetParameters()[0].ParameterType;
                    args = new[] { value is IConvertible && !p.IsInstanceOfType(value) ? Convert.ChangeType(value, p) : value };
                }
                Host.Invoke(b, m, args);
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (value == enabledField)
                    return;
                enabledField = value;
                if (value)
                    Host.Wake(this);
                else
                    Host.Sleep(this);
            }
        }

        internal bool isActiveAndEnabled { get { return enabledField && !destroyed && go.activeInHierarchy; } }

        /// <summary>
        /// What a stand-in component does when it is switched off.
        /// </summary>
        internal virtual void Disabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            Host.coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly System.Collections.IEnumerator routine;
        internal bool done;
        int dueFrame;
        float dueTime;

        internal Coroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool due { get { return !done && Host.frame >= dueFrame && Time.time >= dueTime - 1e-4f; } }

        internal void Step()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogError(e);
            }
            if (done)
                return;
            // Only WaitForSeconds sets a delay. Any other yielded value, including a Coroutine,
            // resumes on the next frame, while Unity waits for a yielded coroutine to finish.
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            dueFrame = Host.frame + 1;
            dueTime = wait == null ? 0 : Time.time + wait.seconds;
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
}
