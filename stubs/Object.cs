// Stand-in for the Unity engine: objects, components, the transform hierarchy and cloning.
// Only the members that the game's scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                Engine.destroyQueue.Add(gameObject);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var root = (target as GameObject ?? ((Component) target).gameObject).transform;
            while (root.parent != null)
            {
                root = root.parent;
            }

            root.gameObject.scene?.roots.Remove(root.gameObject);
            root.gameObject.scene = Engine.dontDestroyOnLoad;
            Engine.dontDestroyOnLoad.roots.Add(root.gameObject);
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is not GameObject source)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            var map = new Dictionary<Object, Object>();
            var clone = Clone(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var (from, to) in map)
            {
                if (from is Component component && component is not Transform)
                {
                    CopyFields(component, (Component) to, map);
                }
            }

            if (parent != null)
            {
                clone.transform.SetParent(parent);
            }
            else
            {
                clone.scene = Engine.active;
                Engine.active?.roots.Add(clone);
            }

            Engine.Activate(clone);
            return (T) (Object) clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = Instantiate(original);
            var transform = ((GameObject) (Object) clone).transform;
            transform.position = position;
            transform.localRotation = rotation;
            return clone;
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false)
            {
                tag = source.tag, layer = source.layer, activeSelf = source.activeSelf
            };
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var component in source.components.Where(c => c is not Transform))
            {
                var copy = (Component) Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }

            foreach (var child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.SetParent(clone.transform);
            }

            return clone;
        }

        // Copies what the engine serializes (public or [SerializeField] fields), pointing references
        // into the cloned hierarchy at the clone's own part; a material is never shared.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                     BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType) ||
                        !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }

                    var value = field.GetValue(from);
                    if (value is Object o && o is not null && map.TryGetValue(o, out var mapped))
                    {
                        value = mapped;
                    }
                    else if (value is Material material)
                    {
                        value = new Material(material);
                    }

                    field.SetValue(to, value);
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new();
        internal Scene scene;

        public GameObject(string name = "New Game Object", params Type[] components) : this(name, true)
        {
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        // A new object goes to the scene being built or played; with none, it is an asset.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene)
            {
                scene = Engine.building ?? Engine.active;
                scene?.roots.Add(this);
            }
        }

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal Scene Root => transform.parent != null ? transform.parent.gameObject.Root : scene;

        internal bool Live => Root is { isLoaded: true } && !destroyed;

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }

            var wasActive = Engine.Hierarchy(this).Where(g => g.activeInHierarchy).ToList();
            activeSelf = value;
            if (!Live)
            {
                return;
            }

            if (value)
            {
                Engine.Activate(this);
                return;
            }

            foreach (var component in wasActive.SelectMany(g => g.components))
            {
                Engine.Send(component, "OnDisable");
            }
        }

        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (var required in type.GetCustomAttributes<RequireComponent>())
            {
                if (components.All(c => !required.type.IsInstanceOfType(c)))
                {
                    AddComponent(required.type);
                }
            }

            var component = (Component) Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (Live && activeInHierarchy)
            {
                Engine.Wake(component);
            }

            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy)
                  .SelectMany(g => g.components.OfType<T>()).ToArray();

        public static GameObject FindWithTag(string tag) =>
            Engine.Objects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public bool CompareTag(string value) => gameObject.CompareTag(value);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(string methodName)
        {
            var method = Engine.Method(GetType(), methodName, 0);
            Engine.coroutines.Add(new Engine.Coroutine(this, (IEnumerator) method.Invoke(this, null)));
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform value)
        {
            parent?.children.Remove(this);
            gameObject.scene?.roots.Remove(gameObject);
            parent = value;
            value.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogException(Exception exception) =>
            Console.WriteLine($"{exception.GetType().Name}: {exception.Message}");
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();

        internal static void Reset() => quitting = null;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAs : Attribute
    {
        public FormerlySerializedAs(string oldName)
        {
        }
    }
}
