/*
 * Generates a random map from large ground prefabs and then fills it with interactive objects.
 * buildGround makes a root object at the origin and adds the middle collider and a random layout
 * of pieces turned in quarter steps. It then parents the root under the game manager's GameWorld.
 * updateGround must run afterwards, because everything it spawns hangs under MadeGround. It
 * collects every object tagged pointOfInterest, sorts them by their movementCaster specialInfo,
 * and places traps, valley pieces, a valley box, doors, resources and possibly a caller, using
 * prefabs from TM. destroyGround removes the root and every interaction-tagged object.
 */
using UnityEngine;

public class groundManager : MonoBehaviour
{
    /// <summary>
    /// Root of the generated map: buildGround creates it, everything spawned here is parented under
    /// it, and destroyGround destroys it so the whole map goes in one call.
    /// </summary>
    public GameObject MadeGround;

    /// <summary>
    /// Prefab pools for the large layouts; each layout draws a random element, so every pool used
    /// by a chosen layout needs at least one entry.
    /// </summary>
    public GameObject[] largeFull;
    public GameObject[] largeTri;

    public GameObject[] largeHalf;
    public GameObject[] largeQuater;

    public GameObject[] buildings;

    /// <summary>
    /// Layers hit by the downward linecasts that snap spawned items onto the ground surface.
    /// </summary>
    public LayerMask groundOnly;

    public terrianManager TM;
    public levelBuilder LB;

    public GameObject middlecollider;

    public GameObject tutorialIsland;

    public void destroyGround()
    {
        if (MadeGround != null)
        {
            // DestroyImmediate removes the object at once rather than at the end of the frame, so
            // tag searches that follow in the same frame no longer find the old map.
            DestroyImmediate(MadeGround);
        }
        // Objects tagged interaction are destroyed wherever they sit in the hierarchy, not only
        // those under MadeGround.
        GameObject[] interactions = GameObject.FindGameObjectsWithTag("interaction");
        foreach (GameObject i in interactions)
        {
            DestroyImmediate(i.gameObject);
        }
    }

    public void updateGround()
    {
        // Folder for valley pieces, the bridge and the valley box; it sits under MadeGround, so
        // buildGround has to run first and destroying the map also removes this folder.
        GameObject subFolderInteractions = new GameObject();
        subFolderInteractions.transform.position = Vector3.zero;
        subFolderInteractions.transform.rotation = Quaternion.identity;
        subFolderInteractions.transform.parent = MadeGround.transform;
        subFolderInteractions.name = "Points of Interest";

        GameObject[] pointsOfInterest = GameObject.FindGameObjectsWithTag("pointOfInterest");

        int valleyCount = 0;
        int doorCount = 0;
        int boxCount = 0;
        int randomBuildCount = 0;
        int highItemCount = 0;
        int trapCount = 0;
        int exitCount = 0;

        // The first pass only counts each kind so the arrays below can be sized exactly.
        // specialInfo is lowercased, so matching ignores case, and unknown values are skipped.
        // Spots marked "caller" are gathered as highItems.
        foreach (GameObject pointOfInterest in pointsOfInterest)
        {
            movementCaster temp = pointOfInterest.GetComponent<movementCaster>();

            string info = temp.specialInfo.ToLower();
            switch (info)
            {
                case "valley":
                    valleyCount++;
                    break;

                case "door":
                    doorCount++;
                    break;

                case "box":
                    boxCount++;
                    break;

                case "random":
                    randomBuildCount++;
                    break;

                case "caller":
                    highItemCount++;
                    break;

                case "trap":
                    trapCount++;
                    break;

                case "exit":
                    exitCount++;
                    break;

                default:
                    break;
            }
        }

        GameObject[] valleys = new GameObject[valleyCount];
        GameObject[] doors = new GameObject[doorCount];
        GameObject[] boxes = new GameObject[boxCount];
        GameObject[] randomBuilds = new GameObject[randomBuildCount];
        GameObject[] highItems = new GameObject[highItemCount];
        GameObject[] exits = new GameObject[exitCount];
        GameObject[] traps = new GameObject[trapCount];

        // The counters are reset and reused as write indices for the second pass; afterwards each
        // one equals the length of its array.
        valleyCount = 0;
        doorCount = 0;
        boxCount = 0;
        randomBuildCount = 0;
        highItemCount = 0;
        trapCount = 0;
        exitCount = 0;

        foreach (GameObject pointOfInterest in pointsOfInterest)
        {
            movementCaster temp = pointOfInterest.GetComponent<movementCaster>();

            string info = temp.specialInfo.ToLower();

            switch (info)
            {
                case "valley":
                    valleys[valleyCount] = pointOfInterest;
                    valleyCount++;
                    break;

                case "door":
                    doors[doorCount] = pointOfInterest;
                    doorCount++;
                    break;

                case "box":
                    boxes[boxCount] = pointOfInterest;
                    boxCount++;
                    break;

                case "random":
                    randomBuilds[randomBuildCount] = pointOfInterest;
                    randomBuildCount++;
                    break;

                case "caller":
                    highItems[highItemCount] = pointOfInterest;
                    highItemCount++;
                    break;

                case "exit":
                    exits[exitCount] = pointOfInterest;
                    exitCount++;
                    break;

                case "trap":
                    traps[trapCount] = pointOfInterest;
                    trapCount++;
                    break;

                default:
                    break;
            }
        }

        Debug.Log("Valleys:" + valleyCount + "|Door:" + doorCount + "|Box:" + boxCount + "|Random:" + randomBuilds.Length + "|HighItems:" + highItems.Length + "|Traps:" + traps.Length + "Exits:" + exits.Length);

        foreach (GameObject i in traps)
        {
            // Random.Range with ints excludes the maximum, so this yields 0 to 2 and each trap
            // spot gets a trap with a 1 in 3 chance.
            int rand = Random.Range(0, 3);
            if (rand == 0)
            {
                buildTrap(i);
            }
        }

        // rando chooses the crossing: 1 or below bridges a random valley, and up to 7 puts a
        // valley box on a random box spot. With 4, the box branch runs, crossingPosition is a box
        // index, and every valley gets a plain valleyPoint.
        int rando = 4;
        // -1 matches no index, so no crossing is placed when neither branch sets it.
        int crossingPosition = -1;

        if (rando <= 1)
        {
            crossingPosition = Random.Range(0, valleys.Length);
        }
        else if (rando <= 7)
        {
            crossingPosition = Random.Range(0, boxes.Length);
        }

        for (int i = 0; i < valleys.Length; i++)
        {
            if (i == crossingPosition && rando <= 1)
            {
                GameObject bridge = Instantiate(TM.bridge);
                bridge.transform.position = valleys[i].transform.position;
                bridge.transform.position += new Vector3(0, .25f, 0);
                bridge.transform.rotation = Quaternion.Euler(-90, 0, 0);
                bridge.transform.parent = subFolderInteractions.transform;
            }
            else
            {
                GameObject valleyVariant = Instantiate(TM.valleyPoint);

                valleyVariant.transform.position = valleys[i].transform.position;
                valleyVariant.transform.rotation = Quaternion.identity;
                valleyVariant.transform.parent = subFolderInteractions.transform;
            }
        }

        if (rando <= 7)
        {
            for (int i = 0; i < boxes.Length; i++)
            {
                if (i == crossingPosition)
                {
                    GameObject valleyBox = Instantiate(TM.valleybox);
                    // Raised by 0.25 like the bridge and tipped -90 about x like the other spawned
                    // prefabs.
                    valleyBox.transform.position = boxes[i].transform.position + new Vector3(0, .25f, 0);
                    valleyBox.transform.rotation = Quaternion.Euler(-90, 0, 0);

                    // The chosen box spot is blocked for movement, its specialInfo becomes
                    // valleyBox, and objectTied points at the new prefab.
                    boxes[i].GetComponent<movementCaster>().canMove = false;
                    boxes[i].GetComponent<movementCaster>().specialInfo = "valleyBox";
                    boxes[i].GetComponent<movementCaster>().objectTied = valleyBox;

                    valleyBox.transform.parent = subFolderInteractions.transform;
                }
            }
        }

        foreach (GameObject i in doors)
        {
            // A first draw gives a light door 1 time in 4. Otherwise a second, independent draw
            // gives a heavy door 1 time in 4, so heavy doors come 3 in 16 overall and empty
            // doorways 9 in 16. Door prefabs are parented to the door spot itself, not to the
            // folder.
            int rand = Random.Range(0, 4);
            if (rand == 1)
            {
                GameObject lightDoor = Instantiate(TM.lightDoor);
                lightDoor.transform.position = i.transform.position;
                lightDoor.transform.rotation = i.transform.rotation;
                lightDoor.transform.parent = i.transform;
            }
            else if (Random.Range(0, 4) == 1)
            {
                GameObject heavyDoor = Instantiate(TM.heavyDoor);
                heavyDoor.transform.position = i.transform.position;
                heavyDoor.transform.rotation = i.transform.rotation;
                heavyDoor.transform.parent = i.transform;
            }
        }

        //random;
        int counter = 0;

        bool requiresRadar = false;
        bool rare = false;

        // With fewer than 16 random spots the method returns here, which also skips the caller
        // placement further down.
        if (randomBuilds.Length < 16)
        {
            return;
        }

        // Nine distinct spots are filled. Picks are drawn with replacement; a spot already used
        // has an empty specialInfo, fails the check, and the loop simply draws again. The 16-spot
        // minimum guarantees enough candidates.
        while (counter < 9)
        {
            int pos = Random.Range(0, randomBuilds.Length);

            movementCaster fetch = randomBuilds[pos].GetComponent<movementCaster>();
            // Lowercased as in the counting passes, so every spot counted above can be used.
            if (fetch.specialInfo.ToLower() == "random")
            {
                requiresRadar = false;
                rare = false;
                // Trace over counter: 0 and 1 are rare and need radar, 2 is rare only, 3 is common
                // but needs radar, and 4 to 8 are common without radar.
                if (counter <= 2)
                {
                    rare = true;
                }

                if ((counter < 2) || (counter == 3))
                {
                    requiresRadar = true;
                }

                // Cleared before the resource is made, so this spot can never be picked again in
                // the loop.
                randomBuilds[pos].GetComponent<movementCaster>().specialInfo = string.Empty;
                counter++;
                createResource(randomBuilds[pos], requiresRadar, rare);
            }
        }

        gameManager GM = GameObject.FindGameObjectWithTag("GameController").GetComponent<gameManager>();

        // A caller is placed only on the map whose number matches highCueMap in the game manager's
        // data.
        if (GM.data.highCueMap == GM.data.currentMapNumb)
        {
            // With flip at 0 the caller branch runs: the chosen spot is blocked and TM.caller is
            // spawned. The plant branch would reopen the spot for movement.
            int flip = 0;

            GameObject callerObject = highItems[Random.Range(0, highItems.Length)];
            callerObject.GetComponent<movementCaster>().canMove = false;

            GameObject GO;
            if (flip == 0)
            {
                GO = Instantiate(TM.caller);
            }
            else if (flip < 3)
            {
                GO = Instantiate(TM.plant);
                callerObject.GetComponent<movementCaster>().canMove = true;
            }
            else
            {
                GO = Instantiate(TM.generator);
            }

            Vector3 groundPoint = callerObject.transform.position;
            RaycastHit hit;

            // Casts from 3 units above to 3 below the spot; on a hit the object sits on the ground
            // surface, otherwise at the spot's own position.
            if (Physics.Linecast(callerObject.transform.position + new Vector3(0, 3, 0), callerObject.transform.position + new Vector3(0, -3, 0), out hit, groundOnly))
            {
                groundPoint = hit.point;
            }
            GO.transform.position = groundPoint;
            // Turned by a random quarter step about z: 0, 90, 180 or 270 degrees.
            GO.transform.rotation = Quaternion.Euler(-90, 0, 90 * Random.Range(0, 4));
            GO.transform.parent = MadeGround.transform;
        }
    }

    /// <summary>
    /// Chooses a prefab by rarity, snaps it to the ground under the spot, gives it a random spin,
    /// parents it to MadeGround and passes on the radar flag.
    /// </summary>
    private void createResource(GameObject position, bool requiresRadar, bool rare)
    {
        GameObject resource;

        if (rare)
        {
            // Rare spots get a chest 1 time in 3, which blocks the spot; otherwise one of five
            // rare parts, each 1 in 5, with the default case taking value 4.
            if (Random.Range(0, 3) == 0)//chest
            {
                position.GetComponent<movementCaster>().canMove = false;
                resource = Instantiate(TM.chest);
            }
            else
            {
                int rando = Random.Range(0, 5);
                switch (rando)
                {
                    case 0:
                        resource = Instantiate(TM.conductor);
                        break;

                    case 1:
                        resource = Instantiate(TM.grease);
                        break;

                    case 2:
                        resource = Instantiate(TM.reforcer);
                        break;

                    case 3:
                        resource = Instantiate(TM.battery);
                        break;

                    default:
                        resource = Instantiate(TM.cpu);
                        break;
                }
            }
        }
        else
        {
            // Common spots pick one of five materials with equal odds; the default case covers
            // value 4.
            int rando = Random.Range(0, 5);
            switch (rando)
            {
                case 0:
                    resource = Instantiate(TM.acid);
                    break;

                case 1:
                    resource = Instantiate(TM.bolts);
                    break;

                case 2:
                    resource = Instantiate(TM.metal);
                    break;

                case 3:
                    resource = Instantiate(TM.rubber);
                    break;

                default:
                    resource = Instantiate(TM.circuits);
                    break;
            }
        }

        RaycastHit hit;
        Vector3 groundPoint = position.transform.position;
        if (Physics.Linecast(position.transform.position + new Vector3(0, 3, 0), position.transform.position + new Vector3(0, -3, 0), out hit, groundOnly))
        {
            groundPoint = hit.point;
        }
        resource.transform.position = groundPoint;

        resource.transform.rotation = Quaternion.Euler(-90, 0, Random.Range(0, 360));
        resource.transform.parent = MadeGround.transform;

        // Every resource prefab is expected to carry interactionObject; a chest keeps its own
        // requiresRadar value.
        interactionObject temp = resource.GetComponent<interactionObject>();
        if (temp.info != "chest")
        {
            temp.requiresRadar = requiresRadar;
        }
    }

    private void buildTrap(GameObject position)
    {
        GameObject trap;
        // The values run 0 to 4: 0 gives a power trap, 1 a material trap, and 2 to 4 fall to
        // nails, so nails appear 3 times in 5.
        int rando = Random.Range(0, 5);
        switch (rando)
        {
            case 0://power
                {
                    trap = Instantiate(TM.powerTrap);
                }
                break;

            case 1://material
                {
                    trap = Instantiate(TM.materialTrap);
                }
                break;

            default:
                {
                    trap = Instantiate(TM.nails);
                }
                break;
        }

        RaycastHit hit;
        Vector3 groundPoint = position.transform.position;
        if (Physics.Linecast(position.transform.position + new Vector3(0, 3, 0), position.transform.position + new Vector3(0, -3, 0), out hit, groundOnly))
        {
            groundPoint = hit.point;
        }
        trap.transform.position = groundPoint;

        trap.transform.rotation = Quaternion.Euler(-90, 0, Random.Range(0, 360));
        trap.transform.parent = MadeGround.transform;
    }

    /// <summary>
    /// Builds a fresh map root, then adds the middle collider and one of four random layouts, all
    /// centered at the origin.
    /// </summary>
    public void buildGround()
    {
        //Set up the ground folder and add to Gamemanager
        MadeGround = new GameObject();
        MadeGround.transform.position = Vector3.zero;
        MadeGround.transform.rotation = Quaternion.identity;
        MadeGround.name = "Random Map";

        //build the middle piece
        GameObject middleGround = Instantiate(middlecollider);
        middleGround.transform.position = Vector3.zero;
        middleGround.transform.rotation = Quaternion.identity;
        middleGround.transform.parent = MadeGround.transform;

        // Layouts: 0 is one full piece, 1 a triangle plus a quarter, 2 a half plus either a second
        // half or two quarters, and 3 four quarters.
        int rando = Random.Range(0, 4);

        switch (rando)
        {
            case 0:
                {
                    GameObject temp = Instantiate(largeFull[Random.Range(0, largeFull.Length)]);
                    temp.transform.position = Vector3.zero;
                    // rando is 0 in this case, so the piece is only tipped -90 about x; this case
                    // turns about y where the others turn about z.
                    temp.transform.rotation = Quaternion.Euler(-90, 90 * rando, 0);
                    temp.transform.parent = MadeGround.transform;
                }
                break;

            case 1:
                {
                    // The triangle and its quarter share the same turn, tri times 90 degrees (0,
                    // 90 or 180).
                    int tri = Random.Range(0, 3);
                    GameObject temp = Instantiate(largeTri[Random.Range(0, largeTri.Length)]);
                    temp.transform.position = Vector3.zero;
                    temp.transform.rotation = Quaternion.Euler(-90, 0, 90 * tri);
                    temp.transform.parent = MadeGround.transform;

                    temp = Instantiate(largeQuater[Random.Range(0, largeQuater.Length)]);
                    temp.transform.position = Vector3.zero;
                    temp.transform.rotation = Quaternion.Euler(-90, 0, 90 * tri);
                    temp.transform.parent = MadeGround.transform;
                }
                break;

            case 2:
                {
                    // The first half turns by splitOne quarter steps. splitTwo then adds either
                    // the opposite half at two steps further, or quarters at one and two steps
                    // further. For example, with splitOne 1, the half is at 90 and the rest is at
                    // 270, or at 180 and 270.
                    int splitOne = Random.Range(0, 3);
                    int splitTwo = Random.Range(0, 2);

                    GameObject temp = Instantiate(largeHalf[Random.Range(0, largeHalf.Length)]);
                    temp.transform.position = Vector3.zero;
                    temp.transform.rotation = Quaternion.Euler(-90, 0, 90 * splitOne);
                    temp.transform.parent = MadeGround.transform;

                    if (splitTwo == 0)
                    {
                        temp = Instantiate(largeHalf[Random.Range(0, largeHalf.Length)]);
                        temp.transform.position = Vector3.zero;
                        temp.transform.rotation = Quaternion.Euler(-90, 0, 90 * (splitOne + 2));
                        temp.transform.parent = MadeGround.transform;
                    }
                    else
                    {
                        temp = Instantiate(largeQuater[Random.Range(0, largeQuater.Length)]);
                        temp.transform.position = Vector3.zero;
                        temp.transform.rotation = Quaternion.Euler(-90, 0, 90 * (splitOne + 1));
                        temp.transform.parent = MadeGround.transform;

                        temp = Instantiate(largeQuater[Random.Range(0, largeQuater.Length)]);
                        temp.transform.position = Vector3.zero;
                        temp.transform.rotation = Quaternion.Euler(-90, 0, 90 * (splitOne + 2));
                        temp.transform.parent = MadeGround.transform;
                    }
                }
                break;

            case 3:
                {
                    // rando is 3 here, so the four quarters turn 270, 360, 450 and 540 degrees,
                    // one in each quarter-turn position.
                    GameObject temp = Instantiate(largeQuater[Random.Range(0, largeQuater.Length)]);
                    temp.transform.position = Vector3.zero;
                    temp.transform.rotation = Quaternion.Euler(-90, 0, 90 * rando);
                    temp.transform.parent = MadeGround.transform;

                    temp = Instantiate(largeQuater[Random.Range(0, largeQuater.Length)]);
                    temp.transform.position = Vector3.zero;
                    temp.transform.rotation = Quaternion.Euler(-90, 0, 90 * (rando + 1));
                    temp.transform.parent = MadeGround.transform;

                    temp = Instantiate(largeQuater[Random.Range(0, largeQuater.Length)]);
                    temp.transform.position = Vector3.zero;
                    temp.transform.rotation = Quaternion.Euler(-90, 0, 90 * (rando + 2));
                    temp.transform.parent = MadeGround.transform;

                    temp = Instantiate(largeQuater[Random.Range(0, largeQuater.Length)]);
                    temp.transform.position = Vector3.zero;
                    temp.transform.rotation = Quaternion.Euler(-90, 0, 90 * (rando + 3));
                    temp.transform.parent = MadeGround.transform;
                }
                break;

            default:
                break;
        }

        // The finished root is parented under the GameWorld of the game manager found by the
        // GameController tag.
        MadeGround.transform.parent = GameObject.FindGameObjectWithTag("GameController").GetComponent<gameManager>().GameWorld.transform;
    }
}
