// Stand-in for the Unity engine, not Unity's code: no sound, pictures or animation; each of
// these prints one line saying what it did on which object.
using System;
using System.Linq;

namespace UnityEngine;

public class AudioClip : Object;

public class AudioSource : Behaviour
{
    public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound {clip?.name ?? "(blank)"} on {gameObject.name}");
}

public class ParticleSystem : Component
{
    public int particleCount;

    public void Emit(int count)
    {
        particleCount += count;
        Console.WriteLine($"{count} particles at {transform.position} from {gameObject.name}");
    }
}

public class Animator : Behaviour
{
    public void StopPlayback() => Console.WriteLine($"animation stopped on {gameObject.name}");
}

public class Camera : Behaviour
{
    public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
}
