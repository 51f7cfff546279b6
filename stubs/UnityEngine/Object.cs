// Stand-in for UnityEngine's object model (the Unity engine is not rebuilt here): Object with Unity's
// destroyed-equals-null rule, Instantiate (deep copy of the serialized fields, "(Clone)" names, references
// inside the hierarchy remapped), Destroy calling OnDestroy at once, and FindObjectOfType(s) over the
// live scene objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the short type name, as in "Cube (GameObject)", where Unity prints the
        /// namespace-qualified name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is ScriptableObject)
                return (T) Clone(original, new Dictionary<Object, Object>());
            // Any other Object, such as a Material, fails this cast with InvalidCastException,
            // whereas Unity can instantiate any Object.
            var root = original is Component c ? c.gameObject : (GameObject) (Object) original;
            var map = new Dictionary<Object, Object>();
            var copy = CloneHierarchy(root, parent, map);
            copy.name = root.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            // Awake also runs on inactive objects here; Unity waits until they are active and
            // calls OnEnable too.
            foreach (var behaviour in copy.GetComponentsInChildren<MonoBehaviour>(true))
                behaviour.Call("Awake");
            return (T) map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyPlacement(source.transform);
            copy.transform.SetParent(parent);
            foreach (var component in source.components.Where(component => !(component is Transform)))
                map[component] = copy.Attach((Component) Activator.CreateInstance(component.GetType(), true));
            foreach (Transform child in source.transform)
                CloneHierarchy(child.gameObject, copy.transform, map);
            return copy;
        }

        static Object Clone(Object source, Dictionary<Object, Object> map)
        {
            var copy = (Object) Activator.CreateInstance(source.GetType(), true);
            copy.name = source.name + "(Clone)";
            CopyFields(source, copy, map);
            return copy;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic && !field.IsNotSerialized) || field.IsDefined(typeof(SerializeField)) || field.IsDefined(typeof(SerializeReference)))
                        yield return field;
        }

        static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
                if (!field.IsInitOnly)
                    field.SetValue(copy, CopyValue(field.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList) Activator.CreateInstance(value.GetType());
                    foreach (var item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            // A public field of a non-[Serializable] class gives the clone the same instance;
            // Unity skips such a field, leaving the clone with its constructor value.
            if (value.GetType().IsValueType || !IsSerializedClass(value.GetType())) return value;
            var copy = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, copy, map);
            return copy;
        }

        static bool IsSerializedClass(Type type) => type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !type.IsAbstract;

        /// <summary>As the inspector does, a serialized string, array, list or [Serializable] class is never null.</summary>
        internal static T FillSerializedFields<T>(T obj)
        {
            foreach (var field in SerializedFields(obj.GetType()).Where(f => f.GetValue(obj) == null && !f.IsInitOnly && !f.IsDefined(typeof(SerializeReference))))
            {
                var type = field.FieldType;
                if (type == typeof(string)) field.SetValue(obj, "");
                else if (type.IsArray) field.SetValue(obj, Array.CreateInstance(type.GetElementType(), 0));
                else if (!typeof(Object).IsAssignableFrom(type) && IsSerializedClass(type))
                    field.SetValue(obj, type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
            }
            return obj;
        }

        public static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) Destroy(child.gameObject);
                foreach (var component in go.components.Skip(1).ToList()) Destroy(component);
                go.transform.destroyed = true;
                go.transform.SetParent(null);
                GameObject.live.Remove(go);
            }
            else if (obj is Component component)
            {
                try
                {
                    (component as MonoBehaviour)?.Call("OnDestroy");
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                component.gameObject.components.Remove(component);
            }
            // The object compares equal to null from here on; Unity's Destroy takes effect after
            // the current frame.
            obj.destroyed = true;
        }

        /// <summary>
        /// The delay is ignored and the object goes at once; Unity waits that many seconds.
        /// </summary>
        public static void Destroy(Object obj, float delay) => Destroy(obj);
        public static void DestroyImmediate(Object obj) => Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : (GameObject) target;
            go.persistent = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.live.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is called, unlike Unity's CreateInstance, which calls both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => FillSerializedFields((T) Activator.CreateInstance(typeof(T), true));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        /// <summary>Calls a message method (Awake, Start, Update, OnValidate, OnDestroy...) if this class has one.</summary>
        internal void Call(string methodName)
        {
            for (var type = GetType(); type != typeof(Behaviour); type = type.BaseType)
            {
                var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null) continue;
                try
                {
                    method.Invoke(this, null);
                }
                catch (TargetInvocationException e)
                {
                    // The message's exception is rethrown to the caller, such as Instantiate or
                    // AddComponent; Unity logs it and carries on.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
    }

    public sealed class GameObject : Object
    {
        /// <summary>The live objects of the scene; prefabs given to Resources are not in it.</summary>
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Attach(new Transform());
            live.Add(this);
        }

        public Transform transform => (Transform) components[0];
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Objects kept with DontDestroyOnLoad also report the active scene; Unity moves them to a
        /// scene of their own.
        /// </summary>
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = Attach(FillSerializedFields((Component) Activator.CreateInstance(type, true)));
            if (activeInHierarchy) (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            (includeInactive || activeInHierarchy ? components.OfType<T>() : Enumerable.Empty<T>())
                .Concat(transform.Cast<Transform>().SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();

        /// <summary>
        /// Only the flag changes; Unity also runs Awake, OnEnable or OnDisable as activation
        /// changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public void SendMessage(string methodName)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Call(methodName);
        }

        /// <summary>
        /// The name is compared whole, so a '/' is not read as a hierarchy path as Unity does.
        /// </summary>
        public static GameObject Find(string name) => live.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        /// <summary>
        /// Position and rotation are kept per transform and do not follow the parent; in Unity
        /// moving a parent moves its children.
        /// </summary>
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public int childCount => children.Count;

        internal void CopyPlacement(Transform source)
        {
            position = source.position;
            rotation = source.rotation;
            localScale = source.localScale;
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetSiblingIndex(int index)
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Insert(Math.Max(0, Math.Min(index, parent.children.Count)), this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The host registers an asset under a Resources path; a GameObject leaves the scene as a prefab.</summary>
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject prefab)
                foreach (var part in prefab.GetComponentsInChildren<Transform>(true))
                    GameObject.live.Remove(part.gameObject);
        }

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;

        public static T Load<T>(string path) where T : Object =>
            Load(path) is GameObject prefab && typeof(Component).IsAssignableFrom(typeof(T)) ? prefab.GetComponent<T>() : Load(path) as T;
    }
}
