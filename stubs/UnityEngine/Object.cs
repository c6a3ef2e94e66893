/*
 * Engine stand-in: objects, game objects and components. Instantiate makes a deep copy whose
 * references into the copied hierarchy point at the copy; Destroy takes an object out of the tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists.destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go)
                return go.Copy() as T;
            if (original is Component component)
            {
                GameObject copy = component.gameObject.Copy();
                return copy.components[component.gameObject.components.IndexOf(component)] as T;
            }
            // Objects that are neither game objects nor components throw here, unlike Unity, which
            // can instantiate any Object, such as a ScriptableObject.
            throw new NotSupportedException("Instantiate of " + original.GetType().Name);
        }

        /// <summary>
        /// Each branch takes effect at once in this stub, unlike Unity, which delays the actual
        /// destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.SetParent(null, false);
                SceneManager.Detach(go);
                go.MarkDestroyed();
            }
            else if (obj is Component component)
            {
                // A Transform is removed here like any other component, unlike Unity, which
                // refuses to destroy a Transform and logs an error.
                component.gameObject.components.Remove(component);
                PlayerLoop.Destroyed(component);
            }
            else if (obj != null)
            {
                obj.destroyed = true;
            }
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        private bool m_Active = true;

        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool isUI = Array.Exists(components, t => typeof(UI.Graphic).IsAssignableFrom(t));
            Attach(isUI ? new RectTransform() : new Transform());
            SceneManager.AddRoot(this);
            foreach (Type type in components)
                AddComponent(type);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_Active || destroyed)
                    return false;
                Transform parent = transform.parent;
                return parent == null ? SceneManager.IsRoot(this) : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            // Neither value calls OnEnable or OnDisable in this stub, unlike Unity. Turning an
            // object on only runs Awake for behaviours that have not had it yet.
            m_Active = value;
            if (value)
                PlayerLoop.Awaken(this);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject root in SceneManager.Roots())
            {
                GameObject found = Find(root, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static GameObject Find(GameObject go, string name)
        {
            if (!go.m_Active)
                return null;
            if (go.name == name)
                return go;
            foreach (Transform child in go.transform.children)
            {
                GameObject found = Find(child.gameObject, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(required.type) == null)
                    AddComponent(required.type);
            if (typeof(UI.Graphic).IsAssignableFrom(type) && !(transform is RectTransform))
                AddComponent(typeof(RectTransform));
            if (type == typeof(RectTransform))
            {
                RectTransform rect = new RectTransform();
                transform.MoveTo(rect);
                components.Remove(transform);
                Attach(rect);
                return rect;
            }
            Component component = (Component)Activator.CreateInstance(type);
            Attach(component);
            if (activeInHierarchy)
                PlayerLoop.Awaken(this);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                transform = t;
                components.Insert(0, t);
            }
            else
            {
                components.Add(component);
            }
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
                if (type.IsInstanceOfType(component))
                    return component;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component component in go.components)
                if (component is T match)
                    found.Add(match);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, includeInactive, found);
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component component in components)
                PlayerLoop.Destroyed(component);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.MarkDestroyed();
        }

        /// <summary>
        /// The deep copy that Instantiate returns, placed at the root of the active scene.
        /// </summary>
        internal GameObject Copy()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(map);
            foreach (Object made in map.Values)
                if (made is Component component && !(component is Transform))
                    Remap(component, map);
            SceneManager.AddRoot(copy);
            if (copy.activeInHierarchy)
                PlayerLoop.Awaken(copy);
            return copy;
        }

        private GameObject CopyTree(Dictionary<Object, Object> map)
        {
            GameObject copy = (GameObject)ShallowCopy();
            map[this] = copy;
            copy.components = new List<Component>();
            copy.transform = null;
            foreach (Component component in components)
            {
                Component made = component.CopyFor(copy);
                map[component] = made;
                copy.Attach(made);
            }
            foreach (Transform child in transform.children)
            {
                GameObject childCopy = child.gameObject.CopyTree(map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    // A UnityEvent field gets a new empty instance, so the copy loses its
                    // listeners, unlike Unity, whose copy keeps the persistent listeners.
                    if (value is Object reference && map.TryGetValue(reference, out Object copy))
                        field.SetValue(component, copy);
                    else if (value is UnityEventBase)
                        field.SetValue(component, Activator.CreateInstance(value.GetType()));
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        internal virtual Component CopyFor(GameObject owner)
        {
            // MemberwiseClone copies every field, serialized or not, unlike Unity, which carries
            // only serialized fields into the clone.
            Component copy = (Component)ShallowCopy();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Here this is a plain field, so changing it calls no OnEnable or OnDisable, unlike
        /// Unity's property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override Component CopyFor(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CopyFor(owner);
            copy.awoken = copy.started = false;
            return copy;
        }

        /// <summary>
        /// This stub starts the coroutine even on an inactive object, unlike Unity, which refuses
        /// and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }
}
