/*
 * Lets any script show or hide one panel through a static call; it needs an enabled DrawPanel
 * first.
 */
using UnityEngine;

public class DrawPanel : MonoBehaviour
{
    public GameObject panel;

    static DrawPanel _instance;

    void OnEnable()
    {
        _instance = GetComponent<DrawPanel>();
    }

    public static void ShowHidePanel(bool val)
    {
        _instance.panel.SetActive(val);
    }
}
