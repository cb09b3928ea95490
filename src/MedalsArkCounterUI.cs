/*
 * Shows the medal count of a gate by activating the child whose index equals the count, with child
 * 0 for zero medals. The first count is read in Start; later counts come from the gate's two
 * change events while this object is enabled.
 */
using UnityEngine;

public class MedalsArkCounterUI : MonoBehaviour
{
    public GatesUI gates;

    private GameObject _currentActiveNumber;

    private GameObject CurrentActiveNumber
    {
        get { return _currentActiveNumber; }
        // Activates the new object and deactivates the previous one; assigning the current object
        // does nothing.
        set
        {
            if (_currentActiveNumber != value)
            {
                if (_currentActiveNumber != null)
                {
                    _currentActiveNumber.SetActive(false);
                }
                _currentActiveNumber = value;
                _currentActiveNumber.SetActive(true);
            }
        }
    }

    private void Start()
    {
        CurrentActiveNumber = transform.GetChild(gates.MedalsCount).gameObject;
    }

    private void OnEnable()
    {
        gates.OnMedalsCountChanged += UpdateMedals;
        gates.OnMedalsCountingWhileVisualFlying += UpdateMedals;
    }

    private void OnDisable()
    {
        gates.OnMedalsCountChanged -= UpdateMedals;
        gates.OnMedalsCountingWhileVisualFlying -= UpdateMedals;
    }

    /// <summary>
    /// The value must be a valid child index, from 0 to childCount - 1; e.g. 3 medals shows the
    /// fourth child.
    /// </summary>
    private void UpdateMedals(int value)
    {
        if (value != 0)
        {
            CurrentActiveNumber = transform.GetChild(value).gameObject;
        }
        else
        {
            CurrentActiveNumber = transform.GetChild(0).gameObject;
        }
    }
}
