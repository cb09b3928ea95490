/*
 * The shield's extra satellites: as many as the shield's additional-circles upgrade gives are shown,
 * each turning around the dragon at rotationSpeed. Their colliders hit only while the shield is up.
 */
using UnityEngine;

public class AdditionalSatellites : MonoBehaviour
{
    public ShieldUpgrades shieldUpgradesFile;
    public ShieldSattelite[] satellites;
    public float rotationSpeed = 180f;

    void Start()
    {
        int satellitesNumber = (int)shieldUpgradesFile.GetCurrentAdditionalCircles();

        for (int i = 0; i < satellites.Length; i++)
        {
            satellites[i].gameObject.SetActive(i < satellitesNumber);
            if (i < satellitesNumber)
            {
                satellites[i].RotationSpeed = rotationSpeed;
            }
        }
    }

    public void SetCollidersEnabled(bool val)
    {
        for (int i = 0; i < satellites.Length; i++)
        {
            Collider2D[] colliders = satellites[i].GetComponentsInChildren<Collider2D>(true);
            for (int j = 0; j < colliders.Length; j++)
            {
                colliders[j].enabled = val;
            }
        }
    }
}
