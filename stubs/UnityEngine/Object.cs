// Stand-in for Unity's engine: Object (the null rule for destroyed objects), GameObject, Component, Transform, Behaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string mName = "";
        internal bool destroyed;

        public virtual string name { get { return mName; } set { mName = value; } }

        // A destroyed object equals null and converts to false, as in Unity.
        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
            if (an || bn) return an ? !Alive(b) : !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object o) { return o == null ? !Alive(this) : o is Object && this == (Object)o; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
        public static Object Instantiate(Object original) { return Engine.Clone(original); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (Alive(g)) g.transform.root.gameObject.keep = true;
        }
        internal Object Copy() { return (Object)MemberwiseClone(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, keep, asset;
        readonly Transform mTrans;
        /// <summary>
        /// Any string can be stored here, unlike Unity, where setting a tag that is not defined in
        /// the project throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            mTrans = new Transform();
            Engine.Attach(this, mTrans);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return mTrans; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && !destroyed && (mTrans.p == null || mTrans.p.go.activeInHierarchy); } }
        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Engine.RefreshTree(this);
        }
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c);
            if (c is MonoBehaviour) Engine.Refresh((MonoBehaviour)c);
            return c;
        }
        public T GetComponent<T>() { foreach (Component c in comps) if (c is T && !c.destroyed) return (T)(object)c; return default(T); }
        public Component GetComponent(Type t) { foreach (Component c in comps) if (t.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in comps) if (c is T && !c.destroyed) l.Add((T)(object)c); return l.ToArray(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); Collect(l, includeInactive); return l.ToArray(); }
        void Collect<T>(List<T> l, bool all)
        {
            if (!all && !activeInHierarchy) return;
            foreach (Component c in comps) if (c is T && !c.destroyed) l.Add((T)(object)c);
            foreach (Transform k in mTrans.kids) k.go.Collect(l, all);
        }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true); }

        // Active objects only, by name or by a path of names joined with '/' (a leading '/' means from a root).
        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject g in Engine.objects)
            {
                if (!Alive(g) || g.name != parts[0] || !g.activeInHierarchy || (rootOnly && g.mTrans.p != null)) continue;
                if (parts.Length == 1) return g;
                Transform t = g.mTrans.Find(parts[1]);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name { get { return go == null ? base.name : go.name; } set { if (go == null) base.name = value; else go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        internal virtual void Cloned() { }

        public Animation animation { get { return go.animation; } }
        public AudioSource audio { get { return go.audio; } }
        public Camera camera { get { return go.camera; } }
        public Renderer renderer { get { return go.renderer; } }
        public Rigidbody rigidbody { get { return go.rigidbody; } }
        public Collider collider { get { return go.collider; } }
        public ParticleSystem particleSystem { get { return go.particleSystem; } }
        public GUIText guiText { get { return go.guiText; } }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get { return on; }
            set { if (on == value) return; on = value; if (this is MonoBehaviour) Engine.Refresh((MonoBehaviour)this); }
        }
    }

    // World position and rotation compose with the parent's; scale stays local.
    public sealed class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform() { }

        public Vector3 position
        {
            // The parent's scale never stretches the child's offset here, unlike Unity, where the
            // world position also applies the parents' scale.
            get { return p == null ? localPosition : p.position + p.rotation * localPosition; }
            set { localPosition = p == null ? value : Quaternion.Inverse(p.rotation) * (value - p.position); }
        }
        public Quaternion rotation
        {
            get { return p == null ? localRotation : p.rotation * localRotation; }
            set { localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get { return p; }
            set
            {
                if (ReferenceEquals(p, value)) return;
                Vector3 wp = position; Quaternion wr = rotation;
                if (p != null) p.kids.Remove(this);
                p = value;
                if (value != null) value.kids.Add(this);
                position = wp; rotation = wr;
                if (value != null && value.go.asset) Engine.MakeAsset(go);
                else Engine.RefreshTree(go);
            }
        }
        public Transform root { get { Transform t = this; while (t.p != null) t = t.p; return t; } }
        public int childCount { get { return kids.Count; } }
        public Transform GetChild(int index) { return kids[index]; }
        public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }

        // By name or path of names joined with '/', inactive children included.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform k in t.kids) if (k.go.name == part && !k.destroyed) { next = k; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition) { Vector3 d = worldPosition - position; if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
    }
}
