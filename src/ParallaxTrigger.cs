/*
 * Swaps the parallax renderer's sprite to newParallaxImage when a Player-tagged collider enters;
 * it does not switch back on exit.
 */
using UnityEngine;

public class ParallaxTrigger : MonoBehaviour
{
    public Sprite newParallaxImage;
    public SpriteRenderer parallaxRenderer;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            parallaxRenderer.sprite = newParallaxImage;
        }
    }
}
