/*
 * Displays progress by writing the given value to an image's fill amount, which Unity clamps to
 * 0–1.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusLevelProgressBar : MonoBehaviour
{
    public Image progressImage;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    public void SetNewProgress(float progress)
    {
        progressImage.fillAmount = progress;
    }

}
