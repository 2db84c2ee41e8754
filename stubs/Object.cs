// Stand-in for the Unity engine, not Unity's code: scene objects, components and the hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Base of all scene objects; a destroyed object tests false.
/// </summary>
public class Object
{
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    private static GameObject Source(Object o) => o is Component c ? c.gameObject : (GameObject)o;

    public static T Instantiate<T>(T original) where T : Object
    {
        Transform t = Source(original).transform;
        return (T)Instantiate(original, t.position, new Quaternion { euler = t.eulerAngles });
    }

    /// <summary>
    /// Clones the hierarchy, remapping fields that pointed inside it; Awake runs on it at once.
    /// </summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var map = new Dictionary<Object, Object>();
        Transform root = Copy(Source(original), map).transform;
        foreach (Component copy in map.Values.OfType<Component>())
            for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(Engine.Flags | BindingFlags.DeclaredOnly))
                    if (field.GetValue(copy) is Object o && map.ContainsKey(o))
                        field.SetValue(copy, map[o]);
        root.gameObject.name += "(Clone)";
        root.parent = null;
        Engine.roots.Add(root.gameObject);
        root.position = position;
        root.eulerAngles = rotation.euler;
        Engine.Active(new[] { root.gameObject }).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList().ForEach(Engine.Awake);
        return map[original];
    }

    private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
        Engine.roots.Remove(copy);
        map[source] = copy;
        copy.components = source.components.Select(c => (Component)c.MemberwiseClone()).ToList();
        foreach ((Component component, Component clone) in source.components.Zip(copy.components))
            map[component] = clone;
        copy.transform.children = source.transform.children.Select(t => Copy(t.gameObject, map).transform).ToList();
        return copy;
    }

    /// <summary>
    /// Takes a GameObject out of the scene at once, or a component off its object.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is Component c)
            c.gameObject.components.Remove(c);
        else
        {
            Transform t = Source(obj).transform;
            t.parent?.children.Remove(t);
            Engine.roots.Remove(t.gameObject);
            Engine.Active(new[] { t.gameObject }).SelectMany(g => g.components).ToList().ForEach(k => k.destroyed = true);
        }
        obj.destroyed = true;
    }
}

/// <summary>
/// A scene object; its first component is its transform.
/// </summary>
public class GameObject : Object
{
    public string tag = "Untagged";
    internal bool active = true;
    internal List<Component> components = new List<Component>();

    /// <summary>
    /// Joins the scene at the root.
    /// </summary>
    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.roots.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => active = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// A Transform type replaces the object's transform; [RequireComponent] adds what it names.
    /// </summary>
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    private Component AddComponent(Type type)
    {
        foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
            if (!components.Any(required.type.IsInstanceOfType))
                AddComponent(required.type);
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        if (component is Transform && components.Count > 0)
            components[0] = component;
        else
            components.Add(component);
        return component;
    }

    /// <summary>
    /// Walks "a/b/c" from a root by names, active objects only.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/', 2);
        GameObject found = Engine.roots.FirstOrDefault(g => g.active && g.name == names[0]);
        if (names.Length > 1)
            found = found?.transform.FindChild(names[1])?.gameObject;
        return found != null && found.activeInHierarchy ? found : null;
    }

    /// <summary>
    /// Calls the method, public or not, with 0 or 1 argument, on every behaviour that has it.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
        foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, Engine.Flags);
            method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
    public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken;
    internal bool started;

    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
}

/// <summary>
/// Position is the parent's position plus localPosition; angles are Euler degrees of its own.
/// </summary>
public class Transform : Component
{
    public Vector3 localPosition;
    public Vector3 eulerAngles;
    internal List<Transform> children = new List<Transform>();

    public Transform parent { get; internal set; }
    public int childCount => children.Count;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public Transform GetChild(int index) => children[index];

    /// <summary>
    /// Walks "a/b" through the children, active or not.
    /// </summary>
    public Transform FindChild(string path)
    {
        Transform found = this;
        foreach (string name in path.Split('/'))
            found = found?.children.FirstOrDefault(c => c.gameObject.name == name);
        return found;
    }

    public void SetParent(Transform newParent, bool worldPositionStays)
    {
        Vector3 world = position;
        parent?.children.Remove(this);
        Engine.roots.Remove(gameObject);
        parent = newParent;
        newParent.children.Add(this);
        if (worldPositionStays)
            position = world;
    }

    public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);

    /// <summary>
    /// Turns the forward axis to the target.
    /// </summary>
    public void LookAt(Transform target)
    {
        Vector3 d = target.position - position;
        eulerAngles = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), MathF.Atan2(d.x, d.z), 0) * (180 / MathF.PI);
    }
}

public class RectTransform : Transform
{
    public Rect rect;
}

public struct Rect
{
    public float width;
}

public class RequireComponent(Type type) : Attribute
{
    public Type type = type;
}

public class AddComponentMenu : Attribute
{
    public AddComponentMenu(string menuName)
    {
    }
}

public class HideInInspector : Attribute;
