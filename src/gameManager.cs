/*
 * Runs the flow from the main menu into play and back out to the win or lose screen. playGame
 * fills the saveFile data with a loadout: fixed on the first run, loaded on continue, random
 * otherwise. The loadMap coroutine then builds the ground or the tutorial island, hands data to
 * the playerManager, waits for the Player-tagged object and its first child, and attaches the
 * camera to that child. During play, setInteractionWindow casts short rays from that child, and
 * checkIfInteractible decides from each object's info string and the fitted parts whether to show
 * its notice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class gameManager : MonoBehaviour {

    /// <summary>
    /// When true and player is set, OnGUI draws the debug overlay.
    /// </summary>
    public bool debugging;
    //gameworld manager

    public playerManager player;
    /// <summary>
    /// Layer mask for the four short rays in setInteractionWindow; the hit collider must sit under
    /// a parent that holds an interactionObject.
    /// </summary>
    public LayerMask interactionChecker;

    public GameObject[] interactionSquares;

    /// <summary>
    /// Layer mask for the ramp check behind boxes in checkIfInteractible; colliders it hits need a
    /// movementCaster.
    /// </summary>
    public LayerMask movementChecker;
    //gamemenus

    public GameObject continueBox;
    public GameObject playBox;

    public bool playedBefore;

    public GameObject GameWorld;

    public GameObject mainMenu;
    public GameObject winLoseMenu;

    public GameObject win;
    public GameObject lose;

    public saveFile data;

    public GameObject loadingPage;

    public GameObject mainMenuDecor;

    /// <summary>
    /// Raised by loadMap and cleared by loadplayer; loadMap's last wait loop keeps the loading page
    /// up while it is true.
    /// </summary>
    public bool loading;

    public GameObject gameMenu;

    void OnGUI()
    {
        if (player != null && debugging)
        {
            GUILayout.Box("Part One:" + player.partOne);
            GUILayout.Box("Part Two:" + player.partTwo);
            GUILayout.Box("Movement:" + player.partThree);
            GUILayout.Box("POWERLEVEL");
            GUILayout.Box(player.currrentPower.ToString() + "/" + player.maxPower.ToString());

            if (GUI.Button(new Rect(Screen.width - 200, 0, 200, 30), "Save"))
            {
                data.saveData();
            }
            if (GUI.Button(new Rect(Screen.width - 200, 40, 200, 30), "Load"))
            {
                // loadData returns a saveFile, which replaces data instead of filling the current
                // one.
                data = data.loadData();
            }

            if (GUILayout.Button("groundUpdate"))
            {
                GetComponent<groundManager>().updateGround();
            }

            if (GUILayout.Button("giveResources"))
            {
                // Sets every material count to 9 for testing. The plant count is set to 1 only
                // when a Claw or Storage is fitted, the same parts plant interactions need, and a
                // plant count of 1 is what unlocks caller interactions.
                player.mm.acid = 9;
                player.mm.bolts = 9;
                player.mm.circuits = 9;
                player.mm.conductor = 9;
                player.mm.cpu = 9;
                player.mm.grease = 9;
                player.mm.metal = 9;
                player.mm.reforcer = 9;
                player.mm.rubber = 9;
                if (player.partOne == "Claw" || player.partOne == "Storage" || player.partTwo == "Claw" || player.partTwo == "Storage")
                    player.mm.plant = 1;

                player.materialGUIUpdate();
            }
        }

    }

    void Start()
    {
        // Any nonzero Played value counts as a returning player.
        if (PlayerPrefs.GetInt("Played", 0) == 0)
            playedBefore = false;
        else
            playedBefore = true;
        mainMenuStart();
    }

    void startGameWorld()
    {
        StartCoroutine(resetArea());
        player = GetComponent<playerManager>();
    }


    private void setCameraPlayer()
    {
        // The camera follows the player's first child. Its offset of -5.1 on x and z and 4.17 up
        // gives a horizontal distance of about 7.2 and a drop angle of about 30 degrees, matching
        // the 30 degree pitch. The 45 degree yaw faces back along the diagonal toward the pivot.
        Camera.main.transform.parent = GameObject.FindGameObjectWithTag("Player").transform.GetChild(0);
        Camera.main.transform.localPosition = new Vector3(-5.1f, 4.17f, -5.1f);
        Camera.main.transform.localRotation = Quaternion.Euler(30, 45, 0);
    }

    private IEnumerator resetArea()
    {
        // Each wait defers the next step by at least a frame, so the move to the spawn point
        // happens before the camera is attached.
        yield return new WaitForSeconds(.01f);
        GetComponent<playerManager>().moveToSpawnPoint();
        yield return new WaitForSeconds(.01f);
        setCameraPlayer();
    }


    public void setInteractionWindow()
    {
        //pair array and disable all mesh notices before re-enabling based off location
        GameObject[] interactions = GameObject.FindGameObjectsWithTag("interaction");
        GameObject pivot = GameObject.FindGameObjectWithTag("Player").transform.GetChild(0).gameObject;
        foreach(GameObject interaction in interactions)
        {
            // A missing notice is allowed here, but objects accepted by checkIfInteractible, or
            // marked requiresRadar, must have one.
            GameObject notice = interaction.GetComponent<interactionObject>().meshNotice;
            if (notice != null)
                notice.SetActive(false);
        }
        //if interacting with something exiting switches
        if (player.isInteracting)
        {
            // While already interacting, a call only toggles interaction off, after all notices
            // are hidden, and casts no rays.
            player.setInteracting();
            return;
        }

        RaycastHit hit;
        // Counts the directions that hold a usable object; one or more turns interaction on.
        int pass = 0;

        // Each ray runs along a world axis from the pivot and reaches 1.2 units, so only objects
        // close by on x or z are found.
        if (Physics.Raycast(pivot.transform.position, new Vector3(1, 0, 0), out hit, 1.2f, interactionChecker))
        {
            interactionObject detail = hit.collider.gameObject.transform.parent.GetComponent<interactionObject>();
            pass += checkIfInteractible(detail);
        }
        if (Physics.Raycast(pivot.transform.position, new Vector3(-1, 0, 0), out hit, 1.2f, interactionChecker))
        {
            interactionObject detail = hit.collider.gameObject.transform.parent.GetComponent<interactionObject>();
            pass +=  checkIfInteractible(detail);
        }
        if (Physics.Raycast(pivot.transform.position, new Vector3(0, 0, 1), out hit, 1.2f, interactionChecker))
        {
            interactionObject detail = hit.collider.gameObject.transform.parent.GetComponent<interactionObject>();
            pass += checkIfInteractible(detail);
        }
        if (Physics.Raycast(pivot.transform.position, new Vector3(0, 0, -1), out hit, 1.2f, interactionChecker))
        {
            interactionObject detail = hit.collider.gameObject.transform.parent.GetComponent<interactionObject>();
            pass += checkIfInteractible(detail);
        }

        if (pass >= 1)
            player.setInteracting();
    }


    private int checkIfInteractible(interactionObject IO)
    {
        // pass only becomes true through setCanInteract, so a later rule cannot undo an earlier
        // match; only requiresRadar at the end forces it back to false.
        bool pass = false;
        GameObject pivot = GameObject.FindGameObjectWithTag("Player").transform.GetChild(0).gameObject;

        if (IO == null)
        {
            return 0;
        }

        // Exits and batteries need no part; callers need the plant count on this object's
        // playerManager to be exactly 1.
        if (IO.info == "exit")
            pass = setCanInteract(IO);

        if (IO.info == "caller" && GetComponent<playerManager>().mm.plant == 1)
            pass = setCanInteract(IO);

        if (IO.info == "battery")
            pass = setCanInteract(IO);
        
        // Traps and heavy doors need an Electric Zapper in either part slot, light doors and
        // chests a Grinder, and plants a Storage or Claw.
        if (IO.info == "powerTrap")
        {
            if (player.partOne == "Electric Zapper" || player.partTwo == "Electric Zapper")
                pass = setCanInteract(IO);
        }
        if (IO.info == "materialTrap")
        {
            if (player.partOne == "Electric Zapper" || player.partTwo == "Electric Zapper")
                pass = setCanInteract(IO);
        }
        if (IO.info == "heavyDoor")
        {
            if (player.partOne == "Electric Zapper" || player.partTwo == "Electric Zapper")
                pass = setCanInteract(IO);
        }
        if (IO.info == "lightDoor")
        {
            if (player.partOne == "Grinder" || player.partTwo == "Grinder")
                pass = setCanInteract(IO);
        }
        if (IO.info == "plant")
        {
            if (player.partOne == "Storage" || player.partTwo == "Storage" || player.partOne == "Claw" || player.partTwo == "Claw")
                pass = setCanInteract(IO);
        }
        if (IO.info == "chest")
        {
            if (player.partOne == "Grinder" || player.partTwo == "Grinder")
                pass = setCanInteract(IO);
        }
        if (IO.info == "heavyDoor")
        {
            if (player.partOne == "Electric Shocker" || player.partTwo == "Electric Shocker")
                pass = setCanInteract(IO);
        }

        // Generators and material pickups are usable with any loadout.
        if (IO.info == "generator" || IO.info == "metal" || IO.info == "rubber" || IO.info == "bolts" || IO.info == "acid" || IO.info == "circuits" || IO.info == "cpu" || IO.info == "conductor"|| IO.info == "grease" || IO.info == "reforcer")
        {
            pass = setCanInteract(IO);
        }


        // A box is usable only with Tracks, and only when a movementCaster marked valleyMovement
        // lies within one unit beyond the box, on the side away from the player.
        if (IO.info == "box")
        {
            if (player.partThree == "Tracks")
            {
                //ray back to front one back behind
                RaycastHit ramp;
                // For example, a pivot at x 3 and a box at x 2 differ by 1, which is more than
                // 0.5. The pivot is greater, so the ray goes from the box toward -x, away from the
                // player. Both axes are tested, so a diagonal offset checks two sides.
                if (Mathf.Abs(pivot.transform.position.x - IO.transform.position.x) > .5f)
                {
                    if (pivot.transform.position.x > IO.transform.position.x)
                    {
                        if (Physics.Raycast(IO.transform.position, new Vector3(-1, 0, 0), out ramp, 1, movementChecker))
                        {
                            if (ramp.collider.GetComponent<movementCaster>().specialInfo == "valleyMovement")
                                pass = setCanInteract(IO);
                        }
                    }
                    else
                    {
                        if (Physics.Raycast(IO.transform.position, new Vector3(1, 0, 0), out ramp, 1, movementChecker))
                        {
                            if (ramp.collider.GetComponent<movementCaster>().specialInfo == "valleyMovement")
                                pass = setCanInteract(IO);
                        }
                    }
                }
                if (Mathf.Abs(pivot.transform.position.z - IO.transform.position.z) > .5f)
                {
                    if (pivot.transform.position.z > IO.transform.position.z)
                    {
                        if (Physics.Raycast(IO.transform.position, new Vector3(0, 0, -1), out ramp, 1, movementChecker))
                        {
                            if (ramp.collider.GetComponent<movementCaster>().specialInfo == "valleyMovement")
                                pass = setCanInteract(IO);
                        }
                    }
                    else
                    {
                        if (Physics.Raycast(IO.transform.position, new Vector3(0, 0, 1), out ramp, 1, movementChecker))
                        {
                            if (ramp.collider.GetComponent<movementCaster>().specialInfo == "valleyMovement")
                                pass = setCanInteract(IO);
                        }
                    }
                }
            }
        }

        // Radar-only objects are refused and their notice hidden, even if a rule above had shown
        // it.
        if (IO.requiresRadar)
        {
            pass = false;
            IO.meshNotice.SetActive(false);
        }

        // Returns 1 or 0 so setInteractionWindow can add up the results.
        if (pass == true)
            return 1;
        else
            return 0;
    }

    private bool setCanInteract(interactionObject IO)
    {
        // Shows the notice at a fixed world rotation, whatever the object's own orientation;
        // always returns true so callers can assign the result to pass.
        IO.meshNotice.SetActive(true);
        IO.meshNotice.transform.rotation = Quaternion.Euler(0, -45, 45);
        return true;
    }


    //menu side
    public void mainMenuStart() {
        // Returning players keep both buttons; first-time players see play moved into continue's
        // place and continue hidden.
        if (playedBefore)
            return;

        playBox.transform.position = continueBox.transform.position;
        continueBox.SetActive(false);
    }

    public void playGame(bool continueGame)
    {
        // Cases in priority order: with no Played value the tutorial kit is used even if
        // continueGame is true; continue loads the save; otherwise a random run is rolled and
        // saved.
        bool tutorial = false;
        //play
        if (PlayerPrefs.GetInt("Played", 0) == 0) {
            data.currentEnergy = 500;
            // Indices 1, 2 and 9 give Claw, Crafting Core and Wheels; highCueMap is 3 or 4, since
            // integer Random.Range excludes its maximum.
            data.partOne = startEquipment(1);
            data.partTwo = startEquipment(2);
            data.partThree = startEquipment(9);
            data.highCueMap = Random.Range(3, 5);
            data.metal = 4;
            data.rubber = 1;
            data.bolts = 1;
            data.reforcer = 1;
            data.saveData();
            tutorial = true;
        }
        else if (continueGame) {
            data = data.loadData();
        }
        else {
            // Base energy is 350 to 399.
            data.currentEnergy = Random.Range(350, 400);

            // Transport is 9 to 11 (Wheels, Fans or Tracks), and each part is 0 to 8, Armour
            // through Solar Panels. The loop rerolls until the two part slots differ.
            int Transport = Random.Range(9, 12);
            int firstPart = Random.Range(0, 9);
            int secondPart = Random.Range(0, 9);

            while(firstPart == secondPart)
            {
                secondPart = Random.Range(0, 9);
            }

            data.partOne = startEquipment(firstPart);
            data.partTwo = startEquipment(secondPart);
            data.partThree = startEquipment(Transport);
            // Bonuses stack: for example, a base of 380 with Fans and a Power Pack gives 380 + 100
            // + 750 = 1230.
            if (data.partThree == "Fans")
                data.currentEnergy += 100;

            if (data.partOne == "Power Pack" || data.partTwo == "Power Pack")
                data.currentEnergy += 750;

            // Random runs get 7 to 9, against the tutorial's 3 or 4.
            data.highCueMap = Random.Range(7, 10);
            data.saveData();
        }

        StartCoroutine(loadMap(tutorial));
    }

    private IEnumerator loadMap(bool tutorial)
    {
        mainMenu.SetActive(false);
        loading = true;
        loadingPage.SetActive(true);
        yield return new WaitForSeconds(.5f);
        if (!tutorial)
        {
            loadGroundWorld();
        }
        else
        {
            // The tutorial spawns the island prefab at the origin, turned -90 on x, and stores it
            // as MadeGround; buildGround and updateGround are not called.
            GameWorld.SetActive(true);
            groundManager gm = GetComponent<groundManager>();
            gm.MadeGround = GameObject.Instantiate<GameObject>(gm.tutorialIsland);
            gm.MadeGround.transform.position = Vector3.zero;
            gm.MadeGround.transform.rotation = Quaternion.Euler(-90, 0, 0);
        }

        yield return new WaitForSeconds(.25f);

        // GameWorld must already be active, since loadplayer parents the robot under it.
        loadplayer();

        // Polls every quarter second until a Player-tagged object exists with at least one child,
        // because finalLoads and setCameraPlayer use that child.
        while (GameObject.FindGameObjectWithTag("Player") == null)
        {
            yield return new WaitForSeconds(.25f);
        }
        while(GameObject.FindGameObjectWithTag("Player").transform.childCount == 0)
        {
            yield return new WaitForSeconds(.25f);
        }
        //turn on helper
        playerManager player = GetComponent<playerManager>();
        // A local lookup shadows the player field here; the helper is shown only in the tutorial.
        if (!tutorial)
        {
            player.UI.helper.SetActive(false);
        }
        else
        {
            player.UI.helper.SetActive(true);
        }

        finalLoads();

        // loadplayer has already cleared loading, so this loop waits only if loading is true again
        // at this point.
        while (loading) {
            yield return new WaitForSeconds(.25f);
        }

        gameMenu.SetActive(true);
        loadingPage.SetActive(false);
        mainMenuDecor.SetActive(false);
    }

    private void loadplayer()
    {
        // The robot goes under GameWorld, so hiding GameWorld hides it too.
        player.enabled = true;
        player.turnOn(data);
        player.player.transform.parent = GameWorld.transform;
        player.isplaying = true;
        loading = false;
    }

    private void loadGroundWorld()
    {
        GameWorld.SetActive(true);
        groundManager gm = GetComponent<groundManager>();
        gm.buildGround();
        gm.updateGround();
    }

    private void finalLoads()
    {
        // Spawn placement comes before the camera is attached, as in resetArea.
        player.moveToSpawnPoint();
        setCameraPlayer();
    }

    private string startEquipment(int type)
    {
        switch (type)
        {
            case 0:
                return "Armour";
            case 1:
                return "Claw";
            case 2:
                return "Crafting Core";
            case 3:
                return "Grinder";
            case 4:
                return "Power Pack";
            case 5:
                return "Electric Zapper";
            case 6:
                return "Storage";
            case 7:
                return "Radar";
            case 8:
                return "Solar Panels";
            case 9:
                return "Wheels";
            case 10:
                return "Fans";
            case 11:
                return "Tracks";
        }
        // Indices outside 0 to 11 give an empty string, which matches no part name checked
        // elsewhere.
        return string.Empty;
    }

    public void loadWinLoseScreen(bool won)
    {
        // The camera sits under the player's child, which loadplayer put under GameWorld, so it is
        // detached first or deactivating GameWorld would disable it too.
        Camera.main.transform.parent = null;
        Camera.main.transform.position = new Vector3(0, 2, 0);
        GameWorld.SetActive(false);
        //give player a space to stand in
        playerManager pm = GetComponent<playerManager>();
        pm.deactivateRobot();
        pm.isplaying = false;
        groundManager gm = GetComponent<groundManager>();
        gm.destroyGround();
        gameMenu.SetActive(false);
        mainMenuDecor.SetActive(true);
        winLoseMenu.SetActive(true);
        // Exactly one of the win and lose panels is shown.
        if (won)
        {
            win.SetActive(true);
            lose.SetActive(false);
        }
        else
        {
            lose.SetActive(true);
            win.SetActive(false);
        }

        mainMenu.SetActive(false);
    }

    public void loadMainMenu()
    {
        // Clears both result panels so the next loadWinLoseScreen starts from a known state.
        mainMenu.SetActive(true);
        lose.SetActive(false);
        win.SetActive(false);
        winLoseMenu.SetActive(false);
    }

}
