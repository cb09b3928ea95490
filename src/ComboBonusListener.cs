/*
 * Awards a combo bonus. It collects the ComboBonusElement components on this object and its
 * children and listens to each one's pick event. When the list has been emptied, it spawns
 * comboBonusPrefab at the position of the element picked last.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComboBonusListener : MonoBehaviour
{
    public GameObject comboBonusPrefab;

    private List<ComboBonusElement> _bonusElements;


    private void OnEnable()
    {
        _bonusElements = new List<ComboBonusElement>(GetComponentsInChildren<ComboBonusElement>());
        if(GetComponent<ComboBonusElement>())
            _bonusElements.Add(GetComponent<ComboBonusElement>());

        for (int i = 0; i < _bonusElements.Count; i++)
        {
            _bonusElements[i].OnObjectPicked += CheckObject;
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < _bonusElements.Count; i++)
        {
            _bonusElements[i].OnObjectPicked -= CheckObject;
        }
    }

    private void CheckObject(ComboBonusElement element)
    {
        _bonusElements.Remove(element);

        // OnEnable rebuilds the list, so re-enabling restarts the count. For example, with three
        // elements, the third pick spawns the bonus.
        if (_bonusElements.Count == 0)
        {
            Instantiate(comboBonusPrefab, element.transform.position, Quaternion.identity);
        }
    }
}
