// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, ScriptableObject and the attributes the scripts use. Only what src/ and example/ call.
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
        internal bool destroyed;
        internal virtual bool gone => destroyed;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // As in Unity, a destroyed Object equals null and converts to false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.gone, bNull = b is null || b.gone;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static GameObject Instantiate(GameObject original, Transform parent = null, bool worldPositionStays = false) =>
            Copy(original, parent, worldPositionStays, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Copy(original, null, false, t => { t.position = position; t.rotation = rotation; });

        // The copy gets Awake and OnEnable once it exists whole, with its references into itself pointing at its copies.
        static GameObject Copy(GameObject original, Transform parent, bool worldPositionStays, Action<Transform> place)
        {
            Engine.building = true;
            var map = new Dictionary<object, object>();
            GameObject copy = Clone(original, map);
            copy.name = original.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            place?.Invoke(copy.transform);
            foreach (Component c in map.Values.OfType<Component>().Where(c => c is not Transform))
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c);
                        if (value is Object o && map.TryGetValue(o, out object mapped)) f.SetValue(c, mapped);
                        else if (value is Object[] array)
                        {
                            var copied = (Object[])array.Clone();
                            for (int i = 0; i < copied.Length; i++)
                                if (copied[i] is not null && map.TryGetValue(copied[i], out mapped)) copied[i] = (Object)mapped;
                            f.SetValue(c, copied);
                        }
                    }
            Engine.building = false;
            Engine.Wake(copy);
            return copy;
        }

        static GameObject Clone(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { layer = original.layer, tag = original.tag, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component c in original.components.Skip(1))
            {
                // MemberwiseClone is shallow, and only Object and Object[] fields are remapped
                // below. So a List, or an array of anything but Object, stays shared between
                // original and copy. Unity's Instantiate gives the copy its own serialized lists
                // and arrays.
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                if (k is Behaviour b) b.awoken = b.started = b.enabledCalled = false;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in original.transform)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, scene;
        public Transform transform;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            // What the host builds before it loads the first scene is an asset.
            if (Engine.scene != null)
            {
                scene = true;
                Engine.objects.Add(this);
            }
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is Behaviour b && scene && !Engine.building && activeInHierarchy) Engine.Wake(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!scene || Engine.building || was == activeInHierarchy) return;
            if (value) Engine.Wake(this);
            else Engine.Sleep(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool gone => destroyed || gameObject.gone;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => Engine.Tree(gameObject).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awoken, started, enabledCalled;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) Engine.Enable(this);
                else Engine.Disable(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.repeats.Add((this, methodName, Time.time + time, repeatRate));
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = "" };
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        Transform up;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent => up;

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            up?.children.Remove(this);
            up = parent;
            up?.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            // Transforms in this stub have no scale, so a child's world position is the parent's
            // position plus its rotated local offset; Unity also multiplies that offset by the
            // parent's scale.
            get => up == null ? localPosition : up.position + up.rotation * localPosition;
            set => localPosition = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position);
        }
        public Quaternion rotation
        {
            get => up == null ? localRotation : up.rotation * localRotation;
            set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Transform root => up == null ? this : up.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
                if ((t = t.children.Find(c => c.name == part)) == null) return null;
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    }

    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class CreateAssetMenuAttribute : Attribute { }
}
