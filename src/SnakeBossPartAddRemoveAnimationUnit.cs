/*
 * A plus or minus sign that grows while flying to the screen centre, then shrinks and flies to the
 * top edge before destroying itself. The camera is cached in OnEnable, which runs before Start
 * begins the animation.
 */
using DG.Tweening;
using UnityEngine;

public class SnakeBossPartAddRemoveAnimationUnit : MonoBehaviour
{
    public Transform signTransform;
    public SpriteRenderer spriteObject;
    public float lifeTime;
    public float scaleUpFactor = 2;
    public float scaleDownFactor = 10;
    public float flyAwaySpeed;

    private Camera _mainCam;
    public Sprite plusSprite;
    public Sprite minusSprite;
    private Vector2 _startScale = new Vector2();

    #region Unity stuff

    private void Start()
    {
        StartAnimationBehaviour();
    }

    private void OnEnable()
    {
        _mainCam = Camera.main;
    }

    #endregion

    #region Animation

    private void StartAnimationBehaviour()
    {
        _startScale = signTransform.localScale;
        // Example: a start scale of (1,1) with scaleUpFactor 2 grows to (2,2) over lifetime
        // seconds.
        var scaleToVector2 = _startScale * scaleUpFactor;
        
        signTransform.DOScale(scaleToVector2, lifeTime).SetEase(Ease.InOutExpo)
            .OnComplete(AfterAnimation);
        
        // The viewport point (0.5, 0.5) is the screen centre; z is replaced with the sign's own z
        // so it stays on its plane.
        var screenCenter = _mainCam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f));
        screenCenter = new Vector3(screenCenter.x, screenCenter.y, signTransform.position.z);
        
        signTransform.DOMove(screenCenter, lifeTime).SetEase(Ease.InOutExpo);
    }

    void AfterAnimation()
    {
        // The sign shrinks to a tenth of its start scale by default, while the speed-based move to
        // the top-centre of the screen destroys it on completion.
        signTransform.DOScale(_startScale / scaleDownFactor, 0.5f).SetEase(Ease.InOutExpo);
        
        var screenEnd = _mainCam.ViewportToWorldPoint(new Vector3(0.5f, 1f));
        screenEnd = new Vector3(screenEnd.x, screenEnd.y, signTransform.position.z);

        signTransform.DOMove(screenEnd, flyAwaySpeed).SetSpeedBased().SetEase(Ease.InOutExpo).
            OnComplete(AfterFlyAway);
    }

    private void AfterFlyAway()
    {
        Destroy(gameObject);
    }

    public void SetPlusOrMinus(bool isPlus)
    {
        spriteObject.sprite = isPlus ? plusSprite : minusSprite;
    }

    #endregion
}
