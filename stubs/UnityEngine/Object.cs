// Stand-in for the Unity engine: objects, game objects, components, transforms and scripts. Own
// code, not Unity's; it runs the game's scripts headless under the frame loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // equality stays by reference; == also treats a destroyed object as null
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// A component or game object copies its whole object tree, placed under parent with the
        /// original's local position, rotation and scale; any other object is copied field by field.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = (original as Component)?.gameObject ?? original as GameObject;
            if (source is null)
            {
                T copy = (T)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, parent, map);
            clone.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
            {
                foreach (FieldInfo f in Engine.Fields(c.GetType()))
                {
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) { f.SetValue(c, mapped); }
                }
            }
            Engine.AwakeTree(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
            clone.transform.SetParent(parent, false);
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                copy.Cloned();
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) { Engine.Destroy(obj, t); }
        }
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Engine.SceneData ownScene;

        public GameObject(string name)
        {
            this.name = name;
            ownScene = Engine.NewObjectScene;
            Attach(transform = new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);

        internal Engine.SceneData scene => transform.parentT is null ? ownScene : transform.parentT.gameObject.scene;
        internal bool live => !destroyed && scene != null && scene.loaded;

        /// <summary>
        /// The first activation runs Awake; a deactivation stops the coroutines below.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) { return; }
            activeSelf = value;
            if (value) { Engine.AwakeTree(this); }
            else { Engine.StopCoroutines(this); }
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T));
            c.gameObject = this;
            Attach(c);
            Engine.AwakeTree(this);
            return c;
        }

        internal void Attach(Component c)
        {
            components.Add(c);
            if (c is Behaviour b) { Engine.behaviours.Add(b); }
            if (c is Collider2D col) { Engine.colliders.Add(col); }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) { return t; }
            }
            return default;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        /// <summary>
        /// Active objects of loaded scenes only.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.name == name && g.live && g.activeInHierarchy);

        /// <summary>
        /// Calls the method on every script of this object; one that returns IEnumerator starts as a
        /// coroutine.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Here a script without the method is skipped silently. Unity's SendMessage, by
            // default, logs an error when no script on the object has the method.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = Engine.Method(b.GetType(), methodName);
                if (m == null || b.destroyed) { continue; }
                if (Engine.Invoke(b, m, value) is IEnumerator routine) { Engine.StartRoutine(b, routine, methodName); }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        /// <summary>
        /// Called on a fresh field-by-field copy made by Instantiate, to reset what a copy must not
        /// share.
        /// </summary>
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        internal bool awoken, started;

        public bool enabled { get; set; } = true;

        internal bool running => !destroyed && gameObject.live && gameObject.activeInHierarchy && enabled;

        internal override void Cloned() { awoken = started = false; }
        internal virtual void Awake() { }
        internal virtual void Start() { }
        internal virtual void Update() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal override void Awake() => Call("Awake");
        internal override void Start() => Call("Start");
        internal override void Update() => Call("Update");

        /// <summary>
        /// Runs the script's own method of that name, private or inherited, if it has one.
        /// </summary>
        internal void Call(string method, object value = null)
        {
            MethodInfo m = Engine.Method(GetType(), method);
            if (m != null) { Engine.Invoke(this, m, value); }
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value) =>
            Engine.StartRoutine(this, (IEnumerator)Engine.Invoke(this, Engine.Method(GetType(), methodName), value), methodName);

        /// <summary>
        /// Stops every coroutine of this script started under that name; one that stops itself ends
        /// at its next yield.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.routines.Where(c => c.owner == this && c.name == methodName))
            {
                c.stopped = true;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool stopped, fixedStep;
        internal long readyFrame;
        internal double readyTime;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate { }

    public sealed class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Setting the parent keeps the world position, rotation and scale.
        /// </summary>
        public Transform parent { get => parentT; set => SetParent(value, true); }

        internal void SetParent(Transform p, bool keepWorld)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Engine.SceneData scene = gameObject.scene;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (p is null) { gameObject.ownScene = scene; }
            if (keepWorld)
            {
                position = pos;
                rotation = rot;
                localScale = p is null ? scale : Divide(scale, p.lossyScale);
            }
        }

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        /// <summary>
        /// In this stub eulerAngles can only be set. In Unity it can also be read.
        /// </summary>
        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }

        internal Vector3 lossyScale => parentT is null ? localScale : Multiply(parentT.lossyScale, localScale);

        Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Multiply(localScale, p);
            return parentT is null ? v : parentT.TransformPoint(v);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) { p = parentT.InverseTransformPoint(p); }
            return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        static Vector3 Multiply(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        /// <summary>
        /// A path of child names such as "a/b/c"; inactive children are found too.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (t is null) { return null; }
            }
            return t;
        }

        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here. Unity
        /// throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
    }
}
