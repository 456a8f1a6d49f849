// Stand-in for the engine (UnityEngine): objects, game objects, components and behaviours.
// AddComponent runs Awake at once on an active object, or when the object is first activated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideAndDontSave = 61
    }

    public class Object
    {
        internal bool m_Destroyed;
        string m_Name;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public HideFlags hideFlags { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed, bNull = b is null || b.m_Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                EngineHost.s_destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go)
                go.DestroyNow();
            else if (obj is Component c)
                c.DestroyNow();
            else if (obj != null)
                obj.m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of whatever object is given, where Unity accepts only root objects
            // and their components and warns for the rest.
            if (go != null)
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineHost.SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.m_Components).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Copies the object with its children and components; references inside the copy point
        /// into the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var go = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = go.CloneTree(null, map);
            clone.name = go.name + "(Clone)";
            foreach (var component in map.Values.OfType<Component>())
                component.RemapReferences(map);
            clone.Activate();
            return (T)map[original];
        }

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_DontDestroyOnLoad;
        internal bool m_IsAsset;
        bool m_ActiveSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_Components.Add(new Transform { m_GameObject = this });
            EngineHost.s_objects.Add(this);
        }

        public Transform transform => (Transform)m_Components[0];
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value)
                return;
            // Setting false only flips the flag, and setting true only runs Awake: this stub never
            // calls OnEnable or OnDisable, which Unity calls on these changes.
            m_ActiveSelf = value;
            if (value)
                Activate();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type) == null)
                    AddComponent(require.m_Type);
            }
            if (type == typeof(RectTransform))
                return ReplaceTransform();

            var component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            if (component is MonoBehaviour behaviour)
                Serialization.CreateSerializableFields(behaviour);
            m_Components.Add(component);
            if (activeInHierarchy)
                (component as MonoBehaviour)?.CallAwake();
            return component;
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);

        // A UI object's transform is a RectTransform that keeps the pose, parent and children.
        RectTransform ReplaceTransform()
        {
            var old = transform;
            var rect = new RectTransform { m_GameObject = this };
            rect.Replace(old);
            m_Components[0] = rect;
            return rect;
        }

        // Awakes what has not woken yet, here and in the active children.
        internal void Activate()
        {
            if (!activeInHierarchy)
                return;
            foreach (var behaviour in m_Components.OfType<MonoBehaviour>().ToList())
                behaviour.CallAwake();
            foreach (var child in transform.m_Children.ToList())
                child.gameObject.Activate();
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name) { layer = layer, m_ActiveSelf = m_ActiveSelf };
            map[this] = clone;
            clone.transform.CopyPose(transform);
            clone.transform.SetParent(parent, false);
            map[transform] = clone.transform;
            foreach (var component in m_Components.Skip(1))
            {
                // MemberwiseClone copies every field, private and non-serialized ones too, and
                // shares reference values such as lists with the original; Unity copies only
                // serialized fields, deeply, and gives the rest their initial values.
                var copy = (Component)component.ShallowCopy();
                copy.m_GameObject = clone;
                copy.ResetCopy();
                clone.m_Components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in transform.m_Children.ToList())
                child.gameObject.CloneTree(clone.transform, map);
            return clone;
        }

        internal void DestroyNow()
        {
            if (m_Destroyed)
                return;
            var t = transform;
            foreach (var child in t.m_Children.ToList())
                child.gameObject.DestroyNow();
            foreach (var component in m_Components.Skip(1).ToList())
                component.DestroyNow();
            t.SetParent(null, false);
            t.m_Destroyed = m_Destroyed = true;
            EngineHost.s_objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !m_GameObject.activeInHierarchy)
                return default;
            var found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (var child in transform.m_Children)
            {
                found = child.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default;
        }

        internal virtual void ResetCopy() { }

        internal void RemapReferences(Dictionary<Object, Object> map)
        {
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields that hold an object directly are remapped; Unity also remaps
                    // references inside arrays, lists and serializable classes.
                    if (field.GetValue(this) is Object value && map.TryGetValue(value, out var copy))
                        field.SetValue(this, copy);
                }
            }
        }

        internal virtual void DestroyNow()
        {
            if (m_Destroyed)
                return;
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> m_Routine = new Stack<IEnumerator>();
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive object, where Unity refuses with an error; any yielded
            // value that is not an IEnumerator waits exactly one frame, so timed waits are not
            // honoured as in Unity.
            var coroutine = new Coroutine();
            coroutine.m_Routine.Push(routine);
            EngineHost.StepCoroutine(coroutine);
            if (coroutine.m_Routine.Count > 0)
                EngineHost.s_coroutines.Add((this, coroutine));
            return coroutine;
        }

        internal override void ResetCopy()
        {
            m_Awoken = m_Started = false;
            // A copy is always enabled, whereas Unity's Instantiate keeps the original's enabled
            // state.
            enabled = true;
        }

        internal void CallAwake()
        {
            if (m_Awoken)
                return;
            m_Awoken = true;
            Call("Awake");
        }

        internal void Call(string method)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (info != null && !info.IsAbstract)
                {
                    info.Invoke(this, null);
                    return;
                }
            }
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
                return;
            if (m_Awoken)
                Call("OnDestroy");
            base.DestroyNow();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Neither Awake nor OnEnable runs here, unlike Unity's CreateInstance.
            var instance = (T)Activator.CreateInstance(typeof(T), true);
            Serialization.CreateSerializableFields(instance);
            return instance;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;
        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { }
}
