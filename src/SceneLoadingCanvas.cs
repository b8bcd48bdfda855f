using UnityEngine.SceneManagement;

/// <summary>
/// Single entry point the scripts use to change scene.
/// </summary>
public static class SceneLoadingCanvas
{
    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public static void LoadScene(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
    }
}
