/*
 * Loads the scene named in sceneName when StartSceneByName is called.
 */
using UnityEngine;

public class SceneSelectByName : MonoBehaviour {
    public string sceneName;

    public void StartSceneByName()
    {            
        Application.LoadLevel(sceneName);
    }
}
