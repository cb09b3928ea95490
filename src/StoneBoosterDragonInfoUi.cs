/*
 * The stone dragon on the booster panel's rope. When its heart shield is bought it plays the click
 * animation and raises Clicked with the time after which the stone heart shows on the HUD.
 */
using System;

public class StoneBoosterDragonInfoUi : BoosterDragonInfoUi
{
    public float stoneHeartAppearDelay = 1f;

    public static event Action<float> Clicked;

    public override void SetAnimationTrigger()
    {
        base.SetAnimationTrigger();
        if (Clicked != null)
        {
            Clicked(stoneHeartAppearDelay);
        }
    }
}
