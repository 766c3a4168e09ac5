// Stand-in for Unity's engine: game objects, their components and their transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        readonly Transform _transform;
        bool _active = true;

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform { gameObject = this };
            Components.Add(_transform);
            Player.Objects.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            _active = value;
            if (activeInHierarchy)
                foreach (var behaviour in GetComponentsInChildren<MonoBehaviour>())
                    Player.Awake(behaviour);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            Components.Add(component);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null && activeInHierarchy)
                Player.Awake(behaviour);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(string type)
        {
            return Components.FirstOrDefault(i => i.GetType().Name == type);
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return ActiveTree().SelectMany(i => i.Components.OfType<T>()).ToArray();
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in Components.OfType<MonoBehaviour>().ToList())
                Player.Send(behaviour, methodName, value);
        }

        IEnumerable<GameObject> ActiveTree()
        {
            if (!activeInHierarchy)
                return Enumerable.Empty<GameObject>();
            return new[] { this }.Concat(transform.Children.SelectMany(i => i.gameObject.ActiveTree()));
        }

        internal override void DestroyNow()
        {
            foreach (var child in transform.Children.ToList())
                child.gameObject.DestroyNow();
            foreach (var component in Components)
                component.Destroyed = true;
            transform.parent = null;
            Player.Objects.Remove(this);
            base.DestroyNow();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(string type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        internal override void DestroyNow()
        {
            gameObject.Components.Remove(this);
            base.DestroyNow();
        }
    }

    /// <summary>
    /// The world position is the parent's position plus the local one; parent rotation and scale
    /// are left out.
    /// </summary>
    public sealed class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; }
        public Quaternion localRotation { get; set; }

        internal Transform()
        {
            localScale = Vector3.one;
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// As in Unity, a new parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                var world = position;
                if ((object)_parent != null)
                    _parent.Children.Remove(this);
                _parent = value;
                if ((object)_parent != null)
                    _parent.Children.Add(this);
                position = world;
            }
        }

        public int childCount { get { return Children.Count; } }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        /// <summary>
        /// Only a direct child's name matches, while Unity's Find also takes a path such as a/b
        /// through grandchildren.
        /// </summary>
        public Transform FindChild(string name)
        {
            return Children.FirstOrDefault(i => i.name == name);
        }

        /// <summary>
        /// Adds the angles to the stored Euler ones, which matches Unity's self-space rotation only
        /// while every turn stays about one axis.
        /// </summary>
        public void Rotate(Vector3 eulerAngles)
        {
            var angles = localRotation.eulerAngles;
            localRotation = Quaternion.Euler(angles.x + eulerAngles.x, angles.y + eulerAngles.y, angles.z + eulerAngles.z);
        }
    }
}
