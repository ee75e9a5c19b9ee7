/*
 * Moves a ground segment toward negative z and recycles it: when it touches a passAhead trigger it
 * jumps to thirdZposition and gets a random obstacle, a possible enemy and a possible power-up.
 * Enemies and power-ups are placed under a random lane object named Space1 to Space4 and parented
 * to the segment so they travel with it.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class SceneryMovement : MonoBehaviour
{

    public float thirdZposition;
    public float groundSpeed;
    public GameObject enemy1;
    public GameObject powerUp;

    Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        rb.velocity = new Vector3(0, 0, -groundSpeed * Time.deltaTime);
        
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("passAhead"))
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, thirdZposition);
            RandomizeObstacle();
            RandomizeEnemy();
            PowerUpSpawner();
        }
    }

    void RandomizeObstacle()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        
        // Range with int arguments excludes the maximum, so this picks child 0 or 1 with equal
        // odds.
        int obstacleIndex = Random.Range(0, 2);
        transform.GetChild(obstacleIndex).gameObject.SetActive(true);
    }

    void RandomizeEnemy()
    {
        // An enemy spawns half the time; the lane roll of 1 to 4 matches the names Space1 through
        // Space4.
        int enemyRoll = Random.Range(0, 2);
        if (enemyRoll == 0)
        {
            int randomPosition = Random.Range(1, 5);
            print("enemy spawn on wire " + randomPosition);
            GameObject newEnemy = Instantiate(enemy1,
                new Vector3(GameObject.Find("Space" + randomPosition).transform.position.x, GameObject.Find("Space" + randomPosition).transform.position.y - 5f, transform.position.z),
                Quaternion.identity);
            newEnemy.transform.parent = transform;
        }
        
    }

    void PowerUpSpawner()
    {
        // Only a roll of 0 out of 0 to 9 spawns a power-up, one time in ten.
        int powerUpRoll = Random.Range(0, 10);
        if (powerUpRoll == 0)
        {
            int randomPosition = Random.Range(1, 5);
            print("special power spawn on wire " + randomPosition);
            GameObject newPower = Instantiate(powerUp,
                new Vector3(GameObject.Find("Space" + randomPosition).transform.position.x, GameObject.Find("Space" + randomPosition).transform.position.y - 5f, transform.position.z),
                Quaternion.identity);
            newPower.transform.parent = transform;
        }
    }
    
    
}
