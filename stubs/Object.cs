// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour, Transform):
// Unity is not rebuilt; this holds only the members the game's scripts, the start and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Scripts find objects through Host.objects, where each GameObject is added whether
    /// constructed or cloned. Components sit in their GameObject's list. Instantiate clones a whole
    /// tree, points references inside it at the copies and hands the clone to Host.Awaken.
    /// </summary>
    public class Object
    {
        string ownName;
        internal bool destroyed;

        public virtual string name { get { return ownName; } set { ownName = value; } }

        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        public static Object Instantiate(Object original) { return Instantiate(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, (Quaternion?)rotation); }

        // Clones the object with its children, components and their field values; references inside the clone point at the clone.
        static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (Object copy in map.Values)
                if (copy is Component)
                    for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            object value = field.GetValue(copy);
                            Object target;
                            if (value is Object && map.TryGetValue((Object)value, out target))
                                field.SetValue(copy, target);
                            else if (value is Object[] && field.FieldType.IsArray)
                            {
                                Array items = (Array)((Array)value).Clone();
                                for (int i = 0; i < items.Length; i++)
                                    if (items.GetValue(i) != null && map.TryGetValue((Object)items.GetValue(i), out target))
                                        items.SetValue(target, i);
                                field.SetValue(copy, items);
                            }
                        }
            clone.name = source.name + "(Clone)";
            if (position != null) clone.transform.position = position.Value;
            if (rotation != null) clone.transform.rotation = rotation.Value;
            clone.transform.parent = null;
            Host.Awaken(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            // MemberwiseClone is shallow, so a List or other reference field that is not an Object
            // stays shared by original and clone, unlike Unity, which gives the clone its own copy
            // of serialized collections.
            var copy = (GameObject)source.MemberwiseClone();
            map[source] = copy;
            copy.components = new List<Component>();
            foreach (Component c in source.components)
            {
                var cc = (Component)c.MemberwiseClone();
                cc.gameObject = copy;
                if (cc is MonoBehaviour) ((MonoBehaviour)cc).awoken = ((MonoBehaviour)cc).started = false;
                copy.components.Add(cc);
                map[c] = cc;
            }
            copy.transform = (Transform)map[source.transform];
            copy.transform.children = new List<Transform>();
            Host.objects.Add(copy);
            foreach (Transform child in source.transform)
            {
                Transform childCopy = CloneTree(child.gameObject, map).transform;
                childCopy.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Host.destroys.Add(new KeyValuePair<double, Object>(Time.now + t, obj));
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (GameObject go in Host.objects)
                if (go.activeInHierarchy && go.GetComponent<T>() != null)
                    return go.GetComponent<T>();
            return null;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;

        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            if (value) Host.Awaken(this);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T) return (T)c;
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            foreach (RequireComponent required in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Exists(c => required.type.IsInstanceOfType(c)))
                    AddComponent((Component)Activator.CreateInstance(required.type));
            return (T)AddComponent(new T());
        }

        Component AddComponent(Component c)
        {
            c.gameObject = this;
            if (c is Transform && transform != null)
            {
                // A RectTransform takes the place of the plain Transform, as in Unity.
                components.Remove(transform);
                transform = (Transform)c;
            }
            components.Add(c);
            if (c is MonoBehaviour) Host.Awaken(this);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        /// <summary>
        /// Only the getter is overridden: setting a component's name stores it where nothing reads
        /// it and leaves the GameObject's name alone, unlike Unity, where it renames the
        /// GameObject.
        /// </summary>
        public override string name { get { return gameObject.name; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Returns nothing here, so one routine cannot yield on another, unlike Unity's
        /// StartCoroutine, which returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { Host.StartCoroutine(this, routine); }

        public void StartCoroutine(string methodName) { StartCoroutine((IEnumerator)Host.Call(this, methodName)); }

        public void StopAllCoroutines() { Host.routines.RemoveAll(r => r.owner == this); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, next = Time.now + time, rate = repeatRate });
        }
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 worldPosition;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        // Positions are kept in the world; a move carries the children along.
        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children) child.position += delta;
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        /// <summary>
        /// Matches a direct child's name only; Unity's Find also follows slash-separated paths.
        /// </summary>
        public Transform FindChild(string name) { return children.Find(c => c.name == name); }

        public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type) { this.type = type; }
    }
}
