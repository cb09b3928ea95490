using UnityEngine;

public class AbilitiesSelectorMenu : MonoBehaviour {

    public void SelectAbilitie(int num)
    {
        if (num == 0)
            FindObjectOfType<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.FireBall);
        if (num == 1)
            FindObjectOfType<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.Iceball);
        if (num == 2)
            FindObjectOfType<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.Shield);
        if (num == 3)
            FindObjectOfType<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.Electro);
    }
}
