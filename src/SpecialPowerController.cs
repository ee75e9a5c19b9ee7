/*
 * Destroys any object tagged EnemyHit that enters or stays inside this object's trigger, logging
 * each removal; the Stay handler repeats the check every physics step while they overlap.
 */
using UnityEngine;

public class SpecialPowerController : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("EnemyHit"))
        {
            print("destroyed enemy");
            Destroy(other.gameObject);
        }
    }
    
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("EnemyHit"))
        {
            print("destroyed enemy");
            Destroy(other.gameObject);
        }
    }
}
