// Stand-in for the Unity engine (not Unity's code): objects, components and the scene-less hierarchy.
// There is no scene file, so Transform.Find and GetChild create the children that a scene would hold,
// and GetComponent adds engine widgets on first request; game scripts are only found where attached.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return o is Object other ? this == other : false; }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Removes a GameObject (with its children) or a component at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) EngineLoop.destroyQueue.Add(obj);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            var go = original as GameObject ?? ((Component)original).gameObject;
            var copy = go.Clone(parent, parent == null || parent.gameObject.inScene);
            copy.name = go.name + "(Clone)";
            copy.AwakeTree();
            return original is GameObject ? copy : copy.GetComponent(original.GetType());
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in SceneManager.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                var c = go.components.OfType<T>().FirstOrDefault(t => !t.destroyed);
                if (c != null) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        private bool active = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            inScene = scene;
            AddComponentInternal(typeof(RectTransform));
            if (scene) SceneManager.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            if (value) AwakeTree();
        }

        /// <summary>Finds an active object by name, or by path from a root when the name holds '/'.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in SceneManager.roots.Where(r => r.name == parts[0] && r.activeInHierarchy))
                {
                    var t = root.transform;
                    for (int i = 1; i < parts.Length && t != null; i++) t = t.children.FirstOrDefault(c => c.name == parts[i]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return SceneManager.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponentInternal(typeof(T));
        }

        internal Component AddComponentInternal(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (inScene && activeInHierarchy) c.DoAwake();
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            var c = components.FirstOrDefault(x => type.IsInstanceOfType(x) && !x.destroyed);
            if (c == null && IsWidget(type)) c = AddComponentInternal(type);
            return c;
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            // Walks inactive descendants as well, while Unity's GetComponentInChildren<T>() skips
            // components on inactive objects unless asked to include them.
            var found = transform.Descendants().Select(t => t.gameObject.components.FirstOrDefault(x => x is T && !x.destroyed))
                .FirstOrDefault(x => x != null);
            if (found == null && IsWidget(typeof(T))) found = AddComponentInternal(typeof(T));
            return (T)(object)found;
        }

        /// <summary>Engine widgets (UnityEngine types) stand in for what the scene would hold; game scripts do not.</summary>
        private static bool IsWidget(Type type)
        {
            return !type.IsAbstract && type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
        }

        internal void AwakeTree()
        {
            if (!inScene || !activeInHierarchy) return;
            foreach (var c in components.ToList()) c.DoAwake();
            foreach (var child in transform.children.ToList()) child.gameObject.AwakeTree();
        }

        internal GameObject Clone(Transform parent, bool scene)
        {
            var copy = new GameObject(name, scene && parent == null);
            copy.inScene = scene;
            copy.active = active;
            // Skipping the first component keeps the copy's own new RectTransform, so its
            // localPosition and sizeDelta start at their defaults, while Unity's Instantiate
            // copies the transform. Only value-type and string fields of the other components are
            // copied, so lists, arrays and object references stay as the constructor leaves them,
            // where Unity copies serialized ones.
            foreach (var c in components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.FieldType.IsValueType || f.FieldType == typeof(string)) f.SetValue(cc, f.GetValue(c));
                }
                cc.owner = copy;
                cc.awoken = cc.started = cc.destroyed = false;
                copy.components.Add(cc);
            }
            if (parent != null) copy.transform.SetParent(parent);
            foreach (var child in transform.children) child.gameObject.Clone(copy.transform, scene);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, started;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

        internal virtual void DoAwake() { awoken = true; }
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public int childCount { get { return children.Count; } }

        /// <summary>The child at a '/' path; missing children are created, as the scene would hold them.</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                var next = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (next == null)
                {
                    next = new GameObject(part, false).transform;
                    next.gameObject.inScene = t.gameObject.inScene;
                    next.SetParent(t);
                }
                t = next;
            }
            return t;
        }

        public Transform GetChild(int index)
        {
            while (children.Count <= index)
            {
                var go = new GameObject(name + " (" + children.Count + ")", false);
                go.inScene = gameObject.inScene;
                go.transform.SetParent(this);
            }
            return children[index];
        }

        internal void SetParent(Transform p)
        {
            if (parent != null) parent.children.Remove(this);
            else SceneManager.roots.Remove(gameObject);
            parent = p;
            p.children.Add(this);
        }

        internal IEnumerable<Transform> Descendants()
        {
            yield return this;
            foreach (var c in children.ToList())
            {
                foreach (var d in c.Descendants()) yield return d;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>Game scripts: Awake when added to an active object, Start before the first Update, then Update every frame.</summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        public void StartCoroutine(System.Collections.IEnumerator routine)
        {
            EngineLoop.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override void DoAwake()
        {
            if (awoken) return;
            awoken = true;
            Send("Awake");
        }

        /// <summary>Calls a message method (Awake, Start, Update) found by name, private or public; a coroutine Start is started.</summary>
        internal void Send(string message)
        {
            var type = GetType();
            Dictionary<string, MethodInfo> map;
            if (!messages.TryGetValue(type, out map))
            {
                map = new Dictionary<string, MethodInfo>();
                // Only these three messages are ever called; Unity also sends others such as
                // OnEnable, OnDisable, OnDestroy and LateUpdate, which never run on this stub's
                // scripts.
                foreach (var m in new[] { "Awake", "Start", "Update" })
                {
                    for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        var mi = t.GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                        if (mi != null) { map[m] = mi; break; }
                    }
                }
                messages[type] = map;
            }
            MethodInfo method;
            if (!map.TryGetValue(message, out method)) return;
            try
            {
                var result = method.Invoke(this, null);
                if (result is System.Collections.IEnumerator routine) StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
