/*
 * Generates an endless vertical climb by moving pooled objects into place: rows of platforms,
 * pairs of side walls and occasional pickups. Each is placed only while it is within a set height
 * above the player and below maxDistanceGeneration. Start fills the first screen at once through
 * InitializePlatformer, then coroutines keep adding rows as the player climbs. Each platform row
 * is a bitmask with one bit per horizontal position, where position 0 is the highest bit. The row
 * is masked so the position chosen last round stays empty and a reachable position is forced on,
 * and platformPositions carries that choice from one row to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneratePlatformer : MonoBehaviour
{
    [Header("Platform Settings")]
    [Tooltip("True if it should show information fro the debugging of the platform generation.")]
    public bool debugPlatforms;

    [Tooltip("The number of types of platforms that exist.")]
    public int numberPlatformTypes;

    [Tooltip("The number of platform positions that exist.")]
    public byte maxNumberPlatforms;

    [Tooltip("The max number of platforms it requires the player to jump between rounds.")]
    [Range(1, 10)]
    public int maxPlatformsJumpDistance;

    [Tooltip("The size of the platform in the x axis.")]
    public float platformSizeX;

    [Tooltip("The height difference bewteen platform rounds.")]
    public float fixedHeightPlatform;

    [Tooltip("The maximum rotation the platform can have.")]
    public float maxPlatformRotation;

    [Tooltip("The difference in the height of the player and the platform being generated needs to be higher than this value.")]
    public float platformGenerationHeight;

    [Tooltip("The initial position of the platform in the y axis.")]
    public float initialLastPlatformPositionY;

    [Header("Wall Settings")]
    [Tooltip("True if you want to generate walls preventing the player from falling.")]
    public bool createWalls;

    [Tooltip("The size of the wall in the y axis.")]
    public float wallSizeY;

    [Tooltip("The position of the wall on the left.")]
    public float wallLeftPosition;

    [Tooltip("The position of the wall on the right.")]
    public float wallRightPosition;

    [Tooltip("The difference in the height of the player and the wall being generated needs to be higher that this value.")]
    public float wallGenerationHeight;

    [Tooltip("The initial position of the wall in the y axis.")]
    public float initialLastWallPositionY;

    [Header("Pickup Settings")]
    [Tooltip("True if you want to generate random pickups.")]
    public bool createPickups;

    [Tooltip("The number of pickups that should be respawn until the end of the game, for each type of pickup.")]
    public short[] numberPickups;

    [Tooltip("The minimum distance from the last pickup to the new one.")]
    public float minDistToLastPickup;

    [Tooltip("The maximum distance from the last pickup to the new one.")]
    public float maxDistToLastPickup;

    [Tooltip("The difference in the height of the player and the pickup being generated needs to be higher that this value.")]
    public float pickupGenerationHeight;

    [Tooltip("The initial position of the pickup in the y axis.")]
    public float initialLastPickupPositionY;

    // Player
    GameObject player;

    // Platformer Logic
    PlatformerLogic platformerLogic;
    /// <summary>
    /// Height above which nothing is generated: the objective distance measured from the player's
    /// starting height, set in Start.
    /// </summary>
    float maxDistanceGeneration;

    // Platform
    List<byte> platformPositions;
    /// <summary>
    /// Height of the newest platform row; it rises by fixedHeightPlatform before each row is
    /// placed.
    /// </summary>
    float platformLastPositionY;
    /// <summary>
    /// Count of bit patterns a row can take, 2 to the power maxNumberPlatforms; for 5 positions
    /// this is 32.
    /// </summary>
    short numberOfConfigurations;
    /// <summary>
    /// Holds the single bit of the previously selected position until CreateNextPlatforms inverts
    /// it in place to clear that bit from the new row.
    /// </summary>
    byte platformsPreviousMask;
    /// <summary>
    /// Bit of the reachable position that the next row must contain, so every row offers the player
    /// a target.
    /// </summary>
    byte platformsNextMask;
    /// <summary>
    /// Position selected in the previous round; pickups are placed above it with the same x formula
    /// as platforms.
    /// </summary>
    byte selectedPosPlatform;

    // Wall
    float wallLastPositionY;

    // Pickup
    short[] currentNumberPickups;
    float lastPickupY;

    // UI
    PickupUI pickupUIScript;

    // Culling
    DetectOutsideFrustum moveOutsideFrustumScript;

    /// <summary>
    /// Start and the coroutines use the player, the Game Logic components and the Canvas found
    /// here, so those objects must exist in the scene.
    /// </summary>
    private void Awake()
    {
        // Player
        player = GameObject.FindGameObjectWithTag("Player");

        // UI
        GameObject canvasObject = GameObject.Find("Canvas");
        pickupUIScript = canvasObject.GetComponent<PickupUI>();

        // Move Outside Frustum
        GameObject gameLogicObject = GameObject.Find("Game Logic");
        moveOutsideFrustumScript = gameLogicObject.GetComponent<DetectOutsideFrustum>();
        platformerLogic = gameLogicObject.GetComponent<PlatformerLogic>();
    }

    void Start()
    {
        platformLastPositionY = initialLastPlatformPositionY;
        wallLastPositionY = initialLastWallPositionY;
        lastPickupY = initialLastPickupPositionY;

        // Per-type count of pickups placed so far, checked against numberPickups.
        currentNumberPickups = new short[numberPickups.Length];

        for (short i = 0; i < numberPickups.Length; i++)
        {
            currentNumberPickups[i] = 0;
        }

        numberOfConfigurations = (short)Mathf.Pow(2, maxNumberPlatforms);
        platformPositions = new List<byte>();
        // Starts as if the player stood on position 0, so the first forced platform is one of
        // positions 1 up to maxPlatformsJumpDistance.
        SetNextConfigurationVariables(0);

        if (pickupUIScript != null)
        {
            pickupUIScript.InitializePickupText(numberPickups);
        }

        maxDistanceGeneration = platformerLogic.objectiveDistance + player.transform.position.y;

        // Fills the first screen synchronously so the level exists before the coroutines take
        // their first wait.
        InitializePlatformer();

        // All three coroutines run on this component, so PlatformerLogic.StopGame halts them
        // together by calling StopAllCoroutines on it.
        StartCoroutine(moveOutsideFrustumScript.DetectObjectsOutsideFrustum());
        StartCoroutine(CreatePlatforms());
        StartCoroutine(CreateWalls());
    }

    /// <summary>
    /// Randomizes the creation of the next pickup.
    /// </summary>
    void CreateNextPickup()
    {
        // The integer Random.Range excludes its upper bound, so the roll is 0 to 8; values 5 to 8
        // skip, giving a pickup a chance of 5 in 9.
        if (Random.Range(0, 9) > 4)
        {
            return;
        }

        short randomPickup = (short)Random.Range(0, numberPickups.Length);

        // Steps from a random type to the next type that still has quota; CreatePickups calls this
        // only while some type is below its limit, so the loop ends.
        while (currentNumberPickups[randomPickup] >= numberPickups[randomPickup])
        {
            randomPickup = (short)((randomPickup + 1) % numberPickups.Length);
        }

        // Called after platformLastPositionY was raised but before the new selection is made, so
        // the pickup sits 2 units above the previous row's selected platform; with platformSizeX 3
        // and position 2, x is 3.
        Vector3 pickupPosition = new Vector3(platformSizeX * (selectedPosPlatform - 1), platformLastPositionY - fixedHeightPlatform + 2, 0);

        // Pool tag is "Pickup" followed by the type index, for example "Pickup0".
        ObjectPooler.current.MovePooledObject(pickupPosition, Quaternion.identity, "Pickup" + randomPickup);

        currentNumberPickups[randomPickup]++;
    }

    /// <summary>
    /// Unrolls the walls to create the illusion that the player is falling.
    /// </summary>
    void CreateNextWalls()
    {
        // Wall pairs stack end to end: each pair sits wallSizeY above the last, one at each side,
        // turned 90 degrees about z.
        wallLastPositionY += wallSizeY;

        ObjectPooler.current.MovePooledObject(new Vector3(wallLeftPosition, wallLastPositionY, 0), Quaternion.Euler(0, 0, 90), "Wall");
        ObjectPooler.current.MovePooledObject(new Vector3(wallRightPosition, wallLastPositionY, 0), Quaternion.Euler(0, 0, 90), "Wall");
    }

    /// <summary>
    /// Unrolls the platforms in a staircase puzzle format, using a configuration system where points of intersection
    /// are created based on the platforms chosen.
    /// </summary>
    void CreateNextPlatforms()
    {
        platformLastPositionY += fixedHeightPlatform;
        // Gives 1 to numberOfConfigurations minus 2, so the random pattern is never empty nor all
        // ones; for 5 positions, 1 to 30.
        byte configuration = (byte)Random.Range(1, numberOfConfigurations - 1);

        if (debugPlatforms)
        {
            Debug.Log("Configuration: " + configuration + " -> " + System.Convert.ToString(configuration, 2));
        }

        // XOR with 255 turns the single previous bit into a mask of all others, 00000100 becoming
        // 11111011, so the next line clears the position selected last round;
        // SetNextConfigurationVariables resets the field each round, so it is inverted once per
        // row.
        platformsPreviousMask ^= byte.MaxValue;
        configuration &= platformsPreviousMask;
        // Forces the target on. With 5 positions, previous selection 2 and target 3: 10110 & 11011
        // = 10010, then | 00010 = 10010, so platforms stand at positions 0 and 3.
        configuration |= platformsNextMask;

        // Must run before MovePlatformsFromConfiguration changes selectedPosPlatform, so the
        // pickup lands above the previous selection.
        CreatePickups();

        MovePlatformsFromConfiguration(configuration, platformLastPositionY);
    }

    /// <summary>
    /// Initializes the platformer.
    /// </summary>
    void InitializePlatformer()
    {
        // Adds wall pairs, then platform rows, until each reaches its generation height above the
        // player or passes maxDistanceGeneration; no walls are made when createWalls is false.
        while (wallLastPositionY - player.transform.position.y < wallGenerationHeight)
        {
            if (wallLastPositionY > maxDistanceGeneration || !createWalls)
            {
                break;
            }

            CreateNextWalls();
        }

        while (platformLastPositionY - player.transform.position.y < platformGenerationHeight)
        {
            if (platformLastPositionY > maxDistanceGeneration)
            {
                break;
            }

            CreateNextPlatforms();
        }
    }

    /// <summary>
    /// Verifies whether all pickups were created.
    /// </summary>
    /// <returns>True if all pickups are created, false otherwise.</returns>
    bool AllPickupsCreated()
    {
        // Returns false as soon as any type is below its quota; with an empty numberPickups it
        // returns true, so no pickup is made.
        for (short i = 0; i < numberPickups.Length; i++)
        {
            if (currentNumberPickups[i] < numberPickups[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks whether pickups have been fully created, and otherwise creates the next pickup.
    /// </summary>
    void CreatePickups()
    {
        if (!createPickups || AllPickupsCreated())
        {
            return;
        }

        if (lastPickupY > maxDistanceGeneration)
        {
            return;
        }
        CreateNextPickup();
    }

    /// <summary>
    /// Creates the next configuration of the walls.
    /// </summary>
    /// <returns>Delta time until the next wall unrolls.</returns>
    IEnumerator CreateWalls()
    {
        // Idles in 1 second steps while createWalls is off, polls every 0.2 seconds until the top
        // wall is within wallGenerationHeight of the player, adds one pair, and ends for good once
        // walls pass maxDistanceGeneration.
        while (true)
        {
            while(!createWalls)
            {
                yield return new WaitForSeconds(1f);
            }

            while (wallLastPositionY - player.transform.position.y > wallGenerationHeight)
            {
                yield return new WaitForSeconds(2f / 10f);
            }

            if (wallLastPositionY > maxDistanceGeneration)
            {
                yield break;
            }

            CreateNextWalls();

            yield return new WaitForSeconds(2f / 10f);
        }
    }

    /// <summary>
    /// Creates the next configuration of the platforms.
    /// </summary>
    /// <returns>Delta time until the next platform unrolls.</returns>
    IEnumerator CreatePlatforms()
    {
        while (true)
        {
            while (platformLastPositionY - player.transform.position.y > platformGenerationHeight)
            {
                yield return new WaitForSeconds(2f / 10f);
            }

            // Ends before a row would be placed above maxDistanceGeneration; rows are spaced at
            // least 0.5 seconds apart.
            if (platformLastPositionY + fixedHeightPlatform > maxDistanceGeneration)
            {
                yield break;
            }

            CreateNextPlatforms();

            yield return new WaitForSeconds(5f / 10f);
        }
    }

    /// <summary>
    /// Moves the platforms in a staircase format given their configuration byte.
    /// </summary>
    /// <param name="configuration">The configuration of the platforms to unroll.</param>
    /// <param name="platformLastPositionY">The height at which to unroll the platforms.</param>
    void MovePlatformsFromConfiguration(byte configuration, float platformLastPositionY)
    {
        // The mask starts at the highest of the maxNumberPlatforms bits and shifts right each
        // step, so index i tests bit maxNumberPlatforms minus 1 minus i, the mapping
        // SetNextConfigurationVariables uses.
        byte firstMask = (byte)Mathf.Pow(2, maxNumberPlatforms - 1);
        float platformPositionX;
        Quaternion platformRotation;
        Vector3 platformPosition;
        byte currentPositionIndex = 0;
        byte i;

        // Walks positions left to right alongside the ascending platformPositions list, with
        // currentPositionIndex pointing at the next reachable position to match.
        for (i = 0; i < maxNumberPlatforms; i++)
        {
            if ((configuration & firstMask) != 0)
            {
                // Position 1 sits at x 0, so with platformSizeX 3, positions 0, 1 and 2 sit at -3,
                // 0 and 3.
                platformPositionX = platformSizeX * (i - 1);
                platformRotation = Quaternion.Euler(0, 0, Random.Range(-maxPlatformRotation, maxPlatformRotation));
                platformPosition = new Vector3(platformPositionX, platformLastPositionY, 0);
                // Picks a pool tag from "Platform1" up to "Platform" plus numberPlatformTypes,
                // with a random tilt within maxPlatformRotation either way.
                ObjectPooler.current.MovePooledObject(platformPosition, platformRotation, "Platform" + (Random.Range(0, numberPlatformTypes) + 1));

                // A reachable position that received a platform is kept and the walk moves past
                // it.
                if (currentPositionIndex < platformPositions.Count && platformPositions[currentPositionIndex] == i)
                {
                    currentPositionIndex++;
                }
            }

            else
            {
                // A reachable position left empty is removed; the index stays put because the list
                // shifts down.
                if (currentPositionIndex < platformPositions.Count && platformPositions[currentPositionIndex] == i)
                {
                    platformPositions.RemoveAt(currentPositionIndex);
                }
            }

            firstMask >>= 1;
        }

        // The list still holds the position forced by platformsNextMask, so it is not empty here;
        // the pick becomes next round's selection.
        byte nextIndexPlatform = platformPositions[Random.Range(0, platformPositions.Count)];
        SetNextConfigurationVariables(nextIndexPlatform);
    }

    /// <summary>
    /// Sets the next configuration variables, such as the previous platform configurations to match and reachable platforms.
    /// </summary>
    /// <param name="selectedPos"> The position of the selected platform in the previous round.</param>
    void SetNextConfigurationVariables(byte selectedPos)
    {
        // Converts a position to its bit; with 5 positions, position 2 gives bit 2, mask 4.
        byte bitPosition = (byte)(maxNumberPlatforms - 1 - selectedPos);
        selectedPosPlatform = selectedPos;
        platformsPreviousMask = (byte)(1 << bitPosition);

        ReachablePlatforms(selectedPos);
        // ReachablePlatforms must fill the list first, and it needs at least one entry: with
        // maxNumberPlatforms of 1 it is empty and the index is out of range.
        selectedPos = platformPositions[Random.Range(0, platformPositions.Count)];
        bitPosition = (byte)(maxNumberPlatforms - 1 - selectedPos);
        platformsNextMask = (byte)(1 << bitPosition);
    }

    /// <summary>
    /// Adds the reachable platforms from this jump, not counting the one in which the user has landed
    /// during their jump.
    /// </summary>
    /// <param name="selectedPos"> The index of the selected platform.</param>
    void ReachablePlatforms(byte selectedPos)
    {
        // Fills in ascending order, which the walk in MovePlatformsFromConfiguration relies on.
        // Position 2 with jump distance 1 and 5 positions gives [1, 3]; position 0 with distance 2
        // gives [1, 2].
        platformPositions.Clear();
        
        for (byte i = (byte)Mathf.Max(selectedPos - maxPlatformsJumpDistance, 0); i < selectedPos; i++)
        {
            platformPositions.Add(i);
        }

        // The upper end is clamped to maxNumberPlatforms minus 1.
        for (byte i = (byte)(selectedPos + 1); i < Mathf.Min(selectedPos + maxPlatformsJumpDistance + 1, maxNumberPlatforms); i++)
        {
            platformPositions.Add(i);
        }
    }

    /// <summary>
    /// Updates the collected pickup text.
    /// </summary>
    /// <param name="pickup">The collider of the collected pickup.</param>
    public void PickupCollected(Collider2D pickup)
    {
        // Reads the pickup id from the collider's Pickup component and passes it to the UI; both
        // must be present.
        Pickup pickupScript = pickup.GetComponent<Pickup>();

        pickupUIScript.UpdateCollectedPickup(pickupScript.pickupId);
    }
}
