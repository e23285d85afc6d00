// Stand-in for Unity's API, written for this project: game objects, components, the transform
// hierarchy, behaviours and coroutines, with only the members the scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string _name)
        {
            name = _name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating stops the coroutines of the behaviours on this object and below it.
        /// </summary>
        public void SetActive(bool _value)
        {
            active = _value;
            if (!_value)
            {
                foreach (MonoBehaviour _behaviour in transform.GetComponentsInChildren<MonoBehaviour>())
                    _behaviour.StopAllCoroutines();
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T _component = new T();
            _component.gameObject = this;
            components.Add(_component);
            return _component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// The first T on this object or, failing that, on its parents upward.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform _t = transform; _t != null; _t = _t.parent)
            {
                T _found = _t.GetComponent<T>();
                if (_found != null)
                    return _found;
            }
            return default;
        }

        /// <summary>
        /// Every T on this object and on all objects below it.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> _found = gameObject.components.OfType<T>().ToList();
            foreach (Transform _child in transform.children)
                _found.AddRange(_child.GetComponentsInChildren<T>());
            return _found.ToArray();
        }
    }

    /// <summary>
    /// Position, rotation and scale relative to a parent; world values are computed through the
    /// parents.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        /// <summary>
        /// Changes the parent while keeping the world position and rotation.
        /// </summary>
        public void SetParent(Transform _parent)
        {
            Vector3 _position = position;
            Quaternion _rotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = _parent;
            _parent?.children.Add(this);
            position = _position;
            rotation = _rotation;
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse() * value;
        }

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        Vector3 TransformPoint(Vector3 _point)
        {
            Vector3 _local = localPosition + localRotation * new Vector3(_point.x * localScale.x, _point.y * localScale.y, _point.z * localScale.z);
            return parent == null ? _local : parent.TransformPoint(_local);
        }

        Vector3 InverseTransformPoint(Vector3 _point)
        {
            Vector3 _local = localRotation.Inverse() * ((parent == null ? _point : parent.InverseTransformPoint(_point)) - localPosition);
            return new Vector3(_local.x / localScale.x, _local.y / localScale.y, _local.z / localScale.z);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// A script. The engine finds its messages (Start, Update, OnTriggerEnter2D, …) by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the routine at once up to its first yield; the engine resumes it in later frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            Coroutine _coroutine = new Coroutine { owner = this, routine = _routine };
            Engine.coroutines.Add(_coroutine);
            Engine.Step(_coroutine);
            return _coroutine;
        }

        public void StopCoroutine(Coroutine _coroutine)
        {
            _coroutine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine _coroutine in Engine.coroutines)
            {
                if (_coroutine.owner == this)
                    _coroutine.done = true;
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal double resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float _seconds)
        {
            seconds = _seconds;
        }
    }
}
