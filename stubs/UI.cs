// Stand-in for the Unity engine, not Unity's code: UI labels and sliders only keep their values.
using System;

namespace UnityEngine.UI;

public class Text : Behaviour
{
    public string text;
}

public class Slider : Behaviour
{
    private float current;

    public float value { get => current; set => current = Math.Clamp(value, 0, 1); }
}
