// Stand-in for Unity's object model (no Unity here): Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int _id = ++s_nextId;
        internal bool _destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal static bool IsNull(Object o) => o is null || o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// Removes the object at the end of the frame.
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        /// Keeps the object's root through scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            // A child object marks its root as kept here, while Unity's DontDestroyOnLoad works
            // only for root GameObjects or components on them.
            go.transform.RootTransform().gameObject._dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object =>
            (T)Engine.Instantiate(original);

        /// Plain copy for objects that are neither GameObjects nor components (materials and the like).
        internal virtual Object CloneAsset()
        {
            Object c = (Object)MemberwiseClone();
            c._id = ++s_nextId;
            c.name = name + "(Clone)";
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _dontDestroy;

        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as a tag in this stub, while Unity throws when the tag is not
        /// defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            _transform = (Transform)Engine.NewComponent(typeof(Transform), this);
            _components.Add(_transform);
            Engine.Register(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t._go._activeSelf || t._go._destroyed) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.ActiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return _transform;
            if (type == typeof(RectTransform)) return Engine.MakeRectTransform(this);
            Component c = Engine.NewComponent(type, this);
            _components.Add(c);
            Engine.Attached(c);
            if (!Engine.Building && activeInHierarchy) Engine.Activate(new List<Component> { c });
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (!c._destroyed && c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in _components)
                if (!c._destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        /// Self first, then children depth-first; inactive objects skipped unless includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(_transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            foreach (Component c in t._go._components)
                if (!c._destroyed && c is T x) list.Add(x);
            foreach (Transform child in t._children)
                if (includeInactive || child._go._activeSelf) Collect(child, includeInactive, list);
        }
    }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject s_constructingFor;
        internal GameObject _go;

        public Component() { _go = s_constructingFor; }

        public GameObject gameObject => _go;
        public Transform transform => _go?._transform;
        public override string name
        {
            get { return _go?.name; }
            set { if (_go != null) _go.name = value; }
        }
        public string tag { get { return _go.tag; } set { _go.tag = value; } }

        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _onEnabled, _started;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, while Unity's HeaderAttribute keeps it in a public
        /// header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The limits are dropped here, while Unity's RangeAttribute keeps them in public min and
        /// max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// Marks a non-public field that Instantiate copies and JsonUtility reads.
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    /// Lower orders run first for Awake, OnEnable, Start and the updates.
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public int order { get; }
        public DefaultExecutionOrder(int order) { this.order = order; }
    }
}
