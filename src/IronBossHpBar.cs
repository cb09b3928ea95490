/*
 * Shows boss health as the image's fill, which is current HP divided by a positive maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class IronBossHpBar : MonoBehaviour {

    public Image hpBarImage;
    private float _maxHp = 100;

    public void InitiateHpBar(float hp)
    {
        _maxHp = hp;
    }

    public void ChangeHpBarWithCurrentHp(float curHp)
    {
        hpBarImage.fillAmount = curHp / _maxHp;
    }

    public void ChangeHpBarWithHpMinus(float hpToMinus)
    {
        // Current HP is read back from the fill. With a maximum of 200 and a fill of 0.5,
        // subtracting 10 gives 90, so the new fill is 0.45.
        float currentHpNum = _maxHp * hpBarImage.fillAmount;
        currentHpNum -= hpToMinus;
        hpBarImage.fillAmount = currentHpNum / _maxHp;
    }
}
