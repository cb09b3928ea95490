/*
 * Shows one upgrade's state in the panel: a row of level images revealed after a progress
 * animation, a buy button with price text, and an icon prefab chosen by level. UpgradePanelUI
 * calls SetUpgradeLevelImageView for each bought level and UpdateUpgradeIcon on every redraw.
 * SetBuyCost does nothing here and is overridden for hearts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UpgradeUI : MonoBehaviour
{
    public Button buyButton;
    public Text buyCost;

    public Image[] upgradeLvlImage;
    public Animator progressLvlAnimator;

    public Transform parentForCurrentUpgradeIcon;
    public GameObject[] upgradesIconsPrefabs;

    private IconForAbilitiesUpgrade _currentUpgradeIcon;

    private float _animationLength;


    private void OnEnable()
    {
        RuntimeAnimatorController ac = progressLvlAnimator.runtimeAnimatorController;
        // The first clip's length is the wait before revealing each level image, so the controller
        // needs at least one clip.
        _animationLength = ac.animationClips[0].length;
    }

    public void SetUpgradeLevelImageView(int index)
    {
        if (progressLvlAnimator)
        {
            // Animator states are named by index, so revealing level 2 plays the state "2".
            progressLvlAnimator.Play(index.ToString());
        }

        // Coroutines can't run on an inactive object, so in that case the image is shown at once.
        if (!progressLvlAnimator.gameObject.activeInHierarchy || !gameObject.activeInHierarchy)
        {
            upgradeLvlImage[index].gameObject.SetActive(true);
        }
        else
        {
            StartCoroutine(ActivateLevelItem(index));
        }
    }

    private IEnumerator ActivateLevelItem(int index)
    {
        yield return new WaitForSeconds(_animationLength);
        upgradeLvlImage[index].gameObject.SetActive(true);
    }

    public virtual void SetBuyCost(int newCost)
    {
    }
    
    
    private void InitUpgradeIcon(int level, bool isAfterUpgradeBought)
    {
        // Unity's overloaded null check also treats an already destroyed icon as missing.
        if (_currentUpgradeIcon && _currentUpgradeIcon.gameObject)
        {
            Destroy(_currentUpgradeIcon.gameObject);
        }

        // A level with no prefab, such as one past the array's end, leaves no icon after the old
        // one is destroyed.
        if (upgradesIconsPrefabs.Length > level && upgradesIconsPrefabs[level])
        {
            GameObject newIconGO = Instantiate(upgradesIconsPrefabs[level]);
            if (parentForCurrentUpgradeIcon)
            {
                newIconGO.transform.SetParent(parentForCurrentUpgradeIcon);
            }


            newIconGO.transform.localPosition = Vector3.zero;
            newIconGO.transform.localScale = Vector3.one;

            _currentUpgradeIcon = newIconGO.GetComponent<IconForAbilitiesUpgrade>();
            if (isAfterUpgradeBought && _currentUpgradeIcon)
            {
                _currentUpgradeIcon.PlayInAnimation();
            }
        }
    }


    public void UpdateUpgradeIcon(int newLevel, bool isAfterUpgradeBought)
    {
        if (isAfterUpgradeBought)
        {
            if (_currentUpgradeIcon && _currentUpgradeIcon.gameObject)
            {
                _currentUpgradeIcon.PlayOutAnimation();
            }

            // The old icon plays its out animation and is destroyed 0.1 s later, when the new one
            // is built and plays its in animation.
            StartCoroutine(ActivateNewUpgardeIcon(newLevel));
        }
        else
        {
            InitUpgradeIcon(newLevel, false);
        }
    }

    IEnumerator ActivateNewUpgardeIcon(int level)
    {
        yield return new WaitForSeconds(0.1f);
        InitUpgradeIcon(level, true);
    }
}
