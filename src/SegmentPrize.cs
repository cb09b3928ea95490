/*
 * Serves as the base for wheel segment prizes. Each subclass sets its segment type in Awake
 * through InitSegmentType and reacts to an arrow hit; the prize value is 0 unless overridden.
 */
using UnityEngine;


public abstract class SegmentPrize : MonoBehaviour
{

    protected BarabanSegment.SegmentType _segmentType;

    protected abstract void InitSegmentType();

    public abstract void OnArrowHit();
    // Use this for initialization
    void Awake()
    {
        InitSegmentType();
    }

    public BarabanSegment.SegmentType GetPrizeType()
    {
        return _segmentType;
    }

    public virtual int GetPrizeValue()
    {
        return 0;
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }
}
