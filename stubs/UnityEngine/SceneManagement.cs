// Stand-in for Unity: the UnityEngine.SceneManagement namespace (two game files import it; the game loads levels through Application).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Application.LoadLevel(sceneName);
        }
    }
}
