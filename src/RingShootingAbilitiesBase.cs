/*
 * Base class for ring abilities. It caches Camera.main on enable and tests whether a collider's
 * transform position lies inside the camera view, widened by 5 percent of the viewport on each
 * side.
 */
using UnityEngine;

public class RingShootingAbilitiesBase : MonoBehaviour
{
    private Camera _mainCam;

    protected virtual void OnEnable()
    {
        _mainCam = Camera.main;
    }

    protected bool IsDamagingObjectOnScreen(Collider2D col)
    {
        float xLeftBorder = _mainCam.ViewportToWorldPoint(new Vector2(-0.05f, 0)).x;
        float xRightBorder = _mainCam.ViewportToWorldPoint(new Vector2(1.05f, 0)).x;
        float yUpBorder = _mainCam.ViewportToWorldPoint(new Vector2(0, 1.05f)).y;
        float yDownBorder = _mainCam.ViewportToWorldPoint(new Vector2(0, -0.05f)).y;

        return (col.transform.position.x > xLeftBorder && col.transform.position.x < xRightBorder &&
                col.transform.position.y < yUpBorder && col.transform.position.y > yDownBorder);
    }
}
