/*
 * Wraps a MonkeyTower for the bonus level: while enabled, it listens for the character flying up
 * and wakes the tower at that moment.
 */
using UnityEngine;

public class BonusLevelTower : MonoBehaviour 
{
    public MonkeyTower monkeyTower;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnEnable()
    {
        Character.CharacterFlyedUp -= Character_CharacterFlyedUp;
        Character.CharacterFlyedUp += Character_CharacterFlyedUp;
    }
    
    void OnDisable()
    {
        Character.CharacterFlyedUp -= Character_CharacterFlyedUp;
    }

    void Character_CharacterFlyedUp()
    {
        monkeyTower.WakeUp();
    }
}
