/*
 * Member of a combo group. When picked, it first raises OnObjectPicked. Then, if dropInfo is set,
 * it lets dropInfo drop something here when dropType is NONE; otherwise it spawns the prefab of
 * the first drop entry whose type matches.
 */
using System;
using UnityEngine;

public class ComboBonusElement : MonoBehaviour
{
    public event Action<ComboBonusElement> OnObjectPicked;
    public ObjectDropInfo dropInfo;
    public DropType dropType = DropType.NONE;

    public virtual void OnDestroyMonkey()
    {
		if (OnObjectPicked != null) OnObjectPicked(this);
	
        if (dropInfo != null)
        {
            if (dropType == DropType.NONE)
            {
                dropInfo.DropObject(transform.position);
            }
            else
            {
                var drop = Array.Find(dropInfo.dropObject, d => d.objectType == dropType);

                Instantiate(drop.objectPrefab, transform.position, Quaternion.identity); 
            }
        }
    }
}
