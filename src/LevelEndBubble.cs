/*
 * Hides the bubble at level end when the linked LevelEndArrow reports the current scene's arrow as
 * used. It hides it again whenever ArrowCollectedEvent reports false; a true report leaves it
 * unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelEndBubble : MonoBehaviour
{
    public LevelEndArrow levelEndArrow;
    public SpriteRenderer bubbleSprite;

    private void OnEnable()
    {
        {
            // This call also refreshes the arrow component's cached flag.
            if (levelEndArrow.GetIsArrowWaisted(SceneManager.GetActiveScene().name))
            {
                bubbleSprite.enabled = false;
            }
        }

        Collectable.ArrowCollectedEvent -= OnArrowCollected;
        Collectable.ArrowCollectedEvent += OnArrowCollected;
    }

    private void OnDisable()
    {
        Collectable.ArrowCollectedEvent -= OnArrowCollected;
    }

    private void OnArrowCollected(bool isCollected)
    {
        if (!isCollected)
        {
            bubbleSprite.enabled = isCollected;
        }
    }
}
