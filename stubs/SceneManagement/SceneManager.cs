// Stand-in for the Unity engine: scene loading, which records the scene asked for; written for this project; not Unity's code.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestedScene = sceneName;
        }
    }
}
