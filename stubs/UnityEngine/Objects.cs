// A stand-in for Unity's objects, components, transforms and behaviours, written from the
// scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) { return !(o == null); }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>Marks the object, or a component, to be removed at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) {
                Engine.destroyQueue.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only GameObject originals work here, and the clone keeps the original's name; Unity
            // also clones from a component and adds "(Clone)" to the name.
            GameObject clone = ((GameObject)(Object)original).Clone();
            clone.transform.SetParent(parent, false);
            return (T)(Object)clone;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable to the object's behaviours.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake and OnEnable are never called, here or later; Unity calls them at once when a
            // component is added to an active object.
            T component = new T();
            // As Unity's serializer does, serialized list fields start empty rather than null.
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                if (serialized && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null) {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            return (T)Attach(component);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }

        internal GameObject Clone()
        {
            GameObject clone = new GameObject(name, transform.GetType()) { tag = tag, layer = layer, activeSelf = activeSelf };
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            if (transform is RectTransform rect) {
                ((RectTransform)clone.transform).sizeDelta = rect.sizeDelta;
            }
            foreach (Component component in components.Skip(1)) {
                // Components are copied shallowly, so list and reference fields still point at the
                // original's objects; Unity's Instantiate copies serialized data and remaps
                // references inside the cloned hierarchy.
                clone.Attach(component.Copy());
            }
            foreach (Transform child in transform) {
                child.gameObject.Clone().transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        internal void Send(string message, params object[] args)
        {
            if (destroyed || !activeInHierarchy) {
                return;
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
                Call(behaviour, message, args);
            }
        }

        /// <summary>Finds a message by name, private ones too, as Unity does.</summary>
        internal static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        /// <summary>As in Unity, a destroyed component can no longer be used.</summary>
        public Transform transform => destroyed ? throw new InvalidOperationException(name + " has been destroyed") : gameObject.transform;
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        internal Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine to its first yield now, and on from there once a frame; a destroyed behaviour throws.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (transform && routine.MoveNext()) {
                Engine.coroutines.Add((this, routine));
            }
        }
    }

    /// <summary>Local and world position and rotation in a hierarchy; scale is not kept.</summary>
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (worldPositionStays) {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        /// <summary>
        /// Matches the exact name of a direct child only; Unity's Transform.Find also follows paths
        /// such as "a/b".
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.gameObject.name == n); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();
    }

    public class Material : Object
    {
        public Color color;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public static class Time
    {
        public static float time;
        /// <summary>
        /// Always FrameTime; Unity's deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        public static void Quit() { Engine.quit = true; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class ColorUsageAttribute : Attribute
    {
        public ColorUsageAttribute(bool showAlpha, bool hdr) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}
