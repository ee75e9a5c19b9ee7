/*
 * Shakes the camera around the local position it had at Start while shakeDuration is positive,
 * which other scripts set to begin a shake.
 */
using UnityEngine;

public class CameraMode : MonoBehaviour
{

    Camera cam;
    Vector3 initialPos;

    [Header("Shake Effects")]
    public float shakeDuration;
    public float shakeAmount;
    public float decreaseFactor;

    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<Camera>();
        initialPos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        Shaker();
    }

    void Shaker()
    {
        if (shakeDuration > 0)
        {
            cam.transform.localPosition = initialPos + Random.insideUnitSphere * shakeAmount;
            // With decreaseFactor 2, a shakeDuration of 1 runs out after half a second.
            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeDuration = 0f;
            cam.transform.localPosition = initialPos;
        }
    }    
}
