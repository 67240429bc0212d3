using System.Collections;
using System.Collections.Generic;
using UnityEngine;


// Generates the game's platforms, obstacles and pickups.
public class GenerateRunner : MonoBehaviour
{
    [Tooltip("The difference in the distance of the player and the thing being generated needs to be higher that this value.")]
    [Header("Generation Settings")]
    public float generationDistance;

    [Tooltip("The y position for the platforms.")]
    [Header("Non Obstacle Settings")]
    public float platformY;
    [Tooltip("The x of the last platform that has been manually set.")]
    public float lastInitialPlatformPositionX;
    [Tooltip("The size of the platform in the x axis.")]
    public float platformSizeX;
    [Tooltip("After walking this distance, a new platform is created.")]
    public float platformCreateDistance;
    [Tooltip("The maximum rotation the platform can have.")]
    public float maxPlatformRotation;

    [Tooltip("True if you want to generate random obstacles.")]
    [Header("Obstacle Settings")]
    public bool createObstacles;
    [Tooltip("The number of obstacles that the game has.")]
    public short nObstacles;
    [Tooltip("The y position for the obstacles.")]
    public float obstacleY;
    [Tooltip("The x for a position before where we want the first obstacle to appear.")]
    public float beforeInitialObstaclePositionX;
    [Tooltip("The minimum distance from the last obstacle to the new one.")]
    public float minDistToLastObstacle;
    [Tooltip("The maximum distance from the last obstacle to the new one.")]
    public float maxDistToLastObstacle;
    [Tooltip("The size of the obstacle in the x axis.")]
    public float obstacleSizeX;
    [Tooltip("The distance at which an obstacle is destroyed after being passed by the player.")]
    public float obstacleDestroyDistance;
    [Tooltip("The rotation interval for the generation of obstacles.")]
    public float obstacleRotationZ;

    [Tooltip("True if you want to generate random pickups.")]
    [Header("Pickup Settings")]
    public bool createPickups;
    [Tooltip("The y position for the pickups.")]
    public float pickupY;
    [Tooltip("The x for a position before where we want the first pickup to appear.")]
    public float beforeInitialPickupPositionX;
    [Tooltip("The number of pickups that should be respawn until the end of the game, for each type of pickup.")]
    public short[] numberPickups;
    [Tooltip("The minimum distance from the last pickup to the new one.")]
    public float minDistToLastPickup;
    [Tooltip("The rotation interval for the generation of pickups.")]
    public float pickupRotation;    

    GameObject player;                      // Stores the game's player.
    float lastPlayerPositionX;              // The last player position, in the x axis.    
    float platformLastPositionX;            // The last platform position, in the x axis.
    float lastObstacleX;                    // The last obstacle position, in the x axis. The initial value was the x of the starting generation point.
    float lastPickupX;                      // The last pickup position, in the x axis. The initial value was the x of the starting generation point.
    short[] currentNumberPickups;              // The current number of pickups

    DetectOutsideFrustum moveOutsideFrustumScript;  // Stores the game logic game object component of type detectOutsideFrustum.
    DetectInsideFrustum detectInsideFrustumScript;  // Stores the game logic game object component of type detectInsideFrustum.
    PickupUI pickupUIScript;                // Stores the Canvas game object with the component PickupUI.

    void Awake()
    {
        // Get game logic game object components.
        GameObject gameLogic = GameObject.Find("Game Logic");
        moveOutsideFrustumScript = gameLogic.GetComponent<DetectOutsideFrustum>();
        detectInsideFrustumScript = gameLogic.GetComponent<DetectInsideFrustum>();

        pickupUIScript = GameObject.Find("Canvas").GetComponent<PickupUI>();
    }

    void Start()
    {
        // Get game's player.
        player = GameObject.FindGameObjectWithTag("Player");

        // Initialize variables
        lastPlayerPositionX = player.transform.position.x;
        platformLastPositionX = lastInitialPlatformPositionX;
        lastObstacleX = beforeInitialObstaclePositionX;
        lastPickupX = beforeInitialPickupPositionX;        

        // Initialize pickup Text
        pickupUIScript.InitializePickupText(numberPickups);

        // Initialize currentNumberPickups with zeros
        currentNumberPickups = new short[numberPickups.Length];
        for (short i = 0; i < numberPickups.Length; i++)
            currentNumberPickups[i] = 0;

        // Move objects that are going too close to the left of the frustum.        
        StartCoroutine(moveOutsideFrustumScript.DetectObjectsOutsideFrustum());

        // Opens tutorial on pickup
        StartCoroutine(detectInsideFrustumScript.DetectObjectsInsideFrustum(ShowTutorials));

        // Generates the game's contents.
        StartCoroutine(Createplatform());
        StartCoroutine(CreateObstacles());
    }

    // Called every time a child from the pickup or obstacle parents becomes visible.
    // Opens a tutorial page that describes the thing that just appeared.
    void ShowTutorials(Transform child)
    {        
        if (GameSettings.tutorialScript == null)
            return;

        if (child.CompareTag("Pickup") && !GameSettings.pickupTutorial)
        {
            // Opens tutorial interface on pickup.
            GameSettings.PickupTutorialComplete();
            GameSettings.tutorialScript.SetText("pickupInstructions");
        }
        else if (child.CompareTag("Obstacle") && !GameSettings.obstacleTutorial)
        {
            // Opens tutorial interface on obstacle.
            GameSettings.ObstacleTutorialComplete();
            GameSettings.tutorialScript.SetText("obstacleInstructions");
        }
        else
            return;

        Vector2 relativeTextPosition;

        // Sees if it's a platform with obstacle/pickup on top, or below.
        if (child.localPosition.y < 0)
            relativeTextPosition = new Vector2(0, 100);        
        else
            relativeTextPosition = new Vector2(0, -150);

        // Focus on pickups/obstacles
        GameSettings.tutorialScript.FocusPosition(new Vector2(0.5f, 0.5f),
            GameSettings.tutorialScript.WorldToCanvas(child.localPosition), relativeTextPosition,            
            new Vector2(550, 550), 3);
    }

    IEnumerator CreateObstacles()
    {
        while (true)
        {
            // Wait until the player gets closer than the generation distance
            // from the last created obstacle.
            while (lastObstacleX - player.transform.position.x > generationDistance)
            {
                yield return new WaitForSeconds(0.2f);
            }

            if (createObstacles)
            {
                short numberObstacles = (short)Random.Range(1, 4);
                float distance = Random.Range(minDistToLastObstacle, maxDistToLastObstacle);

                CreatePickup(distance);

                lastObstacleX += distance;

                short j = 0;
                float zPos = 0;
                short obstacleTypeSelected = (short)Random.Range(0, nObstacles);

                while (j < numberObstacles)
                {
                    Quaternion obstacleRotation = Quaternion.Euler(0, 0, Random.Range(0, obstacleRotationZ));

                    if (ObjectPooler.current.MovePooledObject(new Vector3(lastObstacleX +
                        obstacleSizeX, obstacleY, zPos), obstacleRotation, "Obstacle" + obstacleTypeSelected))
                    {
                        lastObstacleX += obstacleSizeX;
                        j++;
                    }
                    else
                        break;

                    zPos++;
                }
            }
            else
                yield return new WaitForSeconds(0.2f);
        }
    }

    // Returns true if for each existing pickup we created at least the number of 
    // times specified by the user.
    bool AllPickupsCreated()
    {
        for (short i = 0; i < numberPickups.Length; i++)
            if (currentNumberPickups[i] < numberPickups[i])
                return false;

        return true;
    }

    void CreatePickup(float obstacleDistance)
    {
        if (!createPickups || AllPickupsCreated())
            return;
        
        float start = Mathf.Max(lastObstacleX + minDistToLastObstacle, lastPickupX + minDistToLastPickup);
        float end = lastObstacleX + obstacleDistance - minDistToLastObstacle;

        // Only create a new pickup if it's possible to put it between the last obstacle and the new one.
        if (start >= end)
            return;

        lastPickupX = Random.Range(start, end);

        short pickupTypeSelected = (short)Random.Range(0, numberPickups.Length);

        while (currentNumberPickups[pickupTypeSelected] >= numberPickups[pickupTypeSelected])
            pickupTypeSelected = (short)((pickupTypeSelected + 1) % numberPickups.Length);

        float rotationSelected = Random.Range(0, pickupRotation);

        ObjectPooler.current.MovePooledObject(new Vector3(lastPickupX, pickupY, 0f),
            Quaternion.Euler(0, 0, rotationSelected), "Pickup" + pickupTypeSelected);
        currentNumberPickups[pickupTypeSelected]++;
    }

    IEnumerator Createplatform()
    {
        while (true)
        {
            var currentPlayerPosition = player.transform.position;

            if (currentPlayerPosition.x - lastPlayerPositionX >= platformCreateDistance)
            {
                lastPlayerPositionX = player.transform.position.x;

                platformLastPositionX += platformSizeX + 1;

                // Rotation of the current platform.
                Quaternion platformRotation = Quaternion.Euler(0, 0, Random.Range(-maxPlatformRotation,
                    maxPlatformRotation));

                // Creates a platform. If it wasn't possible to create a platform, tries again after 0.1 seconds.
                while (!ObjectPooler.current.MovePooledObject(new Vector3(platformLastPositionX,
                    platformY, 0), platformRotation, "Platform"))
                    yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void PickupCollected(Collider2D pickup)
    {
        // Update the pickup count.
        Pickup pickupScript = pickup.GetComponent<Pickup>();
        pickupUIScript.UpdateCollectedPickup(pickupScript.pickupId);
    }
}
