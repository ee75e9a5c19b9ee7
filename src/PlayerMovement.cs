/*
 * Moves the player between four lanes marked by spaces: A/D or arrow keys change a 1-based lane
 * index, and each frame the x position eases toward that lane. Space spends one of three special
 * charges to spawn charExpansion under the player's parent. Trigger contacts add score and
 * animate, refill charges, or on a hit freeze the scenery, shake the camera and start the zoom-in
 * that leads to gameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{
    public Transform[] spaces;
    /// <summary>
    /// Ranges from 1 to 4 and indexes spaces as inPostion - 1, so spaces needs at least four
    /// entries.
    /// </summary>
    public int inPostion = 1;
    public float delayPosition;
    private float percent;
    private bool upMovement;
    Camera cam;
    bool cameraLookAtPlayer;
    Animator anim;
    int specialCharges = 3;
    public GameObject charExpansion;
    
    AudioSource src;
    AudioSource srcPowerUp;
    public AudioClip electricFX;
    public AudioClip powerUp;

    // Start is called before the first frame update
    void Start()
    {
        Time.timeScale = 1;
        anim = transform.parent.GetComponent<Animator>();
        cam = Camera.main;
        src = GetComponent<AudioSource>();
        srcPowerUp = transform.parent.GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update()
    {
        if (!cameraLookAtPlayer)
        {
            if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                if (inPostion == 4)
                    inPostion = 4;
                else
                    inPostion++;
            }
            else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                if (inPostion == 1)
                    inPostion = 1;
                else
                    inPostion--;
            }
            
            // The timeScale check blocks use once gameOver has slowed or stopped time.
            if (Input.GetKeyDown(KeyCode.Space) && specialCharges > 0 && Time.timeScale == 1)
            {
                // Icons go from the highest index down: with 3 charges child 2 is hidden first,
                // then 1, then 0.
                GameObject.Find("SpecialCounter").transform.GetChild(specialCharges - 1).GetComponent<Image>().enabled = false;
                specialCharges--;
                GameObject expansion = Instantiate(charExpansion,
                    new Vector3(transform.position.x + 5f, transform.position.y - 25f, transform.position.z), Quaternion.identity);
                expansion.transform.parent = transform.parent;
                src.clip = electricFX;
                src.Play();
            }
        }
        
        
        // Lerp moves a Time.deltaTime * delayPosition fraction of the remaining gap, so with
        // delayPosition 10 at 60 fps about a sixth of it is closed per frame.
        float newPosition = Mathf.Lerp(transform.position.x, spaces[inPostion - 1].transform.position.x, Time.deltaTime * delayPosition);
        transform.position = new Vector3(newPosition, transform.position.y, transform.position.z);

        if (cameraLookAtPlayer)
        {
            cam.transform.LookAt(transform.position);
            transform.LookAt(cam.transform.position);
            
            // Field of view narrows by 0.5 per frame until it falls below 5.
            if(cam.fieldOfView >= 5)
                cam.fieldOfView -= 0.5f;
            
            StartCoroutine(gameOver());
        }



    }

    private void OnTriggerEnter(Collider other)
    {
        if (!cameraLookAtPlayer)
        {
            if (other.gameObject.CompareTag("upDownMovement"))
            {
                GM.controller.score += 15;
                anim.ResetTrigger("upDownMovement");
                anim.SetTrigger("upDownMovement");
            }

            if (other.gameObject.CompareTag("Hit") || other.gameObject.CompareTag("EnemyHit"))
            {
                // Disabling each SceneryMovement stops its Update from setting velocity again
                // after it is zeroed.
                foreach(SceneryMovement s in FindObjectsOfType<SceneryMovement>()) { s.enabled = false; s.GetComponent<Rigidbody>().velocity = Vector3.zero; }
                Camera.main.GetComponent<CameraMode>().shakeDuration = 1.0f;
                cameraLookAtPlayer = true;
            }

            if (other.gameObject.CompareTag("RestorePowerUp"))
            {
                // Shows all three counter icons again, matching the reset to 3 charges.
                GameObject.Find("SpecialCounter").transform.GetChild(0).GetComponent<Image>().enabled = true;
                GameObject.Find("SpecialCounter").transform.GetChild(1).GetComponent<Image>().enabled = true;
                GameObject.Find("SpecialCounter").transform.GetChild(2).GetComponent<Image>().enabled = true;
                specialCharges = 3;
                Destroy(other.gameObject);
                GM.controller.score += 40;
                srcPowerUp.clip = powerUp;
                srcPowerUp.Play();
            }
        }
    }
    
    IEnumerator gameOver()
    {
        FindObjectOfType<Scores>().PlayerDead();
        Time.timeScale = 0.5f;
        // WaitForSeconds counts scaled time, so at half speed the 1.5 seconds last 3 real seconds
        // before time stops.
        yield return new WaitForSeconds(1.5f);
        cameraLookAtPlayer = false;
        Time.timeScale = 0f;
    }
    
    
}
