/*
 * Holds a kinematic body in place until every connected IPhysic object has reported its
 * destruction, then turns kinematic off so physics moves it. Awake gathers IPhysic components from
 * the listed objects, skipping those without one, and subscribes only when the body starts
 * kinematic.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhysicalObject : MonoBehaviour
{
    Rigidbody2D _thisRigidbody;
    public GameObject[] objectsConnectedTo;
    public List<IPhysic> physicalObjectsConnectedTo;

    private int _counter;

    void Awake()
    {
        _thisRigidbody = GetComponent<Rigidbody2D>();
        physicalObjectsConnectedTo = new List<IPhysic>();
        for (int i = 0; i < objectsConnectedTo.Length; i++)
        {
            if(objectsConnectedTo[i].GetComponent<IPhysic>() != null)
            {
                physicalObjectsConnectedTo.Add(objectsConnectedTo[i].GetComponent<IPhysic>());
            }
        }

        if (!_thisRigidbody.isKinematic)
        {
            return;
        }

        _counter = physicalObjectsConnectedTo.Count;
        for (int i = 0; i < physicalObjectsConnectedTo.Count; i++)
        {
            physicalObjectsConnectedTo[i].ObjectDestroyed += Physic_ObjectDestroyed;
        }
    }

    void OnDestroy()
    {
        for(int i = 0; i < physicalObjectsConnectedTo.Count; i++)
        {
            physicalObjectsConnectedTo[i].ObjectDestroyed -= Physic_ObjectDestroyed;
        }
    }

    private void Physic_ObjectDestroyed()
    {
        // The counter starts at the number of connections; with 3, the third event brings it to 0
        // and releases the body.
        if ((_counter -= 1) == 0)
        {
            _thisRigidbody.isKinematic = false;
        }
    }
}
