// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour. Hierarchy, activation with Awake/OnEnable/OnDisable, Instantiate (deep copy,
// fields re-pointed into the copy), Destroy (a destroyed object equals null, and a destroyed
// component's gameObject throws MissingReferenceException), SendMessage, Invoke.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;

        public virtual string name { get => _name; set => _name = value; }

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object a, Object b)
        {
            bool aa = Alive(a), ba = Alive(b);
            if (!aa || !ba) return aa == ba;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>
        /// The body is empty here. In Unity this call keeps the object alive when a new scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            // A destroy with no delay tears the object down at once here. Unity delays destruction
            // until after the current Update loop, so code later in the same frame still sees the
            // object alive there. Destroying a Transform only marks it destroyed here, while Unity
            // refuses that call and logs an error.
            if (t > 0f) StubEngine.Schedule(t, null, () => Destroy(obj));
            else if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !(c is Transform)) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = GameObject.CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            // With no parent, the copy's local values become its world values here. Unity gives a
            // parentless clone the original's world position and rotation, so the two differ when
            // the original sits under a moved parent.
            copy.transform.SetParent(parent, false);
            StubEngine.Reconcile(copy);
            return (T)map[original];
        }


    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object here starts with a RectTransform. A GameObject made with new in Unity
            // gets a plain Transform.
            Attach(new RectTransform());
            StubEngine.Register(this);
        }


        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed || value == _activeSelf) return;
            _activeSelf = value;
            StubEngine.Reconcile(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb) StubEngine.Retire(mb);
            c.destroyed = true;
            components.Remove(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb) StubEngine.Track(mb);
            StubEngine.Reconcile(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public void SendMessage(string methodName, object value)
        {
            bool found = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = StubEngine.FindMethod(mb.GetType(), methodName);
                if (m == null) continue;
                found = true;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                StubEngine.Call(() => m.Invoke(mb, args));
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>Finds an active object by name, or by a path "a/b" whose first part is any active object.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in StubEngine.AllObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            if (_activeSelf)
            {
                _activeSelf = false;
                StubEngine.Reconcile(this);
            }
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = StubEngine.FindMethod(mb.GetType(), "OnDestroy");
                if (m != null && mb.awoken) StubEngine.Call(() => m.Invoke(mb, null));
            }
            MarkDestroyed();
            transform.DetachFromParent();
        }

        void MarkDestroyed()
        {
            destroyed = true;
            StubEngine.Unregister(this);
            foreach (Component c in components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) StubEngine.Retire(mb);
            }
            foreach (Transform child in transform.children.ToList()) child.go.MarkDestroyed();
        }

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneNode(src, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            foreach (var (_, to) in pairs)
                if (to is MonoBehaviour mb) StubEngine.Track(mb);
            return root;
        }

        static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name) { _activeSelf = src._activeSelf };
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.CopyLocal(st);
            foreach (Component c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.children)
                CloneNode(child.gameObject, map, pairs).transform.SetParentRaw(dt);
            return dst;
        }

        static readonly HashSet<Type> baseTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform)
        };

        /// <summary>
        /// Copies what Unity serializes: the stand-ins' own state, and a script's public (or
        /// [SerializeField]) fields of plain, struct, Object or array type. Object references into
        /// the copied tree are re-pointed at their copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
            bool builtIn = !(from is MonoBehaviour) || (from.GetType().Namespace ?? "").StartsWith("DG.");
            for (Type t = from.GetType(); t != null && !baseTypes.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
                    if (!builtIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        /// <summary>
        /// Lists, and classes or structs marked [Serializable], are skipped here, so their fields
        /// stay at their defaults in a clone. Unity serializes those types and copies them into the
        /// clone.
        /// </summary>
        static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsValueType && t.Namespace == "UnityEngine")
            || (t.IsArray && Serializable(t.GetElementType()));

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        /// <summary>As in Unity, a destroyed component no longer reaches its object.</summary>
        public GameObject gameObject => destroyed ? throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.") : go;
        public Transform transform => gameObject?.transform;
        public override string name { get => go?.name; set => go.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (gameObject != null) StubEngine.Reconcile(gameObject);
            }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time)
        {
            MethodInfo m = StubEngine.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            StubEngine.Schedule(time, this, () => m.Invoke(this, null));
        }

    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
