/*
 * Clears all saved PlayerPrefs, writes that to disk, and reloads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameResetButton : MonoBehaviour
{
    public void ResetGame()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        SceneManager.LoadScene(0);
    }
}
