// Plain stand-in for the Unity engine, which is not on these machines: game objects, components and
// transforms, with only the members that src/ calls and the few that the start and the tests need.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        static bool Missing(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Missing(a) ? Missing(b) : !Missing(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destroy acts at once here: the object and its children are flagged and leave the scene
        /// immediately, while Unity delays destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                go.Remove();
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        /// <summary>
        /// Only a GameObject works here; a component throws on the cast, while Unity accepts one
        /// and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        /// <summary>A live copy in the active scene; its components wake after their fields are copied.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Fields are copied as they are, so a copied reference to part of the original still
            // points there; Unity redirects references inside the copied hierarchy to the copy.
            GameObject copy = original.Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Wake();
            return copy;
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene)
                SceneManager.roots.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.padre is null || transform.padre.gameObject.activeInHierarchy);

        /// <summary>
        /// No OnEnable or OnDisable is called here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                PlayerLoop.Call(behaviour, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);

        internal void Remove()
        {
            foreach (GameObject go in Tree())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            if (transform.padre is null)
                SceneManager.roots.Remove(this);
            else
                transform.padre.children.Remove(transform);
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent is null ? name + "(Clone)" : name, parent is null);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.padre = parent;
            parent?.children.Add(copy.transform);
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)Activator.CreateInstance(component.GetType());
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(clone, field.GetValue(component));
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void Wake()
        {
            foreach (MonoBehaviour behaviour in Tree().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList())
                PlayerLoop.Call(behaviour, "Awake");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
        public bool enabled = true;
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
        public void StopAllCoroutines() => PlayerLoop.StopCoroutines(this);
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        internal Transform padre;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => padre is null ? localPosition : padre.TransformPoint(localPosition);
            set => localPosition = padre is null ? value : Quaternion.Inverse(padre.rotation) * (value - padre.position);
        }

        public Quaternion rotation
        {
            get => padre is null ? localRotation : padre.rotation * localRotation;
            set => localRotation = padre is null ? value : Quaternion.Inverse(padre.rotation) * value;
        }

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => padre;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                if (padre is null) SceneManager.roots.Remove(gameObject); else padre.children.Remove(this);
                padre = value;
                if (value is null) SceneManager.roots.Add(gameObject); else value.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    /// <summary>Stand-in only: sets a [SerializeField] field by name, as a scene file does when it loads.</summary>
    public static class SceneFile
    {
        public static T Set<T>(this T component, string field, object value) where T : Component
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
            return component;
        }
    }
}
