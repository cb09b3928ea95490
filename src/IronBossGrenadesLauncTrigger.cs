/*
 * One-shot zone: when the main camera's collider enters, it starts the boss's grenade launch and
 * then deactivates itself.
 */
using UnityEngine;

public class IronBossGrenadesLauncTrigger : MonoBehaviour {
    
    void OnTriggerEnter2D(Collider2D collider){
        if (collider.CompareTag("MainCamera"))
        {
            FindObjectOfType<IronBossScript>().GrenadesLaunchTriggered();
            this.gameObject.SetActive(false);
        }
    }
}
