// Stand-in for Unity's object model (Object, GameObject, Component, Transform, Behaviour, MonoBehaviour):
// only the members that the game's scripts and its start call, written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// There is no == overload here, so a destroyed object still compares unequal to null, unlike
    /// Unity, where a destroyed object equals null.
    /// </summary>
    public class Object
    {
        static int lastId;
        [NonSerialized] internal readonly int id = ++lastId;
        [NonSerialized] string ownName;

        public virtual string name
        {
            get => ownName;
            set => ownName = value;
        }

        /// <summary>Copies the object's whole hierarchy into the running scene and gives back the counterpart of original.</summary>
        public static T Instantiate<T>(T original) where T : Object => Copy(original, null, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Copy(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Copy(original, position, rotation, parent);

        /// <summary>Removes a GameObject with its children, or one component, at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.pendingDestroys.Add(obj);
            }
        }

        /// <summary>The live components of type T in the running scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.SelectMany(o => o.components).OfType<T>().ToArray();

        static T Copy<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var counterparts = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, counterparts);
            foreach (var pair in counterparts)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                    {
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            // Every field not marked NonSerialized is copied, private ones and
                            // dictionaries too, unlike Unity, whose clones get only serialized
                            // fields and keep the rest as a fresh instance has them.
                            if (!field.IsDefined(typeof(NonSerializedAttribute)))
                            {
                                field.SetValue(pair.Value, CopyValue(field.GetValue(from), counterparts));
                            }
                        }
                    }
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.parent = parent;
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            return (T)counterparts[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> counterparts)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            counterparts[source] = copy;
            counterparts[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                counterparts[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (Transform child in source.transform.children)
            {
                CopyHierarchy(child.gameObject, counterparts).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>References into the copied hierarchy go to their counterparts; arrays and collections are copied.</summary>
        static object CopyValue(object value, Dictionary<Object, Object> counterparts)
        {
            switch (value)
            {
                case Object obj:
                    return counterparts.TryGetValue(obj, out Object counterpart) ? counterpart : obj;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    if (!array.GetType().GetElementType().IsValueType)
                    {
                        for (int i = 0; i < array.Length; i++)
                        {
                            arrayCopy.SetValue(CopyValue(array.GetValue(i), counterparts), i);
                        }
                    }
                    return arrayCopy;
                case IDictionary dictionary:
                    return Activator.CreateInstance(dictionary.GetType(), dictionary);
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, counterparts));
                    }
                    return listCopy;
                default:
                    return value;
            }
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        /// <summary>In the running scene: not a prefab and not destroyed.</summary>
        [NonSerialized] internal bool live;
        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when a tag not defined in the project
        /// is set.
        /// </summary>
        public string tag = "Untagged";

        /// <summary>A new GameObject joins the running scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.Join(this);
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component, new() => Attach(new T());

        internal T Attach<T>(T component) where T : Component
        {
            component.owner = this;
            components.Add(component);
            Engine.Changed();
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        /// <summary>The live object of exactly that name.</summary>
        public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag => owner.tag;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public Component GetComponent(Type type) => owner.GetComponent(type);

        /// <summary>This object's components of type T and its descendants', the object itself first.</summary>
        public T[] GetComponentsInChildren<T>() => Below(transform).SelectMany(t => t.gameObject.components).OfType<T>().ToArray();

        static IEnumerable<Transform> Below(Transform top) => new[] { top }.Concat(top.children.SelectMany(Below));
    }

    /// <summary>
    /// Place, turn and size, each kept relative to the parent, so that children keep their place as the parent
    /// moves and turns.
    /// </summary>
    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Setting the parent keeps the world place and turn.</summary>
        public Transform parent
        {
            get => parentTransform;
            // The local scale is left as it is, unlike Unity, which also adjusts it to keep the
            // world scale.
            set
            {
                Vector3 place = position;
                Quaternion turn = rotation;
                SetParent(value);
                position = place;
                rotation = turn;
            }
        }

        internal void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : Quaternion.Multiply(parentTransform.rotation, localRotation);
            set => localRotation = parentTransform == null ? value.normalized : Quaternion.Multiply(parentTransform.rotation.inverse, value.normalized);
        }

        /// <summary>In degrees, each within 0..360.</summary>
        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += TransformDirection(translation);

        /// <summary>Turns about the object's own axes, by Euler angles in degrees.</summary>
        public void Rotate(Vector3 eulers) => localRotation = Quaternion.Multiply(localRotation, Quaternion.Euler(eulers)).normalized;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        internal Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        internal Vector3 InverseTransformPoint(Vector3 point) => InverseTransformVector(point - position);

        internal Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 unscaled = rotation.inverse * vector, scale = lossyScale;
            return new Vector3(unscaled.x / scale.x, unscaled.y / scale.y, unscaled.z / scale.z);
        }

        internal bool IsChildOf(Transform ancestor)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == ancestor)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// A script. The engine calls its own Start, FixedUpdate, Update, LateUpdate and OnTriggerEnter, found by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
    }
}
