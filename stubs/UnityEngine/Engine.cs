// Stand-in for Unity's player loop (no Unity here): lifecycle messages, the frame step, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// Stand-in only: the player and the tests drive the game through this class.
    public static class Engine
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static MonoBehaviour[] s_ordered;
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static int s_building;

        internal static bool Building => s_building > 0;

        // ---- frame loop ----

        public static void Step()
        {
            Input.BeginFrame();
            // Each frame moves the clock forward by exactly 1/targetFrameRate seconds, or 1/30
            // when no rate is set (30 fps gives about 0.0333 s). Unity instead measures the real
            // time each frame took.
            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
            Time.Advance(1.0 / fps);

            foreach (MonoBehaviour b in Ordered())
                if (!b._started && b._awoken && Live(b))
                {
                    b._started = true;
                    Send(b, "Start");
                }

            while (Time.NextFixedStep())
            {
                foreach (MonoBehaviour b in Ordered())
                    if (b._started && Live(b)) Send(b, "FixedUpdate");
                Time.EndFixedStep();
                Physics.Step();
            }

            foreach (MonoBehaviour b in Ordered())
                if (b._started && Live(b)) Send(b, "Update");
            foreach (MonoBehaviour b in Ordered())
                if (b._started && Live(b)) Send(b, "LateUpdate");

            FlushDestroys();
            SceneManager.FlushPending();
        }

        public static void Run(float seconds)
        {
            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
            int n = (int)Math.Round(seconds * fps);
            for (int i = 0; i < n; i++) Step();
        }

        /// Drops every object without callbacks and resets the clock, input and queues.
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go._destroyed = true;
                foreach (Component c in go._components) c._destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_ordered = null;
            s_pendingDestroy.Clear();
            s_building = 0;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            SceneManager.ClearPending();
            Application.OpenedURLs.Clear();
            Social.Calls.Clear();
        }

        /// Live root objects (active or not) in creation order.
        public static IEnumerable<GameObject> Roots =>
            s_objects.Where(g => !g._destroyed && g._transform._parent is null).ToList();

        /// "A/B/C": the root named A (active or not), then Transform.Find for the rest.
        public static GameObject FindPath(string path)
        {
            // Unlike GameObject.Find, which returns only active objects, this also finds an
            // inactive root or child. When several roots share the first name, the first one in
            // creation order whose remaining path resolves is returned.
            int cut = path.IndexOf('/');
            string first = cut < 0 ? path : path.Substring(0, cut);
            foreach (GameObject root in Roots)
            {
                if (root.name != first) continue;
                if (cut < 0) return root;
                Transform t = root.transform.Find(path.Substring(cut + 1));
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // ---- registration ----

        internal static void Register(GameObject go) => s_objects.Add(go);

        internal static Component NewComponent(Type type, GameObject owner)
        {
            GameObject saved = Component.s_constructingFor;
            Component.s_constructingFor = owner;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c._go = owner;
                return c;
            }
            finally { Component.s_constructingFor = saved; }
        }

        internal static void Attached(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                s_behaviours.Add(mb);
                s_ordered = null;
            }
            else if (c is Collider col) Physics.Add(col);
        }

        /// Replaces the object's Transform by a RectTransform with the same pose and family.
        internal static RectTransform MakeRectTransform(GameObject go)
        {
            if (go._transform is RectTransform r) return r;
            Transform old = go._transform;
            var rt = (RectTransform)NewComponent(typeof(RectTransform), go);
            rt.CopyPose(old);
            rt._parent = old._parent;
            if (old._parent is object) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            foreach (Transform c in old._children) { c._parent = rt; rt._children.Add(c); }
            old._children.Clear();
            old._parent = null;
            old._destroyed = true;
            go._components[go._components.IndexOf(old)] = rt;
            go._transform = rt;
            return rt;
        }

        // ---- lifecycle ----

        static bool Live(MonoBehaviour b) => !b._destroyed && b.enabled && b._go.activeInHierarchy;

        static int OrderOf(Type t)
        {
            if (!s_orderCache.TryGetValue(t, out int o))
            {
                o = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
                s_orderCache[t] = o;
            }
            return o;
        }
        static readonly Dictionary<Type, int> s_orderCache = new Dictionary<Type, int>();

        static MonoBehaviour[] Ordered()
        {
            if (s_ordered == null)
            {
                s_behaviours.RemoveAll(b => b._destroyed);
                s_ordered = s_behaviours.OrderBy(b => OrderOf(b.GetType())).ThenBy(b => b._id).ToArray();
            }
            return s_ordered;
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        /// The most-derived declaration of a message method (public or not).
        static MethodInfo Method(Type type, string name, Type arg)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
            Type[] sig = arg == null ? Type.EmptyTypes : new[] { arg };
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, sig, null);
                if (m != null) break;
            }
            s_methods[(type, name)] = m;
            return m;
        }

        internal static void Send(MonoBehaviour b, string message, object arg = null, Type argType = null)
        {
            MethodInfo m = Method(b.GetType(), message, argType);
            if (m == null) return;
            try
            {
                m.Invoke(b, argType == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                // As Unity: the error is logged and the frame goes on.
                Console.Error.WriteLine("Exception in " + b.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        /// Awake (once) then OnEnable for each component that is on an active object.
        internal static void Activate(List<Component> comps)
        {
            foreach (Component c in comps.OrderBy(c => OrderOf(c.GetType())))
            {
                if (!(c is MonoBehaviour b) || b._destroyed || !b._go.activeInHierarchy) continue;
                if (!b._awoken)
                {
                    b._awoken = true;
                    Send(b, "Awake");
                }
                if (!b._onEnabled && Live(b))
                {
                    b._onEnabled = true;
                    Send(b, "OnEnable");
                }
            }
        }

        static void Deactivate(List<Component> comps)
        {
            foreach (Component c in comps)
                if (c is MonoBehaviour b && b._onEnabled && !b._destroyed)
                {
                    b._onEnabled = false;
                    Send(b, "OnDisable");
                }
        }

        /// Components of go and of the descendants whose activeInHierarchy follows go's.
        static List<Component> Subtree(GameObject go, bool all)
        {
            var list = new List<Component>();
            void Walk(Transform t)
            {
                list.AddRange(t._go._components);
                foreach (Transform c in t._children)
                    if (all || c._go._activeSelf) Walk(c);
            }
            Walk(go._transform);
            return list;
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                if (!Building) Activate(Subtree(go, false));
            }
            else Deactivate(Subtree(go, false));
        }

        internal static void EnabledChanged(Behaviour beh)
        {
            if (!(beh is MonoBehaviour b) || b._destroyed) return;
            if (b.enabled)
            {
                if (!Building && b._awoken && !b._onEnabled && b._go.activeInHierarchy)
                {
                    b._onEnabled = true;
                    Send(b, "OnEnable");
                }
            }
            else if (b._onEnabled)
            {
                b._onEnabled = false;
                Send(b, "OnDisable");
            }
        }

        /// Runs a scene build with Awake/OnEnable held back until it returns.
        internal static void Build(Action build)
        {
            s_building++;
            try { build(); }
            finally { s_building--; }
            if (Building) return;
            var pending = new List<Component>();
            foreach (GameObject go in s_objects.ToList())
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go._components)
                    if (c is MonoBehaviour b && (!b._awoken || (!b._onEnabled && b.enabled))) pending.Add(c);
            }
            Activate(pending.OrderBy(c => c._id).ToList());
        }

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            // Destroying a Transform is dropped here without any message, where Unity logs an
            // error. In both cases the Transform stays.
            if (Object.IsNull(obj) || obj is Transform || s_pendingDestroy.Contains(obj)) return;
            s_pendingDestroy.Add(obj);
        }

        static void FlushDestroys()
        {
            while (s_pendingDestroy.Count > 0)
            {
                Object o = s_pendingDestroy[0];
                s_pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject go)
            {
                List<Component> comps = Subtree(go, true);
                Deactivate(comps);
                foreach (Component c in comps)
                    if (c is MonoBehaviour b && b._awoken && !b._destroyed) Send(b, "OnDestroy");
                go._transform.Link(null);
                void Mark(Transform t)
                {
                    t._go._destroyed = true;
                    foreach (Component c in t._go._components) c._destroyed = true;
                    foreach (Transform ch in t._children) Mark(ch);
                }
                Mark(go._transform);
                s_objects.RemoveAll(g => g._destroyed);
                s_ordered = null;
            }
            else if (o is Component c)
            {
                var one = new List<Component> { c };
                Deactivate(one);
                if (c is MonoBehaviour b && b._awoken) Send(b, "OnDestroy");
                c._destroyed = true;
                c._go?._components.Remove(c);
                s_ordered = null;
            }
            else o._destroyed = true;
        }

        /// Scene unload: every root not kept by DontDestroyOnLoad goes, with callbacks.
        internal static void UnloadScene()
        {
            foreach (GameObject root in Roots)
                if (!root._dontDestroy) DestroyNow(root);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?._go;
            if (src == null) return original.CloneAsset();

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component from && !(from is Transform))
                    CopyFields(from, kv.Value, map);

            Transform t = copy._transform;
            t.position = src._transform.position;
            t.rotation = src._transform.rotation;

            if (!Building && copy.activeInHierarchy) Activate(Subtree(copy, false));
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go._activeSelf = src._activeSelf;
            if (src._transform is RectTransform) MakeRectTransform(go);
            go._transform.CopyPose(src._transform);
            map[src] = go;
            map[src._transform] = go._transform;
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component nc = NewComponent(c.GetType(), go);
                go._components.Add(nc);
                Attached(nc);
                map[c] = nc;
            }
            foreach (Transform child in src._transform._children)
                CloneTree(child._go, map)._transform.Link(go._transform);
            return go;
        }

        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        /// Public and [SerializeField] instance fields, not [NonSerialized], readonly or delegates.
        static FieldInfo[] SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    list.Add(f);
                }
            fs = list.ToArray();
            s_fields[type] = fs;
            return fs;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object v = CopyValue(f.GetValue(from), map, depth);
                if (!ReferenceEquals(v, Skip)) f.SetValue(to, v);
            }
        }

        /// Plain classes copied by value: [Serializable] ones and the engine's own (events, gradients...).
        static bool CopiedClass(Type t) =>
            !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
            (t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("UnityEngine"));

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate || depth > 10) return Skip;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1);
                    if (!ReferenceEquals(e, Skip)) na.SetValue(e, i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    object ce = CopyValue(e, map, depth + 1);
                    if (!ReferenceEquals(ce, Skip)) nl.Add(ce);
                }
                return nl;
            }
            if (t.IsValueType)
            {
                if (!t.IsDefined(typeof(SerializableAttribute), false)) return v;
                object boxed = v; // a boxed copy of the struct
                CopyFields(v, boxed, map, depth + 1);
                return boxed;
            }
            if (!CopiedClass(t)) return Skip;
            object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }
    }
}
