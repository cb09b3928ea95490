/*
 * Hides its own object as soon as the character flies up, listening only while enabled; removing
 * before adding prevents a duplicate handler on re-enable.
 */
using UnityEngine;

public class BonusLevelStartPedestal : MonoBehaviour
{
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
        gameObject.SetActive(false);
    }
}
