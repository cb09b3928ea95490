using UnityEngine;

public class SnakeBossBallDamager : TriggerObject
{
    public void EnableScript(bool val)
    {
        GetComponent<BoxCollider2D>().enabled = val;
    }
}
