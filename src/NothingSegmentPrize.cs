/*
 * Handles the empty wheel segment. On an arrow hit it hides the fish sprite and plays the "out"
 * trigger on a copy in the same place, and it shows the original sprite again whenever the bow is
 * refreshed.
 */
using UnityEngine;

public class NothingSegmentPrize : SegmentPrize
{
    public Animator fishAnimator;
    private Animator _copyFishAnimator;

    protected override void InitSegmentType()
    {
        _segmentType = BarabanSegment.SegmentType.NOTHING;
    }

    public override void OnArrowHit()
    {
        // Animating a copy leaves the original at its position, hidden until BowRefreshed shows it
        // again.
        var fishCopy = Instantiate(fishAnimator.gameObject, fishAnimator.transform.position, fishAnimator.transform.rotation);
        fishCopy.transform.SetParent(fishAnimator.transform.parent);
        _copyFishAnimator = fishCopy.GetComponent<Animator>();
        fishAnimator.GetComponent<SpriteRenderer>().enabled = false;
        _copyFishAnimator.SetTrigger("out");
        Amplitude.Instance.logEvent("wheellooser");
    }

    void OnEnable()
    {
        MiniGameBow.BowRefreshed -= MiniGameUiPanelOnResetAfetrAds;
        MiniGameBow.BowRefreshed += MiniGameUiPanelOnResetAfetrAds;
    }

    void MiniGameUiPanelOnResetAfetrAds()
    {
        fishAnimator.GetComponent<SpriteRenderer>().enabled = true;
    }

    void OnDisable()
    {
        MiniGameBow.BowRefreshed -= MiniGameUiPanelOnResetAfetrAds;
    }
}
