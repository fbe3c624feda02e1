// Stand-in for Unity's scene graph: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform,
// with Unity's lifecycle (Awake, OnEnable, Start, OnDisable, OnDestroy), SendMessage and Unity's null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceId;
        readonly int instanceId = ++lastInstanceId;
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        /// <summary>
        /// Compares references only, so a destroyed object is not Equal to null here, unlike Unity,
        /// whose Equals gives the same answer as its == operator.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // Only prefab assets (from Resources.Load) can be instantiated: each copy is built fresh from its file.
        public static Object Instantiate(Object original)
        {
            // The copy is rebuilt from the asset's file, so changes made to the original at run
            // time are not copied, unlike Unity, which clones any object as it is now. An original
            // that is neither a GameObject nor a Component fails the cast.
            GameObject asset = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = PrefabLoader.Build(asset.assetPath, false);
            copy.name = asset.name + "(Clone)";
            Host.AddToScene(copy);
            if (original is GameObject)
                return copy;
            return copy.GetComponent(original.GetType());
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keptOnLoad = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            // Searches components only, so asking for typeof(GameObject) gives an empty array
            // here, unlike Unity, which returns the active GameObjects.
            return Host.ActiveObjects().SelectMany(go => go.components).Where(c => type.IsInstanceOfType(c)).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal string assetPath;
        internal bool inScene;
        internal bool keptOnLoad;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool addToScene)
        {
            this.name = name;
            AddRaw(typeof(Transform));
            if (addToScene)
                Host.AddToScene(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return inScene && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
                Lifecycle.Refresh(this);
        }

        public bool CompareTag(string otherTag)
        {
            // A plain string comparison: a tag that is not defined gives false in this stub,
            // unlike Unity, which reports an error.
            return tag == otherTag;
        }

        internal Component AddRaw(Type type)
        {
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.owner = this;
            components.Add(comp);
            return comp;
        }

        public Component AddComponent(Type type)
        {
            if (type == null)
                return null;
            Component comp = AddRaw(type);
            if (activeInHierarchy)
                Lifecycle.Awaken(comp);
            return comp;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform)
                Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T comp = t.gameObject.GetComponent<T>();
                if (comp != null)
                    return comp;
            }
            return default(T);
        }

        // Calls the method on every MonoBehaviour of this object, enabled or not; no receiver is no error.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, unlike Unity, which logs an error when
            // RequireReceiver finds no method.
            foreach (var comp in components.OfType<MonoBehaviour>().ToArray())
                Lifecycle.Call(comp, methodName, value);
        }

        // A plain name is a root object's name or any active object's; a path "A/B" starts at a root.
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string rootName = name.Substring(0, name.IndexOf('/'));
                foreach (var root in Host.ActiveObjects().Where(g => g.transform.parent == null && g.name == rootName))
                {
                    Transform t = root.transform.Find(name.Substring(rootName.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                return null;
            }
            return Host.ActiveObjects().FirstOrDefault(g => g.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public bool CompareTag(string otherTag)
        {
            return owner.CompareTag(otherTag);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            owner.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && gameObject.activeInHierarchy)
                    Lifecycle.SetEnabled(mb, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;

        // Runs the routine to its first yield at once; on an inactive object it does not start, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Returns null silently, unlike Unity, which also logs an error saying the coroutine
            // couldn't be started.
            if (!gameObject.activeInHierarchy)
                return null;
            var coroutine = new Coroutine(this, routine);
            Host.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Host.coroutines.Where(c => c.owner == this && c.root == routine))
                c.done = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// Nothing stops a transform from being parented to itself or to one of its descendants,
        /// unlike Unity, which refuses such a parent.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                // World scale is kept per axis by dividing by the parent's lossy scale, ignoring
                // rotation. Under a rotated parent with uneven scale, the result can differ from
                // Unity's.
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (was != gameObject.activeInHierarchy)
                Lifecycle.Refresh(gameObject);
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        // Both turn about the object's own axes.
        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        // A path "A/B" of child names below this transform.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }
    }

    // Unity's message calls: found by name on any visibility, through base classes, cached per type.
    static class Lifecycle
    {
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, bool withValue)
        {
            string key = type.FullName + ":" + name + ":" + withValue;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToList();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withValue ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            methods[key] = found;
            return found;
        }

        // Exceptions are printed and the frame goes on, as Unity logs them.
        internal static object Call(MonoBehaviour comp, string name, object value = null)
        {
            MethodInfo method = Find(comp.GetType(), name, value != null);
            if (method == null)
                return null;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            try
            {
                return method.Invoke(comp, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine("[Error] " + comp.GetType().Name + "." + name + ": " + e.InnerException);
                return null;
            }
        }

        internal static void Awaken(Component comp)
        {
            var mb = comp as MonoBehaviour;
            if (mb == null || mb.awoken)
                return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
                SetEnabled(mb, true);
        }

        internal static void SetEnabled(MonoBehaviour mb, bool on)
        {
            if (mb.onEnableCalled == on)
                return;
            mb.onEnableCalled = on;
            Call(mb, on ? "OnEnable" : "OnDisable");
        }

        // Brings a subtree's components in line with its activeInHierarchy, parents first.
        internal static void Refresh(GameObject go)
        {
            bool on = go.activeInHierarchy;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (go.activeInHierarchy != on || mb.destroyed)
                    break;
                if (on && !mb.awoken)
                    Awaken(mb);
                else if (mb.awoken && mb.enabled)
                    SetEnabled(mb, on);
                if (!on)
                    foreach (var c in Host.coroutines.Where(c => c.owner == mb))
                        c.done = true;
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf && go.activeInHierarchy == on)
                    Refresh(child.gameObject);
        }
    }
}
