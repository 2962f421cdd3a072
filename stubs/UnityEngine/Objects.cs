// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Deferred to the end of the current frame (or after t seconds).</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.ScheduleDestroy(obj, t);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, prefab;
        public int layer;
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            comps.Add(transform);
            Engine.Register(this);
        }

        internal bool IsPrefab { get { for (var t = transform; t != null; t = t.parentT) if (t.go.prefab) return true; return false; } }
        public bool activeSelf => active;
        public bool activeInHierarchy { get { for (var t = transform; t != null; t = t.parentT) if (!t.go.active) return false; return true; } }
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Engine.Added(c);
            return c;
        }
        public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.destroyed) return t; return default; }
        public T[] GetComponents<T>() { var r = new List<T>(); foreach (var c in comps) if (c is T t && !c.destroyed) r.Add(t); return r.ToArray(); }

        /// <summary>Calls every method of that name (0 or 1 parameter, any visibility) on every MonoBehaviour here.
        /// The argument is converted to the parameter type. No error when nothing answers.</summary>
        public void SendMessage(string methodName, object value = null) => Engine.Send(this, methodName, value);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enabledState;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        /// <summary>Setting it calls OnEnable / OnDisable when the state really changes.</summary>
        public bool enabled { get => isEnabled; set { if (isEnabled == value) return; isEnabled = value; Engine.Refresh(this); } }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        /// <summary>Runs at once up to the first yield (null, WaitForSeconds, WWW, Coroutine, IEnumerator).</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>parent's position + localPosition (parent rotation and scale are ignored).</summary>
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + localPosition;
            // Setting subtracts only the parent's world position, whereas Unity converts the value
            // through the parent's rotation and scale, so a child of a rotated or scaled parent
            // gets a different localPosition here.
            set => localPosition = parentT == null ? value : value - parentT.position;
        }
        /// <summary>Setting keeps the world position.</summary>
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            for (var t = p; t != null; t = t.parentT) if (t == this) throw new InvalidOperationException("parent loop");
            var world = position;
            SetParentRaw(p);
            if (worldPositionStays) position = world;
            Engine.RefreshTree(go);
        }
        internal void SetParentRaw(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = IsNull(p) ? null : p;
            parentT?.children.Add(this);
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>A direct child by name, or a "a/b" path (direct children at each step).</summary>
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.go.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
    }
}
