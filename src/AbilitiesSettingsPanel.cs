/*
 * Lets the player tune ability numbers at runtime through text fields. Start takes the ability
 * components from the Character singleton's ability objects, fills fields with their current
 * values, and hooks each field's end-of-edit event to FieldChanged. FieldChanged parses the edited
 * text as a float and writes it back into the matching component. Start therefore needs
 * Character.Instance and its ability objects to exist before it runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilitiesSettingsPanel : MonoBehaviour {

    public InputField fireBallCD, fireBallDamage, fireBallSpeed,
        iceBallSingleCD, iceBallBurstCD, iceBallShotsInBurst, iceBallDamage, iceBallSpeed,
        shildWorkTime, shildCD,
        flameWorkTime, flameWorkCD, flameSpeed, flameDistance;

    /// <summary>
    /// Cached once in Start, so later edits write into the same component instances whose values
    /// were shown.
    /// </summary>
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
        // Damage is read from the BulletBall on the object that iceballShootingAbility.bullet
        // refers to, so an edit changes that object, not a bullet already fired.
        iceBallDamage.text = iceballShootingAbility.bullet.GetComponent<BulletBall>().damage.ToString();
        iceBallSpeed.text = iceballShootingAbility.power.ToString();
        shildWorkTime.text = shieldAbility.shieldLive.ToString();
        shildCD.text = shieldAbility.reloadTime.ToString();
        flameWorkTime.text = flameAbility.flameLive.ToString();
        flameWorkCD.text = flameAbility.reloadTime.ToString();
        flameSpeed.text = flameAbility.flameSpeed.ToString();
        flameDistance.text = flameAbility.maxDistance.ToString();

        // Each delegate captures its own field, so FieldChanged can tell which one finished
        // editing. onEndEdit also passes the text, but it is dropped here and the field's text is
        // read again.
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
        // float.TryParse uses the current culture, so "1.5" can fail where the decimal separator
        // is a comma. Rejected input, such as "abc" or empty text, leaves the ability value
        // unchanged while the field still shows that text.
        float value;
        // The reference check comes first, so only the edited field is parsed, and at most one
        // branch matches per call.
        if (field == fireBallCD && float.TryParse(fireBallCD.text, out value)) fireballShootingAbility.coolDown = value;
        if (field == fireBallSpeed && float.TryParse(fireBallSpeed.text, out value)) fireballShootingAbility.power = value;
        if (field == iceBallSingleCD && float.TryParse(iceBallSingleCD.text, out value)) iceballShootingAbility.singleCooldown = value;
        if (field == iceBallDamage && float.TryParse(iceBallDamage.text, out value)) iceballShootingAbility.bullet.GetComponent<BulletBall>().damage = value;
        if (field == iceBallSpeed && float.TryParse(iceBallSpeed.text, out value)) iceballShootingAbility.power = value;
        if (field == shildWorkTime && float.TryParse(shildWorkTime.text, out value)) shieldAbility.shieldLive = value;
        if (field == shildCD && float.TryParse(shildCD.text, out value)) shieldAbility.reloadTime = value;
        if (field == flameWorkTime && float.TryParse(flameWorkTime.text, out value)) flameAbility.flameLive = value;
        if (field == flameWorkCD && float.TryParse(flameWorkCD.text, out value)) flameAbility.reloadTime = value;
        if (field == flameSpeed && float.TryParse(flameSpeed.text, out value)) flameAbility.flameSpeed = value;
        if (field == flameDistance && float.TryParse(flameDistance.text, out value)) flameAbility.maxDistance = value;
    }
}
