// Stand-in for the Unity engine (not the engine): objects, components and scripts, with Unity's
// null test for destroyed objects. The host builds the objects; Engine runs them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, original.transform.rotation);

        // The copy, its scripts' fields and its children; it wakes at once.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Engine.Copy(original, null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(Engine.objects.Where(g => g.IsUnder(copy)));
            return copy;
        }

        public static void Destroy(GameObject obj)
        {
            // The object is gone at once here, whereas Unity's Destroy takes effect at the end of
            // the frame.
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            obj.transform.children.ForEach(child => Destroy(child.gameObject));
            Engine.objects.Remove(obj);
        }

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c is not null);
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool asset, kept;
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            transform.parent = parent?.transform;
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && !asset && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public bool IsUnder(GameObject ancestor) =>
            ReferenceEquals(this, ancestor) || (transform.parent is not null && transform.parent.gameObject.IsUnder(ancestor));

        /// <summary>
        /// Only the flag is set here; Awake for newly active scripts waits for the next
        /// Engine.Frame, whereas Unity runs it during SetActive.
        /// </summary>
        public void SetActive(bool value) => Alive().activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => Alive().components.OfType<T>().FirstOrDefault();

        // A destroyed object throws on use, as in Unity.
        GameObject Alive() => destroyed ? throw new System.InvalidOperationException("The GameObject " + name + " has been destroyed") : this;

        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        /// <summary>
        /// MemberwiseClone is shallow, so a cloned script's fields that point into the original's
        /// hierarchy still point there; Unity's Instantiate remaps such references to the copy.
        /// </summary>
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        // Runs the routine at once up to its first yield; Engine.Frame resumes it.
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, body = routine });
    }

    // Position and rotation relative to the parent; scale is the local one.
    public class Transform : Component
    {
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent is null ? value : Vector3.Scale(Quaternion.Inverse(parent.rotation) * (value - parent.position),
                new Vector3(1 / parent.localScale.x, 1 / parent.localScale.y, 1 / parent.localScale.z));
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        // Keeps the world position and rotation.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var (worldPosition, worldRotation) = (position, rotation);
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(localScale, point);

        public void LookAt(Transform target)
        {
            var direction = target.position - position;
            rotation = Quaternion.Euler(-Mathf.Asin(direction.y / direction.magnitude) * Mathf.Rad2Deg,
                Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0);
        }
    }
}
