// Stand-in for the Unity engine, not Unity's code: the loop (Engine, the host's part, not Unity
// API), time, coroutines, input and player prefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// The scenes the host registers, the scene's roots, and Step, which runs frames: Awake, Start,
/// FixedUpdate, Rigidbody motion, Update, coroutines, LateUpdate.
/// </summary>
public static class Engine
{
    public const float frame = 0.02f;
    internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static List<(string name, Action build)> scenes;
    public static List<GameObject> roots = new List<GameObject>();
    internal static int pending = -1;
    internal static int loaded;
    private static List<(MonoBehaviour owner, IEnumerator routine, float until)> routines = new();

    public static void Step(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / frame); i++)
            Frame();
    }

    /// <summary>
    /// The active ones of the given objects and of what they hold, parents first.
    /// </summary>
    public static List<GameObject> Active(IEnumerable<GameObject> tops)
    {
        var list = new List<GameObject>();
        foreach (GameObject g in tops.Where(g => g.active).ToList())
            list.AddRange(Active(g.transform.children.Select(t => t.gameObject)).Prepend(g));
        return list;
    }

    internal static IEnumerable<T> Components<T>() => Active(roots).SelectMany(g => g.components).OfType<T>();

    internal static void Awake(MonoBehaviour behaviour)
    {
        if (behaviour.awoken)
            return;
        behaviour.awoken = true;
        Call(behaviour, "Awake");
    }

    private static void Call(MonoBehaviour behaviour, string method) => behaviour.GetType().GetMethod(method, Flags)?.Invoke(behaviour, null);

    private static void Run(List<MonoBehaviour> behaviours, string method)
    {
        foreach (MonoBehaviour behaviour in behaviours.Where(b => b.isActiveAndEnabled))
            Call(behaviour, method);
    }

    /// <summary>
    /// Keeps the routine to resume when its wait (null: a frame) is over, to within half a frame.
    /// </summary>
    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
            routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? frame)));
    }

    private static void Frame()
    {
        if (pending >= 0)
        {
            roots.ToList().ForEach(Object.Destroy);
            routines.Clear();
            loaded = pending;
            pending = -1;
            scenes[loaded].build();
        }
        Time.deltaTime = frame * Time.timeScale;
        Time.time += Time.deltaTime;
        List<Component> all = Components<Component>().ToList();
        List<MonoBehaviour> behaviours = all.OfType<MonoBehaviour>().ToList();
        behaviours.ForEach(Awake);
        foreach (MonoBehaviour behaviour in behaviours.Where(b => b.isActiveAndEnabled && !b.started))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        Run(behaviours, "FixedUpdate");
        foreach (Rigidbody body in all.OfType<Rigidbody>())
        {
            body.transform.position += body.velocity * Time.deltaTime;
            body.transform.eulerAngles += body.angularVelocity * (Time.deltaTime * 180 / MathF.PI);
        }
        Run(behaviours, "Update");
        foreach (var r in routines.ToList().Where(r => Time.time >= r.until - frame / 2 || r.owner.destroyed))
        {
            routines.Remove(r);
            if (!r.owner.destroyed)
                Resume(r.owner, r.routine);
        }
        Run(behaviours, "LateUpdate");
    }
}

public static class Time
{
    public static float timeScale = 1;
    public static float deltaTime;
    public static float time;
}

/// <summary>
/// Waits scaled time, so nothing passes while timeScale is 0.
/// </summary>
public class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

public static class Input
{
    public static Dictionary<string, float> axes = new();

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

/// <summary>
/// Keeps values in memory.
/// </summary>
public static class PlayerPrefs
{
    private static Dictionary<string, int> values = new();

    public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);

    public static void SetInt(string key, int value) => values[key] = value;

    public static void Save()
    {
    }

    public static void DeleteAll() => values.Clear();
}
