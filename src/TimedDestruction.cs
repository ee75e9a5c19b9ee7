/*
 * Destroys its parent object delay seconds after Start, and meanwhile removes EnemyHit objects it
 * touches, adding 100 to GM's score and playing explosionFX on the main camera's AudioSource.
 */
using UnityEngine;

public class TimedDestruction : MonoBehaviour
{
    public float delay;
    
    AudioSource src;
    public AudioClip explosionFX;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(transform.parent.gameObject, delay);
        src = Camera.main.GetComponent<AudioSource>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("EnemyHit"))
        {
            Destroy(other.gameObject);
            GM.controller.score += 100;
            src.clip = explosionFX;
            src.Play();
        }
    }
}
