/*
 * "To be continued" modal: plays a sound on enable, switches to the narrow background and text on
 * screens narrower than about 16:9, and closes by destroying itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToBeContinuedWindow : MonoBehaviour
{

    public Image backImage;
    public Sprite wideSprite;
    public Sprite narrowSprite;
    public GameObject textForWideSprite;
    public GameObject textForNarrowSprite;

    void OnEnable()
    {
        LevelSelectorSounds.Instance.PlayModalSound();
        CheckScreen();
    }

    void CheckScreen()
    {
        // An aspect of at least 1.7 keeps the wide layout (16:9 ≈ 1.78), while 4:3 ≈ 1.33 switches
        // to the narrow one.
        if (Camera.main.aspect >= 1.7)
            return;
        backImage.sprite = narrowSprite;
        textForWideSprite.SetActive(false);
        textForNarrowSprite.SetActive(true);
    }

    public void CloseWindow()
    {
        LevelSelectorSounds.Instance.PlayCloseButtonSound();
        LevelSelectorSounds.Instance.PlayModalCloseSound();
        Destroy(gameObject);
    }
}
