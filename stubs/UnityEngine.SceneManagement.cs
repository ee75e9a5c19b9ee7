// A stand-in for Unity's scene loading (see UnityEngine.cs): scenes are registered with Engine.
namespace UnityEngine.SceneManagement;

public record struct Scene(string name);

public static class SceneManager
{
    // Happens at the end of the frame.
    public static void LoadScene(string name) { Engine.pendingScene = name; }
    public static Scene GetActiveScene() => new Scene(Engine.activeScene);
}
