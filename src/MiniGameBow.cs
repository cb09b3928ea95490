/*
 * Animates the bow's arrow. Each shot hides the template arrow, clones it and tweens the clone to
 * targetPoint; a hit stops the tween and marks the clone as stuck. _trueArrow keeps the template,
 * while arrow points at the latest clone. ResetAfetrAds fires the animator's refresh trigger, and
 * OnRefreshed raises BowRefreshed and shows the template again.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MiniGameBow : MonoBehaviour
{
    public static event Action BowRefreshed;
    public static event Action ArrowAddedSoundRequest;

    public Transform arrow;
    public Transform targetPoint;
    public float flyTime = 0.5f;

    private Transform _trueArrow;

    public void StartArrowFly()
    {
        _trueArrow.gameObject.SetActive(false);

        // The clone has no parent, so copying lossyScale into localScale keeps its on-screen size
        // equal to the template's.
        GameObject clone = Instantiate(_trueArrow.gameObject, position: _trueArrow.position, rotation: Quaternion.identity);
        clone.SetActive(true);
        arrow = clone.transform;
        arrow.localScale = _trueArrow.lossyScale;

        // Start and target share z = -1, so the tween moves the clone only in x and y.
        float z = -1;
        Vector3 position = arrow.position;
        position = new Vector3(position.x, position.y, z);
        arrow.position = position;
        position = new Vector3(targetPoint.position.x, targetPoint.position.y, z);


        arrow.DOMove(position, flyTime).SetEase(Ease.Linear);
    }

    public Transform StopArrowFly()
    {
        arrow.DOKill();
        arrow.GetComponent<MiniGameArrow>().SwitchCrackOn();
        return arrow;
    }

    private void OnEnable()
    {
        // Captures the template from the arrow field. After a shot that field holds the clone, so
        // this must run before the first shot.
        _trueArrow = arrow;

        MiniGameUiPanel.ResetAfetrAds -= MiniGameUiPanelOnResetAfetrAds;
        MiniGameUiPanel.ResetAfetrAds += MiniGameUiPanelOnResetAfetrAds;
    }

    private void MiniGameUiPanelOnResetAfetrAds()
    {
        GetComponent<Animator>().SetTrigger("refresh");
    }

    private void OnDisable()
    {
        MiniGameUiPanel.ResetAfetrAds -= MiniGameUiPanelOnResetAfetrAds;
    }

    public void SetIfArrowWaisted(bool isWaisted)
    {
        // This only hides the arrow; only OnRefreshed shows the template again.
        if (isWaisted)
        {
            _trueArrow.gameObject.SetActive(false);
        }
    }

    public void OnRefreshed()
    {
        if (BowRefreshed != null)
        {
            BowRefreshed();
        }

        _trueArrow.gameObject.SetActive(true);
    }

    public void PlayArrowAppearSoundRequest()
    {
        if (ArrowAddedSoundRequest != null)
        {
            ArrowAddedSoundRequest();
        }
    }
}
