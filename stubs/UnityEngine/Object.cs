// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform). Only what the game, its start and its tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as the scripts expect.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// A Component passed in fails the cast to GameObject here, while Unity copies the
        /// component's whole object and returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Clone((GameObject)(Object)original);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Clone((GameObject)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // Components of this type on live objects active in the hierarchy.
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            var found = new List<T>();
            foreach (GameObject g in Host.objects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is T t)
                            found.Add(t);
            return found.ToArray();
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Host.destroyQueue.Add(obj);

        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray())
                    DestroyImmediate(child.gameObject);
                g.transform.Detach();
                foreach (Component c in g.components)
                    c.destroyed = true;
                Host.objects.Remove(g);
            }
            else if (obj is Component c)
            {
                // Unity refuses to destroy a Transform component; here a Transform is marked
                // destroyed and dropped from its object's list like any other component.
                c.gameObject.components.Remove(c);
            }
        }

        // Deep copy of a GameObject: its flags, components with their field values and children;
        // references to parts of the original point at the same parts of the copy.
        static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            f.SetValue(pair.Value, CopyValue(f.GetValue(c), map));
                }
            }
            copy.transform.localPosition = original.transform.position;
            copy.transform.localRotation = original.transform.rotation;
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, where Unity appends "(Clone)".
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components)
                if (!(c is Transform))
                    map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.Attach(copy.transform);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
            }
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            Type type = value?.GetType();
            if (type == null || !type.IsValueType || type.IsPrimitive || type.IsEnum)
                return value;
            // A struct: value is already a boxed copy, so its fields are set in place.
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(value, CopyValue(f.GetValue(value), map));
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            // No Awake or OnEnable runs for the new component here, while Unity calls them at once
            // when the object is active.
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        // Only live objects active in the hierarchy are found.
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that was never defined also gives null here, unlike Unity, which throws.
            foreach (GameObject g in Host.objects)
                if (g.tag == tag && g.activeInHierarchy)
                    return g;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing here, where Unity returns a Coroutine handle that StopCoroutine can use.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    // Position and rotation without scale; children kept in the order they were parented.
    public sealed class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.rotation * localPosition + parentTransform.position;
            set => localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
            }
        }

        internal void Attach(Transform newParent)
        {
            Detach();
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        internal void Detach()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // About the object's own axes.
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }
}
