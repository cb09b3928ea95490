// Stand-in for UnityEngine.Application: the player is always playing; level loads go through SceneManager.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;
        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
    }
}
