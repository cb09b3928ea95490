/*
 * Fog over a map chapter: Start hides the fog objects at once if the chapter is unlocked,
 * otherwise they stay until HideAnimation triggers "out".
 */
using UnityEngine;

public class FogMap : MonoBehaviour {

    public Animator[] fogClasters;

    /// <summary>
    /// Hidden in the inspector, so it must be assigned before Start reads it.
    /// </summary>
    [HideInInspector]
    public int chapterIndex;

    public void HideAnimation()
    {
        for (int i = 0; i < fogClasters.Length; i++) {
            fogClasters[i].SetTrigger("out");
        }
    }

    void Start()
    {
        if (ChaptersManager.Instance.IsChapterUnlocked(chapterIndex)) {
            for (int i = 0; i < fogClasters.Length; i++) {
                fogClasters[i].gameObject.SetActive(false);
            }
        }
    }
}
