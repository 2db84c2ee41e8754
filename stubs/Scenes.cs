// Stand-in for the Unity engine, not Unity's code: scenes that the host registers with Engine.
namespace UnityEngine.SceneManagement;

public enum LoadSceneMode
{
    Single
}

public struct Scene
{
    public string name;
}

/// <summary>
/// A load replaces the scene with a freshly built one before the next frame.
/// </summary>
public static class SceneManager
{
    public static Scene GetActiveScene() => new Scene { name = Engine.scenes[Engine.loaded].name };

    public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;

    public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));
}
