using UnityEngine;
using UnityEngine.UI;

public class AbilitiesSettingsPanel : MonoBehaviour {

    public InputField fireBallCD, fireBallDamage, fireBallSpeed,
        iceBallSingleCD, iceBallBurstCD, iceBallShotsInBurst, iceBallDamage, iceBallSpeed,
        shildWorkTime, shildCD,
        flameWorkTime, flameWorkCD, flameSpeed, flameDistance;

    private FireballShootingAbility fireballShootingAbility;
    private IceballShootingAbility iceballShootingAbility;
    private ShieldAbility shieldAbility;
    private FlameAbility flameAbility;

	void Start () {
        fireballShootingAbility = Character.Instance.fireballShooter.GetComponent<FireballShootingAbility>();
        iceballShootingAbility = Character.Instance.iceballShooter.GetComponent<IceballShootingAbility>();
        shieldAbility = Character.Instance.shield.GetComponent<ShieldAbility>();
        flameAbility = Character.Instance.flame.GetComponent<FlameAbility>();

        fireBallCD.text = fireballShootingAbility.coolDown.ToString();
        fireBallSpeed.text = fireballShootingAbility.power.ToString();
        iceBallSingleCD.text = iceballShootingAbility.singleCooldown.ToString();
        iceBallDamage.text = iceballShootingAbility.bullet.GetComponent<BulletBall>().damage.ToString();
        iceBallSpeed.text = iceballShootingAbility.power.ToString();
        shildWorkTime.text = shieldAbility.shieldLive.ToString();
        shildCD.text = shieldAbility.reloadTime.ToString();
        flameWorkTime.text = flameAbility.flameLive.ToString();
        flameWorkCD.text = flameAbility.reloadTime.ToString();
        flameSpeed.text = flameAbility.flameSpeed.ToString();
        flameDistance.text = flameAbility.maxDistance.ToString();

        fireBallCD.onEndEdit.AddListener(delegate { FieldChanged(fireBallCD); });
        fireBallDamage.onEndEdit.AddListener(delegate { FieldChanged(fireBallDamage); });
        fireBallSpeed.onEndEdit.AddListener(delegate { FieldChanged(fireBallSpeed); });
        iceBallSingleCD.onEndEdit.AddListener(delegate { FieldChanged(iceBallSingleCD); });
        iceBallBurstCD.onEndEdit.AddListener(delegate { FieldChanged(iceBallBurstCD); });
        iceBallShotsInBurst.onEndEdit.AddListener(delegate { FieldChanged(iceBallShotsInBurst); });
        iceBallDamage.onEndEdit.AddListener(delegate { FieldChanged(iceBallDamage); });
        iceBallSpeed.onEndEdit.AddListener(delegate { FieldChanged(iceBallSpeed); });
        shildWorkTime.onEndEdit.AddListener(delegate { FieldChanged(shildWorkTime); });
        shildCD.onEndEdit.AddListener(delegate { FieldChanged(shildCD); });
        flameWorkTime.onEndEdit.AddListener(delegate { FieldChanged(flameWorkTime); });
        flameWorkCD.onEndEdit.AddListener(delegate { FieldChanged(flameWorkCD); });
        flameSpeed.onEndEdit.AddListener(delegate { FieldChanged(flameSpeed); });
        flameDistance.onEndEdit.AddListener(delegate { FieldChanged(flameDistance); });
    }

    private void FieldChanged(InputField field)
    {
        if (field == fireBallCD) fireballShootingAbility.coolDown = (float)System.Convert.ToDouble(fireBallCD.text);
        if (field == fireBallSpeed) fireballShootingAbility.power  = (float)System.Convert.ToDouble(fireBallSpeed.text);
        if (field == iceBallSingleCD) iceballShootingAbility.singleCooldown = (float)System.Convert.ToDouble(iceBallSingleCD.text);
        if (field == iceBallDamage) iceballShootingAbility.bullet.GetComponent<BulletBall>().damage = float.Parse(iceBallDamage.text);
        if (field == iceBallSpeed) iceballShootingAbility.power = (float)System.Convert.ToDouble(iceBallSpeed.text);
        if (field == shildWorkTime) shieldAbility.shieldLive = (float)System.Convert.ToDouble(shildWorkTime.text);
        if (field == shildCD) shieldAbility.reloadTime = (float)System.Convert.ToDouble(shildCD.text);
        if (field == flameWorkTime) flameAbility.flameLive = (float)System.Convert.ToDouble(flameWorkTime.text);
        if (field == flameWorkCD) flameAbility.reloadTime = (float)System.Convert.ToDouble(flameWorkCD.text);
        if (field == flameSpeed) flameAbility.flameSpeed  = (float)System.Convert.ToDouble(flameSpeed.text);
        if (field == flameDistance) flameAbility.maxDistance = (float)System.Convert.ToDouble(flameDistance.text);
    }
}
