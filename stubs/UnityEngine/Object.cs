// Stand-in for the Unity engine (a host program, not rebuilt): objects, components and the
// coroutine part of MonoBehaviour, with only the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        private static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static implicit operator bool(Object o) { return alive(o); }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            if (!alive(a) || !alive(b)) return !alive(a) && !alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Unity only marks the object here and destroys it at the end of the frame, but this stub
        /// destroys it at once: OnDestroy runs, components leave their object, and == null turns
        /// true straight away.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (alive(obj)) obj.destroy();
        }

        internal virtual void destroy() { destroyed = true; }

        /// <summary>
        /// Unity keeps only root objects, or components on them, and logs a warning for others,
        /// while this stub marks any object it is given as kept.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }

        /// <summary>Copies the object with its components and children; references that point
        /// inside the original point at the copy.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            cloneTree(src, null, map);
            foreach (Object copy in map.Values)
            {
                for (Type t = copy.GetType(); copy is Component && t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                        | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(copy) is Object v && map.TryGetValue(v, out Object mapped))
                            f.SetValue(copy, mapped);
                    }
                }
            }
            return (T)map[original];
        }

        private static GameObject cloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            // Unity names a copy after the original with "(Clone)" added, but this stub keeps the
            // original name, so lookups by name also find copies.
            var go = new GameObject(src.name);
            go.SetActive(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            ((RectTransform)go.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            foreach (Component c in src.components.Skip(1))
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                if (copy is MonoBehaviour mb)
                {
                    mb.started = false;
                    mb.coroutines = new List<Coroutine>();
                }
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToArray())
                cloneTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>The components of every active object of the running scene that are of the
        /// type, in an array of that type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            Component[] found = EngineHost.liveObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).Where(type.IsInstanceOfType).ToArray();
            Array arr = Array.CreateInstance(type, found.Length);
            Array.Copy(found, arr, found.Length);
            return (Object[])arr;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal override void destroy()
        {
            if (this is Transform) { Destroy(gameObject); return; }
            gameObject.components.Remove(this);
            EngineHost.call(this, "OnDestroy");
            base.destroy();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine to its first yield now; the host steps it on later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            coroutines.Add(c);
            c.step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
        }
    }

    public sealed class Coroutine
    {
        private readonly IEnumerator routine;
        private object waitFor;
        private int yieldFrame;
        private float until;
        internal bool done;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        private bool ready()
        {
            if (EngineHost.frameCount <= yieldFrame) return false;
            if (waitFor is WaitForSeconds) return EngineHost.time >= until;
            if (waitFor is WWW www) return www.isDone;
            if (waitFor is Coroutine c) return c.done;
            return true;
        }

        internal void step()
        {
            if (done || (yieldFrame > 0 && !ready())) return;
            if (!routine.MoveNext()) { done = true; return; }
            waitFor = routine.Current;
            yieldFrame = Math.Max(EngineHost.frameCount, 1);
            if (waitFor is WaitForSeconds w) until = EngineHost.time + w.seconds;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new RectTransform { gameObject = this });
            EngineHost.add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Unity calls OnEnable or OnDisable on the object's scripts when this changes, while this
        /// stub only sets the flag.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        /// <summary>
        /// Unity calls Awake and OnEnable on the new component before returning it, while this stub
        /// calls neither, and Start waits for the next frame.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var c = Activator.CreateInstance<T>();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        internal override void destroy()
        {
            foreach (Transform child in transform.children.ToArray()) child.gameObject.destroy();
            foreach (Component c in components.ToArray().Reverse()) if (!(c is Transform)) c.destroy();
            transform.parent = null;
            base.destroy();
            EngineHost.remove(this);
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (!ReferenceEquals(parentTransform, null)) parentTransform.children.Remove(this);
                parentTransform = value;
                if (!ReferenceEquals(value, null)) value.children.Add(this);
            }
        }

        public Transform FindChild(string childName)
        {
            return children.FirstOrDefault(c => c.gameObject.name == childName);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
