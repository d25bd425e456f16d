// Stand-in for the Unity engine (objects, components, transforms), written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name = "";
        internal bool destroyed;

        // A component shares its GameObject's name, as in Unity.
        public string name
        {
            get { return NameHolder.m_name; }
            set { NameHolder.m_name = value; }
        }

        Object NameHolder
        {
            get
            {
                Component c = this as Component;
                return c != null && (object)c.m_gameObject != null ? c.m_gameObject : this;
            }
        }

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !Alive(a);
            bool bNull = !Alive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object exists) => Alive(exists);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";
        internal Object ShallowCopy() => (Object)MemberwiseClone();
        public static Object Instantiate(Object original) => Host.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Instantiate(original, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Host.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Host.Instantiate(original, true, position, rotation);

        public static void Destroy(Object obj) => Host.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => Host.Keep(target);
    }

    public sealed class GameObject : Object
    {
        internal Transform m_transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool m_active = true;
        internal bool isAsset;
        internal bool keep;

        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool rect, bool asset)
        {
            m_name = name;
            isAsset = true;
            SetTransform(rect ? new RectTransform() : new Transform());
            if (!asset) Host.SetAssetState(this, false);
        }

        // Object outside the scene for Instantiate, with the copied transform.
        internal GameObject(string name, Transform copiedTransform)
        {
            m_name = name;
            isAsset = true;
            SetTransform(copiedTransform);
        }

        internal void SetTransform(Transform t)
        {
            m_transform = t;
            t.m_gameObject = this;
            components.Insert(0, t);
        }

        public Transform transform => m_transform;
        public bool activeSelf => m_active;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !m_active) return false;
                Transform p = m_transform.m_parent;
                return (object)p == null || p.m_gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            m_active = value;
            if (was && !activeInHierarchy) Host.StopCoroutinesUnder(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Host.AddComponent(this, typeof(T));
        }

        public static GameObject Find(string name) => Host.Find(name);
        public static GameObject FindGameObjectWithTag(string tag) => Host.FindWithTag(tag);
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => (object)m_gameObject == null ? null : m_gameObject.m_transform;

        public string tag
        {
            get { return (object)m_gameObject == null ? null : m_gameObject.tag; }
            set { if ((object)m_gameObject != null) m_gameObject.tag = value; }
        }

        public T GetComponent<T>() => (object)m_gameObject == null ? default(T) : m_gameObject.GetComponent<T>();

        // Gives a clone its own copy of mutable engine state (Instantiate).
        internal virtual void AfterClone()
        {
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this only stores the flag in this stub; in Unity, toggling enabled on an active
        /// object also calls OnEnable or OnDisable on the script.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, false, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, true, repeatRate);
        public void CancelInvoke() => Host.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Host.CancelInvoke(this, methodName);
        public bool IsInvoking() => Host.IsInvoking(this, null);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        /// <summary>
        /// This stub multiplies the local scales along the parent chain and ignores rotation; Unity
        /// derives lossyScale from the world matrix, so the two differ under a rotated parent with
        /// uneven scale.
        /// </summary>
        internal Vector3 lossyScale => (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 position
        {
            get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        internal Transform root => (object)m_parent == null ? this : m_parent.root;

        // Child by name or by "a/b" path below this transform (inactive ones too, as in Unity).
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_children.Find(c => c.name == part);
                if ((object)t == null) return null;
            }
            return t;
        }

        internal bool IsChildOf(Transform p)
        {
            for (Transform t = this; (object)t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, p)) return true;
            }
            return false;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        internal void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent) || ((object)p != null && p.IsChildOf(this))) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if ((object)m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if ((object)p != null) p.m_children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_localScale = (object)p == null ? scale : Vector3.Divide(scale, p.lossyScale);
            }
            if ((object)p != null && (object)m_gameObject != null && p.m_gameObject.isAsset != m_gameObject.isAsset)
            {
                Host.SetAssetState(m_gameObject, p.m_gameObject.isAsset);
            }
        }

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        internal Vector3 InverseTransformPoint(Vector3 p) => Vector3.Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);

        // Local space (Space.Self): the offset is turned by the rotation.
        public void Translate(float x, float y, float z) => position = position + rotation * new Vector3(x, y, z);

        public void LookAt(Transform target)
        {
            if ((object)target != null) LookAt(target.position);
        }

        internal void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }

    public class Camera : Behaviour
    {
    }

    public class Collider : Component
    {
    }

    public class Renderer : Component
    {
        /// <summary>
        /// The getter hands back the stored array itself in this stub, so writing to an element
        /// changes the renderer; Unity's getter returns a new array of per-renderer material
        /// instances.
        /// </summary>
        public Material[] materials { get; set; } = new Material[0];

        /// <summary>
        /// Here the getter returns the first stored material as it is and shares it; Unity's getter
        /// makes and assigns an instance of the material on first access.
        /// </summary>
        public Material material
        {
            get { return materials != null && materials.Length > 0 ? materials[0] : null; }
            set
            {
                Material[] m = materials == null || materials.Length == 0 ? new Material[1] : (Material[])materials.Clone();
                m[0] = value;
                materials = m;
            }
        }

        internal override void AfterClone() => materials = materials == null ? null : (Material[])materials.Clone();
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Any name is stored in this stub, and GetBool of an unset name gives false; Unity warns
        /// when the parameter does not exist in the controller.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        internal override void AfterClone() => bools = new Dictionary<string, bool>(bools);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
