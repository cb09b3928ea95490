/*
 * Booster dragon info panel that, before its animation plays, aims and stretches a lightning
 * element at the player, and reports magnet purchases.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ElectroBoosterDragonInfoUi : BoosterDragonInfoUi
{
    public RectTransform lightningParent;

    private Transform _player;
    public RectTransform canvasScaler;

    public static event Action<int> OnMagnetBought;

    /// <summary>
    /// Turns the lightning by setting its right axis to the flat direction toward the player, and
    /// sets its width to the world distance over the canvas scale: a distance of 5 at scale 0.01
    /// gives 500. Needs Character.Instance.
    /// </summary>
    void CalculatePlayerPosition()
    {
        _player = Character.Instance.transform;

        Vector3 direction = (_player.position - lightningParent.position).normalized;
        lightningParent.right = new Vector3(direction.x, direction.y, 0);

        lightningParent.sizeDelta = new Vector2(Vector2.Distance(_player.position, lightningParent.position) / canvasScaler.localScale.x, lightningParent.sizeDelta.y);
    }

    /// <summary>
    /// Aims first so the animation starts with the lightning already pointed at the player.
    /// </summary>
    public override void SetAnimationTrigger()
    {
        CalculatePlayerPosition();
        base.SetAnimationTrigger();
    }

    /// <summary>
    /// Reports the current magnet charge count from BoosterManager.
    /// </summary>
    public void EnableMagnet()
    {
        if (OnMagnetBought != null)
        {
            OnMagnetBought(BoosterManager.Instance.MagnetCharges);
        }
    }

    public void PlayFlashLightSound()
    {
        TTPlayClipAtPoint.playClipAtPoint(onAnimationTriggeredSoundSound.clip, transform.position, mixerGroup.mixerGroup, true, true);
    }
}
