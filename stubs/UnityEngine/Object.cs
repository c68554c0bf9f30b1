// Stand-in for the Unity engine (not the engine itself): its objects, components and scene hierarchy,
// with only the members that the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>Clones the whole object of original at the scene root and returns the clone's counterpart.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = source.Clone(null);
            clone.name = source.name + "(Clone)";
            // Only the position is applied and the rotation argument is ignored in this stub,
            // while Unity gives the clone that rotation too.
            clone.transform.position = position;
            if (original is GameObject)
                return (T)(Object)clone;
            return (T)(Object)clone.components[source.components.IndexOf((Component)(Object)original)];
        }

        public static void Destroy(Object obj)
        {
            if (obj.destroyed)
                return;
            // Here the object compares equal to null at once, while Unity only marks it and
            // destroys it after the current frame's Update loop.
            obj.destroyed = true;
            GameObject go = obj as GameObject;
            if ((object)go == null)
                return;
            go.SetActive(false);
            foreach (Component component in go.components)
                component.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
                Destroy(child.gameObject);
            go.transform.parent = null;
            EngineLoop.objects.Remove(go);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component
        {
            // No Awake or OnEnable is called here, while Unity calls them on a new component of an
            // active object before AddComponent returns.
            T component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        /// <summary>Calls the method, even a private one, on every MonoBehaviour of an active object.</summary>
        public void SendMessage(string methodName)
        {
            if (!activeInHierarchy)
                return;
            // A method that no behaviour has is ignored here, while Unity's SendMessage by default
            // logs an error when the message has no receiver.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
                EngineLoop.Call(behaviour, methodName);
        }

        /// <summary>The first active object of that name, else null.</summary>
        public static GameObject Find(string name)
        {
            return EngineLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour)
                EngineLoop.behaviours.Add((MonoBehaviour)component);
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found, includeInactive);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name) { activeSelf = activeSelf };
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localScale = transform.localScale;
            foreach (Component component in components.Where(c => !(c is Transform)))
                clone.Attach(component.Copy());
            foreach (Transform child in transform.children)
                child.gameObject.Clone(clone.transform);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        /// <summary>
        /// MemberwiseClone keeps each reference field as it is, so a copy still points at the
        /// original's objects, while Unity's Instantiate points references within the cloned
        /// hierarchy at the clones.
        /// </summary>
        internal virtual Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.Pending { behaviour = this, method = methodName, at = Time.time + time });
        }

        /// <summary>Runs the routine up to its first yield now, and on from there in later frames.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            EngineLoop.Resume(new EngineLoop.Pending { behaviour = this, routine = routine });
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.started = false;
            return copy;
        }
    }

    /// <summary>Position only: world position = parent's position + localPosition; rotation is not modelled.</summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if ((object)parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if ((object)value != null)
                    value.children.Add(this);
                position = world;
            }
        }
    }
}
