/*
 * Picks the icon's fill sprite in Awake from the upgrade level stored in PlayerPrefs under the
 * cage type's name. The level defaults to 0, and a level at or past the array length keeps the
 * current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityDurationTimerIcon : MonoBehaviour    {

    public CageType cageTypeToLoadUpgradeOf;
    public Sprite[] fillingImagesForEachUpgradeLevel;

    public Image fillingImage;

	// Use this for initialization
	void Awake() {
        int upgradeLevel = PlayerPrefs.GetInt(cageTypeToLoadUpgradeOf.ToString(), 0);

        if(upgradeLevel < fillingImagesForEachUpgradeLevel.Length)
        {
            fillingImage.sprite = fillingImagesForEachUpgradeLevel[upgradeLevel];
        }
    }
}
