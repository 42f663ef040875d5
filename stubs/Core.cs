// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and coroutine
// waits, written from what the scene scripts call. Not the engine: no rotation or scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Clones a GameObject and its children at a world position.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            // The rotation argument is ignored here, unlike Unity, which gives the clone that
            // rotation.
            var go = original.Clone(parent);
            go.transform.position = position;
            Host.Activated(go);
            return go;
        }

        // A GameObject leaves the scene at the end of the frame; nothing else is kept.
        public static void Destroy(Object obj)
        {
            // Destroying a component does nothing in this stub, unlike Unity, which removes the
            // component at the end of the frame.
            if (obj is GameObject go)
                Host.destroyed.Add(go);
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)Add(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Host.roots.Add(transform);
            foreach (var t in types.Where(t => t != typeof(RectTransform)))
                AddComponent(t);
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            var c = Add((Component)Activator.CreateInstance(type));
            Host.Activated(this);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() =>
            Host.Tree(this, true).SelectMany(go => go.components.OfType<T>()).FirstOrDefault();

        public void SetActive(bool value)
        {
            active = value;
            if (value)
                Host.Activated(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent != null
            ? transform.parent.gameObject.activeInHierarchy : Host.roots.Contains(transform));

        // The first active object of that name in the scene.
        public static GameObject Find(string name) => Host.Objects(false).FirstOrDefault(go => go.name == name);

        internal GameObject Clone(Transform parent)
        {
            var go = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.active = active;
            if (transform is RectTransform rt)
                ((RectTransform)go.transform).sizeDelta = rt.sizeDelta;
            foreach (var c in components.Where(c => c != transform))
                go.Add(c.Copy());
            go.transform.position = transform.position;
            go.transform.SetParent(parent);
            foreach (var child in transform.children.ToList())
                child.gameObject.Clone(go.transform);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Host.routines.RemoveAll(r => r.stack == routine);
        public static void print(object message) => Debug.Log(message);

        // A new instance of the same script with its public fields copied; lists and arrays are copied, not shared.
        internal override Component Copy()
        {
            // Only public fields are copied, unlike Unity, which also copies private fields marked
            // for serialization.
            var copy = (MonoBehaviour)Activator.CreateInstance(GetType());
            foreach (var f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var v = f.GetValue(this);
                if (v is Array a)
                    v = a.Clone();
                else if (v is IList)
                    v = Activator.CreateInstance(f.FieldType, v);
                f.SetValue(copy, v);
            }
            return copy;
        }
    }

    public class Transform : Component
    {
        Transform parentT;
        Vector3 local;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parentT == null ? local : parentT.position + local;
            set => local = parentT == null ? value : value - parentT.position;
        }

        public Transform parent { get => parentT; set => SetParent(value); }

        // Keeps the world position.
        public void SetParent(Transform p)
        {
            var pos = position;
            (parentT?.children ?? Host.roots).Remove(this);
            parentT = p;
            (p?.children ?? Host.roots).Add(this);
            position = pos;
        }

        /// <summary>
        /// Always (0,0,1) here, unlike Unity, where forward turns with the object's rotation.
        /// </summary>
        public Vector3 forward => new Vector3(0, 0, 1);

        public Transform Find(string path)
        {
            var t = this;
            foreach (var n in path.Split('/'))
                t = t?.children.FirstOrDefault(c => c.name == n);
            return t;
        }
    }

    // A UI transform: its position is in screen pixels.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        internal bool Contains(Vector2 p) =>
            Math.Abs(p.x - position.x) <= sizeDelta.x / 2 && Math.Abs(p.y - position.y) <= sizeDelta.y / 2;
    }

    // A running coroutine: its stack of nested routines.
    public class Coroutine : Stack<IEnumerator> { }

    // A wait that a coroutine yields: it goes on while keepWaiting, checked once a frame.
    public class CustomYieldInstruction : IEnumerator
    {
        protected Func<bool> keepWaiting;
        public bool MoveNext() => keepWaiting();
        public object Current => null;
        public void Reset() { }
    }

    public class WaitForSeconds : CustomYieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
            // Ends 0.0001 seconds before the requested time, which Unity does not do.
            var end = Time.time + seconds - 1e-4f;
            keepWaiting = () => Time.time < end;
        }
    }

    public class WaitUntil : CustomYieldInstruction
    {
        public WaitUntil(Func<bool> predicate) => keepWaiting = () => !predicate();
    }
}
