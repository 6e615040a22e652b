// Stand-in for the engine's (UnityEngine) object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        string objectName;
        internal bool destroyed;
        public HideFlags hideFlags { get; set; }

        public virtual string name
        {
            get { return this is Component ? ((Component)this).gameObject.name : objectName; }
            set { if (this is Component) ((Component)this).gameObject.name = value; else objectName = value; }
        }
        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && destroyed; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t <= 0) EngineHost.pendingDestroy.Add(obj);
            else EngineHost.delayedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }
        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static Object Instantiate(Object original, Transform parent)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
            if (t != null) t.SetParent(parent, false);
            return copy;
        }
        public static Object Instantiate(Object original)
        {
            if (original is GameObject || original is Component)
            {
                GameObject src = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                EngineHost.BeginLoad();
                GameObject copy = EngineHost.CloneHierarchy(src, map);
                copy.name = src.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component && !(pair.Key is Transform)) EngineHost.CopyFields(pair.Key, pair.Value, map);
                EngineHost.EndLoad();
                return map[original];
            }
            Object clone = (Object)original.MemberwiseClone();
            typeof(Object).GetField("instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(clone, nextId++);
            clone.objectName = original.name + "(Clone)";
            return clone;
        }
    }

    public partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool persistent;
        /// <summary>
        /// Any string is accepted as a tag, and CompareTag and the tag searches just compare
        /// strings; Unity throws when a tag not defined in the tag manager is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            EngineHost.Register(this);
            Component t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            foreach (Type type in types) if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public bool isStatic { get; set; }
        /// <summary>
        /// Always gives the active scene in this stub, even for objects kept by DontDestroyOnLoad,
        /// which Unity reports as being in its own DontDestroyOnLoad scene.
        /// </summary>
        public SceneManagement.Scene scene { get { return SceneManagement.SceneManager.GetActiveScene(); } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            if (before != activeInHierarchy) EngineHost.ActiveChanged(this, !before);
        }
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// DisallowMultipleComponent is never checked here, so a second instance of such a type is
        /// added; Unity refuses to add it.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in r.types)
                    if (GetComponent(t) == null) AddComponent(t == typeof(Collider2D) ? typeof(BoxCollider2D) : t);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineHost.Added(c);
            return c;
        }
        public T GetComponent<T>() { return transform.GetComponent<T>(); }
        public Component GetComponent(Type type) { return transform.GetComponent(type); }
        public Component GetComponent(string type) { return transform.GetComponent(type); }
        public T[] GetComponents<T>() { return transform.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }
        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { transform.SendMessage(method, value, options); }
        public void SendMessage(string method, SendMessageOptions options) { transform.SendMessage(method, null, options); }
        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { transform.BroadcastMessage(method, value, options); }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = path.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == path[i];
                }
                if (match && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.AllGameObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public partial class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public bool CompareTag(string t) { return owner.tag == t; }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return owner.components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { return owner.components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return owner.components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return owner.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in t.children.ToList()) Collect(child, includeInactive, found);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null && !(c is Object && (Object)(object)c == null)) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>()
        {
            List<T> found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent) found.AddRange(t.GetComponents<T>());
            return found.ToArray();
        }

        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!owner.activeInHierarchy) return;
            bool received = false;
            foreach (Component c in owner.components.ToList())
                if (c is MonoBehaviour && !c.destroyed) received |= EngineHost.Call(c, method, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }
        public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored and nothing is logged when no component receives the
            // message; Unity logs an error in that case when RequireReceiver is given.
            foreach (MonoBehaviour c in GetComponentsInChildren<MonoBehaviour>()) EngineHost.Call(c, method, value);
        }
        public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored and every step uses DontRequireReceiver, so no error
            // is logged when nothing receives the message, unlike Unity with RequireReceiver.
            for (Transform t = transform; t != null; t = t.parent) t.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    public partial class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awoken, started;
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (awoken && owner.activeInHierarchy) EngineHost.Call(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && owner != null && owner.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal readonly List<EngineHost.Invocation> invokes = new List<EngineHost.Invocation>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        public bool useGUILayout { get; set; }

        public void Invoke(string method, float time) { InvokeRepeating(method, time, -1); }
        public void InvokeRepeating(string method, float time, float repeatRate)
        {
            invokes.Add(new EngineHost.Invocation { method = method, due = Time.time + Math.Max(0, time), rate = repeatRate });
        }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string method) { invokes.RemoveAll(i => i.method == method); }
        public bool IsInvoking() { return invokes.Count > 0; }
        public bool IsInvoking(string method) { return invokes.Any(i => i.method == method); }

        /// <summary>
        /// The coroutine starts even when the GameObject is inactive; Unity logs an error and does
        /// not start it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine, this);
            coroutines.Add(c);
            c.Step(EngineHost.Phase.Update);
            return c;
        }
        public Coroutine StartCoroutine(string method, object value = null)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), method);
            // A method name that is not found gives an empty coroutine with no error here, while
            // Unity logs an error that the coroutine could not be started.
            object result = m == null ? null : m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine c = StartCoroutine(result as IEnumerator ?? EmptyRoutine());
            c.methodName = method;
            return c;
        }
        static IEnumerator EmptyRoutine() { yield break; }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines) if (c.Contains(routine)) c.done = true; }
        public void StopCoroutine(string method) { foreach (Coroutine c in coroutines) if (c.methodName == method) c.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; }
        public static void print(object message) { Debug.Log(message); }
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return Activator.CreateInstance<T>(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
