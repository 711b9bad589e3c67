// Stand-in for the Unity engine's object model and player loop: game objects, components,
// transforms, Instantiate and Destroy, scenes, Start/Update, coroutines and OnDestroy. Unity is
// not rebuilt; this is just what the scripts and the host (example/) call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Only a GameObject can be cloned here: any other Object, such as a component, becomes
        /// null in Clone and fails. Unity instead clones the component's whole GameObject and
        /// returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original as GameObject, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            // Unity copies the serialized fields: the public ones, and the stand-ins' own state.
                            if (f.IsPublic || t.Assembly == typeof(Object).Assembly)
                            {
                                f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                            }
                        }
                    }
                }
            }
            return copy as T;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.position = original.transform.position;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Skip(1))
            {
                map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            if (value is UnityEventBase e)
            {
                return e.Clone(d => d.Target is Object t && map.TryGetValue(t, out Object m) ? Delegate.CreateDelegate(d.GetType(), m, d.Method) : d);
            }
            return value;
        }

        /// <summary>
        /// This stub destroys the object at once, unlike Unity, which destroys it after the current
        /// frame's Update.
        /// </summary>
        public static void Destroy(Object obj)
        {
            DestroyImmediate(obj);
        }

        /// <summary>
        /// Only the given object is marked destroyed. A destroyed component stays in its
        /// GameObject's list, so GetComponent still finds it and its Update still runs. The
        /// components and children of a destroyed GameObject do not compare equal to null, unlike
        /// Unity, which destroys those too.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                SceneManager.roots.Remove(go);
            }
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        public bool activeSelf = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Add(new Transform());
            SceneManager.roots.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// The flag is just set: no OnEnable or OnDisable is called, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return SceneManager.ActiveObjects().FirstOrDefault(g => g.name == name);
        }
    }

    public class Component : Object
    {
        static int added;
        internal readonly int order = added++;
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Only a direct child with exactly that name is found; a path such as "a/b" is not
        /// followed, unlike Unity.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.name == name);
        }

        public void SetParent(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this); else SceneManager.roots.Remove(gameObject);
            parent = newParent;
            if (parent != null) parent.children.Add(this); else SceneManager.roots.Add(gameObject);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.Resume(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class WaitForEndOfFrame { }

    // The frame, in Unity's order: a pending scene load, Start, the host's input, Update, coroutines.
    public static class PlayerLoop
    {
        static List<(MonoBehaviour owner, IEnumerator routine)> nextFrame = new(), endOfFrame = new();

        internal static void Clear()
        {
            nextFrame = new();
            endOfFrame = new();
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            bool more = false;
            if (Run(() => more = routine.MoveNext()) && more)
            {
                (routine.Current is WaitForEndOfFrame ? endOfFrame : nextFrame).Add((owner, routine));
            }
        }

        public static void RunFrame(Action input = null)
        {
            SceneManager.LoadPending();
            var due = nextFrame;
            nextFrame = new();
            // Objects that a Start activates start in the same frame.
            for (List<MonoBehaviour> fresh; (fresh = Behaviours().FindAll(b => !b.started)).Count > 0;)
            {
                foreach (MonoBehaviour b in fresh)
                {
                    if (!b.gameObject.activeInHierarchy) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
            if (input != null) Run(input);
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started) Call(b, "Update");
            }
            foreach (var (owner, routine) in due)
            {
                if (owner.gameObject.activeInHierarchy) Resume(owner, routine);
            }
            var end = endOfFrame;
            endOfFrame = new();
            foreach (var (owner, routine) in end)
            {
                if (owner.gameObject.activeInHierarchy) Resume(owner, routine);
            }
            Input.down.Clear();
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            return SceneManager.ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).OrderBy(b => b.order).ToList();
        }

        internal static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m != null) Run(() => m.Invoke(b, null));
        }

        // An exception in a script callback is logged and the frame goes on, as in Unity.
        static bool Run(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(e.GetType().Name + ": " + e.Message);
                return false;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host registers each scene's builder, which creates what the scene file would hold.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string activeScene;
        internal static List<GameObject> roots = new List<GameObject>();
        static string pending;

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            activeScene = pending;
            pending = null;
            foreach (MonoBehaviour b in PlayerLoop.Behaviours())
            {
                if (b.started) PlayerLoop.Call(b, "OnDestroy");
            }
            roots = new List<GameObject>();
            PlayerLoop.Clear();
            scenes[activeScene]();
        }

        // The active objects of the loaded scene, in hierarchy order.
        public static IEnumerable<GameObject> ActiveObjects()
        {
            return roots.ToArray().SelectMany(Active);
        }

        static IEnumerable<GameObject> Active(GameObject g)
        {
            if (!g.activeSelf) return Enumerable.Empty<GameObject>();
            return new[] { g }.Concat(g.transform.children.ToArray().SelectMany(c => Active(c.gameObject)));
        }
    }
}
