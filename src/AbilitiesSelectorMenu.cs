/*
 * Maps a menu index to the character's active ability (0 fire ball, 1 ice ball, 2 shield, 3
 * electro); any other index changes nothing. Each match finds the Character in the scene again.
 */
using UnityEngine;

public class AbilitiesSelectorMenu : MonoBehaviour {

    public void SelectAbilitie(int abilityIndex)
    {
        if (abilityIndex == 0)
            FindObjectOfType<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.FireBall);
        if (abilityIndex == 1)
            FindObjectOfType<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.Iceball);
        if (abilityIndex == 2)
            FindObjectOfType<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.Shield);
        if (abilityIndex == 3)
            FindObjectOfType<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.Electro);
    }
}
