using UnityEngine;

public class MoveObjectToFronInHierarchy : MonoBehaviour {

    private void OnEnable()
    {
        var countChilds = transform.parent.childCount;
        transform.SetSiblingIndex(countChilds);
    }
}
