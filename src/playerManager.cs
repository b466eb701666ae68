/*
 * Drives the player robot on a grid. Mouse clicks become one-unit steps, menu openings or object
 * picks, each step costs power, and crafting, part swapping and power generation run from UI
 * panels. The shared state is the three part-name strings, the material counts in mm and
 * currrentPower; most methods test these strings to decide what the robot can do, and
 * checkEquipment and craftPart keep the robot's part models in step with them. turnOn must run
 * first to spawn the player and load a save, and Update ignores input while isplaying is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerManager : MonoBehaviour
{
    public GameObject player;
    public LayerMask movementChecker;
    /// <summary>
    /// Target square of the current step; movementCommand adds one unit to it and movement slides
    /// the player toward it.
    /// </summary>
    public Vector3 moveToPosition;
    public bool isInteracting;
    public LayerMask buildingChecker;
    /// <summary>
    /// True while clicks are read as movement commands; cleared while a menu or the crafting screen
    /// is open.
    /// </summary>
    public bool isMoving = true;
    public GameObject playerMenu;
    /// <summary>
    /// Part names as they appear in CMS; a spent one-shot part in slot one or two carries a (Used)
    /// suffix, so exact comparisons against the plain name fail until the suffix is stripped.
    /// </summary>
    public string partOne;
    public string partTwo;
    public string partThree;
    /// <summary>
    /// Clamped to maxPower by changePower; reaching zero or below ends the run as a loss.
    /// </summary>
    public int currrentPower;
    public int maxPower;
    public UIHelper UI;
    /// <summary>
    /// False while a step is in progress; Update then calls movement instead of reading clicks.
    /// </summary>
    public bool waitingForCommand = true;
    public bool secondaryPower;
    public LayerMask UIMask;
    public LayerMask interactionChecker;
    public materialManager mm;
    /// <summary>
    /// Craftable parts; indices 0 to 8 serve the first two slots and 9 to 11 serve partThree, as
    /// changesPartsMenu and changeItemCrafting assume.
    /// </summary>
    public craftingMenuStats[] CMS;
    /// <summary>
    /// Holds "partOne", "partTwo" or "partThree" to say which slot craftPart will fill.
    /// </summary>
    public string partChangeType;
    /// <summary>
    /// Index into CMS of the part currently shown in the crafting view, and the one craftPart
    /// builds.
    /// </summary>
    public int partNumChange;
    public bool isplaying;

	/// <summary>
	/// Spawns the player from the prefab if no object is tagged Player, copies the save into the
	/// fields, then refreshes models and UI. changePower(0) runs after partOne and partTwo are set,
	/// so a saved Power Pack raises the cap to 1500 before the saved energy is clamped; a saved
	/// energy of zero or less requests the lose screen at once.
	/// </summary>
	public void turnOn(saveFile data) {
		if (GameObject.FindGameObjectWithTag("Player") == null) {
			player = Instantiate(player);
		}
		goToMovement ();
		//get all the stats
		partOne = data.partOne;
		partTwo = data.partTwo;
		partThree = data.partThree;

		//materials
        mm.acid = data.acid;
        mm.bolts = data.bolts;
        mm.circuits = data.circuits;
        mm.conductor = data.conductor;
        mm.cpu = data.cpu;
        mm.grease = data.grease;
        mm.metal = data.metal;
		mm.plant = data.plant;
        mm.reforcer = data.reforcer;
        mm.rubber = data.rubber;

		currrentPower = data.currentEnergy;
		changePower (0);
		// Only switches models on; names that match no case, such as one with a (Used) suffix,
		// enable nothing.
		checkEquipment (partOne);
		checkEquipment (partTwo);
		checkEquipment (partThree);
		goToMovement ();
		materialGUIUpdate ();
	}
		

    /// <summary>
    /// Places the player on a random Respawn-tagged object; Random.Range with ints excludes the
    /// upper bound, so the index is 0 to Length-1. With no Respawn object the array is empty and
    /// indexing it throws.
    /// </summary>
    public void moveToSpawnPoint()
    {
        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("Respawn");
        int spawnNumb = Random.Range(0, spawnPoints.Length);
        player.transform.position = spawnPoints[spawnNumb].transform.position;
        // Resetting the target keeps movement from sliding the player back toward the square it
        // held before the teleport.
        moveToPosition = player.transform.position;
        //check all the interaction points and delete any close ones
        GameObject[] interactionPoints = GameObject.FindGameObjectsWithTag("interaction");
        foreach (GameObject IObject in interactionPoints)
        {
            // Interaction objects within 1.75 units of the spawn point are destroyed, so nothing
            // sits on the squares right next to it.
            if (Vector3.Distance(spawnPoints[spawnNumb].transform.position, IObject.transform.position) < 1.75f)
            {
                Destroy(IObject.gameObject);
            }
        }
    }


    /// <summary>
    /// Enables the model for one part name; Armour and Wheels also hide their broken or popped
    /// variant. It only adds models and never hides the model of a part that was replaced.
    /// </summary>
    public void checkEquipment(string type)
    {
        //find each modular piece and turn it on, depend on the peice of equipment
        playerHelper helper = player.GetComponent<playerHelper>();
        switch (type)
        {
            //activate corrisponding robot part
            //general
            case "Armour":
                helper.RP.armour.SetActive(true);
				helper.RP.armourBroken.SetActive (false);
                break;
            case "Claw":
                helper.RP.claw.SetActive(true);
                break;
            case "Crafting Core":
                helper.RP.crafting.SetActive(true);
                break;
            case "Grinder":
                helper.RP.grinder.SetActive(true);
                break;
            case "Power Pack":
                helper.RP.powerpack.SetActive(true);
                break;
            case "Electric Zapper":
                helper.RP.pulse.SetActive(true);
                break;
            case "Storage":
                helper.RP.storage.SetActive(true);
                break;
            case "Radar":
                helper.RP.radar.SetActive(true);
                break;
            case "Solar Panels":
                helper.RP.solarPanels.SetActive(true);
                break;
            //movement
            case "Wheels":
                helper.RP.wheels.SetActive(true);
				helper.RP.wheelsPopped.SetActive (false);
                break;
            case "Fans":
                helper.RP.fans.SetActive(true);
                break;
            case "Tracks":
                helper.RP.tracks.SetActive(true);
                break;
        }
    }


    /// <summary>
    /// Each frame while isplaying: if no step is running, a left click either picks an object in
    /// interaction mode or, in movement mode, may open the menu and then issues a move; while a
    /// step runs, the player keeps sliding. A middle click reaches both changeToMenu and
    /// movementCommand, and the latter finds no corner, so no step follows.
    /// </summary>
    void Update()
    {
        if (!isplaying)
        {
            return;
        }
        //if there is no message and the player can input a move command they will be able to change screens
        if (waitingForCommand)
        {
            //if the user is in interaction mode it will click on the object there pointed to
            //also can change screens
            if (Input.GetMouseButtonDown(0))
            {
                if (isInteracting)
                {
                    clickingForAction();
                }
                else if (isMoving)
                {
                    changeToMenu();
                    movementCommand();
                }
            }
        }
        else
        {
            movement();
        }
    }

    /// <summary>
    /// Opens the player menu only for a click in the middle fifth of the screen on both axes,
    /// bounds excluded; e.g. on 1000x500 that means x from 401 to 599 and y from 201 to 299.
    /// Integer division drops remainders, so on sizes not divisible by 5 the box shifts slightly.
    /// </summary>
    void changeToMenu()
    {
        int mousePositionX = (int)Input.mousePosition.x;
        int mousePositionY = (int)Input.mousePosition.y;
        int fifthOfScreenVertical = Screen.height / 5;
        int fifthOfScreenHorizontal = Screen.width / 5;
        if (mousePositionX < fifthOfScreenHorizontal * 3 && mousePositionY < fifthOfScreenVertical * 3 && mousePositionX > fifthOfScreenHorizontal * 2 && mousePositionY > fifthOfScreenVertical * 2)
        {
            isMoving = false;
            openPlayerMenu();
			UI.interactionButton.SetActive (false);
        }
    }
    /// <summary>
    /// Shows each one-shot action as available or spent from the first two slots. Radar and Solar
    /// Panels count only while unsuffixed, so after actionUsed tags them with (Used) they show as
    /// used. Crafting always shows as available; a Crafting Core changes only the energy image.
    /// </summary>
    void openPlayerMenu()
    {
        playerMenu.SetActive(true);
        if (partOne == "Radar" || partTwo == "Radar")
        {
            UI.radarActive.SetActive(true);
            UI.radarUsed.SetActive(false);
        }
        else
        {
            UI.radarUsed.SetActive(true);
            UI.radarActive.SetActive(false);
        }
        UI.craftingActive.SetActive(true);
        UI.craftingUsed.SetActive(false);
        if (partOne == "Crafting Core" || partTwo == "Crafting Core")
        {
            UI.craftingEnergyImage.sprite = UI.highCrafting;
        }
        else
        {
            UI.craftingEnergyImage.sprite = UI.noCrafting;
        }
        if (partOne == "Solar Panels" || partTwo == "Solar Panels")
        {
            UI.rechargerActive.SetActive(true);
            UI.rechargerUsed.SetActive(false);
        }
        else
        {
            UI.rechargerUsed.SetActive(true);
            UI.rechargerActive.SetActive(false);
        }
        UI.movement.SetActive(true);
    }



    /// <summary>
    /// Turns the model two levels below the player, at child index 0 of child 0, to face the step
    /// target; that hierarchy must exist.
    /// </summary>
    public void rotation()
    {
        player.transform.GetChild(0).GetChild(0).gameObject.transform.rotation = Quaternion.LookRotation(moveToPosition - player.gameObject.transform.position);
    }
    /// <summary>
    /// Moves the player 3 units per second toward the target and gives control back to Update once
    /// within 0.05 units. The player may stop slightly short, but the next step is added to
    /// moveToPosition, not to the player's position, so the offset does not build up.
    /// </summary>
    public void movement()
    {
        rotation();
        if (Vector3.Distance(moveToPosition, player.transform.position) >= 0.05f)
        {
            player.transform.position = Vector3.MoveTowards(player.transform.position, moveToPosition, 3f * Time.deltaTime);
        }
        else
        {
            waitingForCommand = true;
        }
    }

    //movement commands
    void movementCommand()
    {
        // Set before any check, so a refused or non-corner click still passes through one movement
        // frame, which finds the player already at the target and sets the flag back to true.
        waitingForCommand = false;
        int mousePositionX = (int)Input.mousePosition.x;
        int mousePositionY = (int)Input.mousePosition.y;
        int thirdOfScreenVertical = Screen.height / 3;
        int thirdOfScreenHorizontal = Screen.width / 3;
        RaycastHit hit;
        Vector3 direction = Vector3.zero;
        // Only the four corner cells of a 3x3 split count, with screen y measured from the bottom:
        // bottom-left is -X, top-left +Z, bottom-right -Z, top-right +X. The edge cells and the
        // centre leave direction at zero.
        if (mousePositionX < thirdOfScreenHorizontal)
        {
            if (mousePositionY < thirdOfScreenVertical)
            {
                direction = new Vector3(-1, 0, 0);
            }
            else if (mousePositionY > thirdOfScreenVertical * 2)
            {
                direction = new Vector3(0, 0, 1);
            }
        }
        else if (mousePositionX > thirdOfScreenHorizontal * 2)
        {
            if (mousePositionY < thirdOfScreenVertical)
            {
                direction = new Vector3(0, 0, -1);
            }
            else if (mousePositionY > thirdOfScreenVertical * 2)
            {
                direction = new Vector3(1, 0, 0);
            }
        }
        if (direction != Vector3.zero)
        {
            // A tile must be hit within 1.1 units on movementChecker and must carry
            // movementCaster; with no tile hit there is no step. A tile with canMove false blocks
            // the step unless its specialInfo is valleyMovement and Fans are in partThree.
            if (Physics.Raycast(player.transform.position, direction, out hit, 1.1f, movementChecker))
            {
                if (!hit.collider.gameObject.GetComponent<movementCaster>().canMove)
                {
                    if(!(hit.collider.gameObject.GetComponent<movementCaster>().specialInfo == "valleyMovement" && partThree == "Fans"))
                    {
                        return;
                    }
                }
                moveToPosition = moveToPosition + direction;
                // Power is spent when the step is accepted, before the player moves; a step that
                // drops power to zero triggers the lose screen.
                movementPowerCheck();
                // The same ray is cast against interactionChecker; the hit collider's parent must
                // carry interactionObject, whose runAction fires as the step starts.
                if (Physics.Raycast(player.transform.position, direction, out hit, 1.1f, interactionChecker))
                {
                    interactionObject IO = hit.collider.gameObject.transform.parent.GetComponent<interactionObject>();
                    IO.runAction();
                }
            }
        }
        else
        {
            waitingForCommand = false;
        }
    }
    /// <summary>
    /// Step cost by movement part: Wheels 1, Tracks 2, Fans 4, and 5 for anything else, including
    /// an empty slot or Wheels(Popped).
    /// </summary>
    void movementPowerCheck()
    {
        switch (partThree)
        {
            case "Wheels":
                changePower(-1);
                break;
            case "Tracks":
                changePower(-2);
                break;
            case "Fans":
                changePower(-4);
                break;
            default:
                changePower(-5);
                break;
        }
    }
    //power
    public void changePower(int change)
    {
        // The cap is recomputed on every call from the first two slots, 1500 with a Power Pack in
        // either and otherwise 500, so a part swap only moves the cap on the next call.
        if (partOne == "Power Pack" || partTwo == "Power Pack")
        {
            maxPower = 1500;
        }
        else
        {
            maxPower = 500;
        }
        // The generator reads this to fill up to the Power Pack's cap.
        secondaryPower = maxPower == 1500;
        currrentPower = currrentPower + change;
        // The cap is applied after the change: 480/500 plus 100 gives 500, and 1200 left over
        // after swapping out a Power Pack drops to 500 even with a change of 0.
        if (currrentPower > maxPower)
        {
            currrentPower = maxPower;
        }
        // Power has no lower clamp: at zero or below, the lose screen is requested from the
        // gameManager on the GameController-tagged object, and the display still shows the value.
        if (currrentPower <= 0)
        {
            GameObject.FindGameObjectWithTag("GameController").GetComponent<gameManager>().loadWinLoseScreen(false);
        }
        UI.powerLevel.text = currrentPower.ToString() + "/" + maxPower.ToString();
    }
    //menu back to movement
    public void goToMovement()
    {
        // Closes the player menu and the power panel and returns clicks to movement; isInteracting
        // is left as it is.
        playerMenu.SetActive(false);
        UI.powerMain.SetActive(false);
        isMoving = true;
		UI.interactionButton.SetActive (true);
    }
    /// <summary>
    /// Runs a player-menu action by part name. Crafting Core only opens crafting, so it can be
    /// reused. Radar and Solar Panels apply their effect, then tag whichever first-two slot holds
    /// them with (Used), which makes openPlayerMenu show them as spent. Any other name falls
    /// through with no effect.
    /// </summary>
    public void actionUsed(string actionType)
    {
        switch (actionType)
        {
            //open crafiting screen
            case "Crafting Core":
                loadCraftingMenu();
                break;
            //use the radar
            case "Radar":
                // Reveals every interaction-tagged object by clearing its radar requirement and
                // showing its mesh; each object must carry interactionObject and a MeshRenderer.
                GameObject[] radarPoints = GameObject.FindGameObjectsWithTag("interaction");
                foreach (GameObject radarPoint in radarPoints)
                {
                    interactionObject IO = radarPoint.GetComponent<interactionObject>();
                    IO.requiresRadar = false;
                    IO.GetComponent<MeshRenderer>().enabled = true;
                }
                if (partOne == actionType)
                {
                    partOne = partOne + "(Used)";
                }
                if (partTwo == actionType)
                {
                    partTwo = partTwo + "(Used)";
                }
                goToMovement();
                break;
            case "Solar Panels":
                // Clamps against the cap from the last changePower call; changePower then
                // recomputes the cap and clamps again after adding 100, so 450/500 ends at 500.
                if (currrentPower > maxPower)
                {
                    currrentPower = maxPower;
                }
                changePower(100);
                if (partOne == actionType)
                {
                    partOne = partOne + "(Used)";
                }
                if (partTwo == actionType)
                {
                    partTwo = partTwo + "(Used)";
                }
                goToMovement();
                break;
        }
    }
    /// <summary>
    /// Toggles between interaction and movement modes and keeps isMoving the opposite of
    /// isInteracting; from moving, it gives isInteracting true and isMoving false.
    /// </summary>
    public void setInteracting()
    {
        isInteracting = !isInteracting;
        isMoving = !isInteracting;
    }
    /*
    * CLICKING OBJECT CODE
    */
    public void clickingForAction()
    {

        RaycastHit hit;

        // Casts from the camera through the cursor for up to 30 units against UIMask and calls
        // doAction on the interactionObject of the hit collider's parent; a click that hits
        // nothing does nothing.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit,30f, UIMask))
        {
            hit.collider.gameObject.transform.parent.gameObject.GetComponent<interactionObject>().doAction();
        }
    }


    /// <summary>
    /// Redraws the nine material counts from mm, so it must follow every change to mm for the texts
    /// to stay current.
    /// </summary>
    public void materialGUIUpdate()
    {
        UI.metalHelper.text = mm.metal.ToString();
        UI.rubberHelper.text = mm.rubber.ToString();
        UI.acidHelper.text = mm.acid.ToString();
        UI.circuitsHelper.text = mm.circuits.ToString();
        UI.boltsHelper.text = mm.bolts.ToString();
        UI.cpuHelper.text = mm.cpu.ToString();
        UI.greaseHelper.text = mm.grease.ToString();
        UI.reforcerHelper.text = mm.reforcer.ToString();
        UI.conductorHelper.text = mm.conductor.ToString();
		// Plant has no number: its icon is hidden at exactly 0 and shown for any other value.
		if(mm.plant == 0)
		{
			UI.plantHelper.SetActive(false);
		}
		else
		{
			UI.plantHelper.SetActive(true);
		}
    }
    /// <summary>
    /// With both isInteracting and isMoving cleared, Update ignores clicks until exitCrafting
    /// restores movement mode.
    /// </summary>
    public void loadCraftingMenu()
    {
        //pause 
        isInteracting = false;
        isMoving = false;
        playerMenu.SetActive(false);
        UI.craftingHead.SetActive(true);
        UI.craftingMain.SetActive(true);
        UI.interactionButton.SetActive(false);

    }
    /// <summary>
    /// Closes every crafting panel and returns to movement mode; craftPart calls it after a
    /// successful craft.
    /// </summary>
    public void exitCrafting()
    {
        isMoving = true;
        isInteracting = false;
        UI.interactionButton.SetActive(true);
        UI.craftingMain.SetActive(false);
        UI.craftingHead.SetActive(false);
        UI.powerMain.SetActive(false);
        UI.changeSelector.SetActive(false);
        UI.partSelector.SetActive(false);
    }
    /// <summary>
    /// Returns to the crafting top level from any sub-panel while movement stays paused.
    /// </summary>
    public void backToCraftingMain()
    {
        UI.craftingHead.SetActive(true);
        UI.craftingMain.SetActive(true);
        UI.powerMain.SetActive(false);
        UI.changeSelector.SetActive(false);
        UI.partSelector.SetActive(false);
    }
    /// <summary>
    /// Starts browsing for one slot: partThree starts at CMS index 9 and the other slots at 0.
    /// partPosition is compared as an exact string, and any value other than the three slot names
    /// browses the first-slot range but is stored into partThree by craftPart.
    /// </summary>
    public void changesPartsMenu(string partPosition)
    {
        UI.partSelector.SetActive(false);
        UI.changeSelector.SetActive(true);
        partChangeType = partPosition;
        if (partPosition == "partThree")
        {
            updateCraftingInfo(9);
        }
        else
        {
            updateCraftingInfo(0);
        }
    }
    /// <summary>
    /// Shows each slot's fitted part by matching its name against CMS item names. A name with
    /// (Used), or one not in CMS, matches nothing, and that slot's image keeps its previous sprite.
    /// </summary>
    public void changePartSelector()
    {
        foreach (craftingMenuStats stats in CMS)
        {
            if (stats.itemName == partOne)
            {
                UI.partOne.sprite = stats.image;
            }
            if (stats.itemName == partTwo)
            {
                UI.partTwo.sprite = stats.image;
            }
            if (stats.itemName == partThree)
            {
                UI.partThree.sprite = stats.image;
            }
        }
        UI.craftingMain.SetActive(false);
        UI.partSelector.SetActive(true);
    }
    public void powerGenrateMenu()
    {
        UI.craftingMain.SetActive(false);
        UI.powerMain.SetActive(true);
    }
    /// <summary>
    /// Fills the crafting view from CMS[numb] and records numb as the selection for craftPart; numb
    /// must be a valid CMS index. Only the five common costs are shown as numbers, and the rare
    /// cost appears as one icon next to a fixed 1.
    /// </summary>
    public void updateCraftingInfo(int numb)
    {
        partNumChange = numb;
        //mats
        UI.acidCrafting.text = CMS[numb].acid.ToString();
        UI.boltsCrafting.text = CMS[numb].bolts.ToString();
        UI.rubberCrafting.text = CMS[numb].rubber.ToString();
        UI.circuitsCrafting.text = CMS[numb].circuits.ToString();
        UI.metalCrafting.text = CMS[numb].metal.ToString();
        UI.rareCraftingText.text = "1";
        //description
        UI.itemTitle.text = CMS[numb].itemName;
        UI.itemDescription.text = CMS[numb].discription;
        //image
        UI.craftImage.sprite = CMS[numb].image;
        //rare
        if (CMS[numb].grease > 0)
        {
            UI.rareCrafting.sprite = UI.imgGrease;
        }
        if (CMS[numb].conductor > 0)
        {
            UI.rareCrafting.sprite = UI.imgConductor;
        }
        if (CMS[numb].cpu > 0)
        {
            UI.rareCrafting.sprite = UI.imgCpu;
        }
        if (CMS[numb].reforcer > 0)
        {
            UI.rareCrafting.sprite = UI.imgReforcer;
        }
    }
    /// <summary>
    /// Moves the selection one step and wraps within the slot's range, 9 to 11 for partThree and 0
    /// to 8 otherwise: forward from 11 gives 12, then 9, and back from 0 gives -1, then 8. The wrap
    /// tests equality, so partNumChange must already be in range, which changesPartsMenu ensures.
    /// </summary>
    public void changeItemCrafting(bool forward)
    {
        if (forward)
        {
            partNumChange++;
            if (partChangeType == "partThree")
            {
                if (partNumChange == 12)
                {
                    partNumChange = 9;
                }
            }
            else
            {
                if (partNumChange == 9)
                {
                    partNumChange = 0;
                }
            }
            updateCraftingInfo(partNumChange);
        }
        else
        {
            partNumChange--;
            if (partChangeType == "partThree")
            {
                if (partNumChange == 8)
                {
                    partNumChange = 11;
                }
            }
            else
            {
                if (partNumChange == -1)
                {
                    partNumChange = 8;
                }
            }
            updateCraftingInfo(partNumChange);
        }
    }
    /// <summary>
    /// Builds CMS[partNumChange] into the slot named by partChangeType. It refuses duplicates,
    /// checks every cost against mm, pays, hides the old part's model, shows the new one, stores
    /// the name and leaves crafting. If a check fails, nothing changes. maxPower is not recomputed
    /// here, so removing a Power Pack only lowers the cap on the next changePower call.
    /// </summary>
    public void craftPart()
    {
        // Crafting a part already fitted, used or not, is refused; in the first two slots either
        // slot counts as a duplicate.
        if (partChangeType == "partTwo" || partChangeType == "partOne")
        {
            if (partTwo.Replace("(Used)", string.Empty) == CMS[partNumChange].itemName || partOne.Replace("(Used)", string.Empty) == CMS[partNumChange].itemName)
            {
                return;
            }
        }
        if (partChangeType == "partThree")
        {
            // partThree is compared without stripping, so Wheels(Popped) does not block crafting
            // new Wheels.
            if (partThree == CMS[partNumChange].itemName)
            {
                return;
            }
        }
        // All nine costs must be covered before anything is subtracted, so no count goes negative
        // here.
        if (mm.acid >= CMS[partNumChange].acid
           && mm.bolts >= CMS[partNumChange].bolts
           && mm.circuits >= CMS[partNumChange].circuits
           && mm.conductor >= CMS[partNumChange].conductor
           && mm.grease >= CMS[partNumChange].grease
           && mm.metal >= CMS[partNumChange].metal
           && mm.reforcer >= CMS[partNumChange].reforcer
           && mm.rubber >= CMS[partNumChange].rubber
           && mm.cpu >= CMS[partNumChange].cpu)
        {
            //take mats
            mm.acid = mm.acid - CMS[partNumChange].acid;
            mm.bolts = mm.bolts - CMS[partNumChange].bolts;
            mm.circuits = mm.circuits - CMS[partNumChange].circuits;
            mm.conductor = mm.conductor - CMS[partNumChange].conductor;
            mm.grease = mm.grease - CMS[partNumChange].grease;
            mm.metal = mm.metal - CMS[partNumChange].metal;
            mm.reforcer = mm.reforcer - CMS[partNumChange].reforcer;
            mm.rubber = mm.rubber - CMS[partNumChange].rubber;
            mm.cpu = mm.cpu - CMS[partNumChange].cpu;
            string oldPart = string.Empty;
            if (partChangeType == "partOne")
            {
                oldPart = partOne;
            }
            if (partChangeType == "partTwo")
            {
                oldPart = partTwo;
            }
            if (partChangeType == "partThree")
            {
                oldPart = partThree;
            }
            // With the tag stripped, a used part still matches its case below and its model is
            // hidden; Wheels(Popped) carries no tag and has its own case.
            oldPart = oldPart.Replace("(Used)", string.Empty);
            //old part get rid
            playerHelper helper = player.GetComponent<playerHelper>();
			switch (oldPart)
			{
			case "Armour":
				helper.RP.armour.SetActive (false);
				break;
			case "Claw":
				helper.RP.claw.SetActive (false);
				//get rid of food
				if (mm.plant == 1) {
					if (CMS [partNumChange].itemName != "Storage") {
						if (!(partChangeType == "partOne" && partTwo == "Storage") && !(partChangeType == "partTwo" && partOne == "Storage")) {
							mm.plant = 0;
							materialGUIUpdate ();
						}
					}
				}
				break;
			case "Crafting Core":
				helper.RP.crafting.SetActive (false);
				break;
			case "Grinder":
				helper.RP.grinder.SetActive (false);
				break;
			case "Power Pack":
				helper.RP.powerpack.SetActive (false);
				break;
			case "Electric Zapper":
				helper.RP.pulse.SetActive (false);
				break;
			case "Storage":
				helper.RP.storage.SetActive (false);
				//trim mats
				if (mm.acid > 5) {
					mm.acid = 5;
				}
				if (mm.bolts > 5) {
					mm.bolts = 5;
				}
				if (mm.circuits > 5) {
					mm.circuits = 5;
				}
				if (mm.conductor > 1) {
					mm.conductor = 1;
				}
				if (mm.cpu > 1) {
					mm.cpu = 1;
				}
				if (mm.grease > 1) {
					mm.grease = 1;
				}
				if (mm.metal > 5) {
					mm.metal = 5;
				}

				if (mm.reforcer > 1) {
					mm.reforcer = 1;
				}
				if (mm.rubber > 5) {
					mm.rubber = 5;
				}
				//get of food
				if (mm.plant == 1) {
					if (CMS [partNumChange].itemName != "Claw") {
						if (!(partChangeType == "partOne" && partTwo == "Claw") && !(partChangeType == "partTwo" && partOne == "Claw")) {
							mm.plant = 0;
							materialGUIUpdate ();
						}
					}
				}
				break;
				case "Radar":
					helper.RP.radar.SetActive (false);
					break;
			case "Solar Panels":
				helper.RP.solarPanels.SetActive (false);
				break;
			case "Wheels":
				helper.RP.wheels.SetActive (false);
				break;
			case "Fans":
				helper.RP.fans.SetActive (false);
				break;
			case "Tracks":
				helper.RP.tracks.SetActive (false);
				break;
			case "Wheels(Popped)":
				// Only the popped model is hidden here; the normal wheels model is left untouched.
				helper.RP.wheelsPopped.SetActive(false);
				break;
			}

            // An item name outside these cases gets no model but is still stored in the slot
            // below.
            switch (CMS[partNumChange].itemName)
            {
                case "Armour":
					helper.RP.armour.SetActive (true);
                    break;
                case "Claw":
					helper.RP.claw.SetActive (true);
                    break;
                case "Crafting Core":
					helper.RP.crafting.SetActive (true);
                    break;
                case "Grinder":
					helper.RP.grinder.SetActive (true);
                    break;
                case "Power Pack":
					helper.RP.powerpack.SetActive (true);
                    break;
                case "Electric Zapper":
					helper.RP.pulse.SetActive (true);
                    break;
				case "Storage":
					helper.RP.storage.SetActive (true);
                    break;
                case "Radar":
					helper.RP.radar.SetActive (true);
                    break;
                case "Solar Panels":
					helper.RP.solarPanels.SetActive (true);
                    break;
                case "Wheels":
					helper.RP.wheels.SetActive (true);
                    break;
                case "Fans":
					helper.RP.fans.SetActive (true);
                    break;
                case "Tracks":
					helper.RP.tracks.SetActive (true);
                    break;
            }
            //assign new part
            if (partChangeType == "partOne")
            {
                partOne = CMS[partNumChange].itemName;
            }
            else if (partChangeType == "partTwo")
            {
                partTwo = CMS[partNumChange].itemName;
            }
            else
            {
                partThree = CMS[partNumChange].itemName;
            }
            // Redraws the counts after paying costs and any Storage or plant trimming above.
            materialGUIUpdate();
            exitCrafting();
        }
    }
    /// <summary>
    /// Hides every part model, including the broken and popped variants but not core, and leaves
    /// the part-name strings untouched, so checkEquipment can enable models from them again.
    /// </summary>
    public void deactivateRobot()
    {
        playerHelper helper = player.GetComponent<playerHelper>();
        helper.RP.armour.SetActive(false);
		helper.RP.armourBroken.SetActive (false);
        helper.RP.claw.SetActive(false);
        helper.RP.grinder.SetActive(false);
        helper.RP.fans.SetActive(false);
        helper.RP.crafting.SetActive(false);
        helper.RP.powerpack.SetActive(false);
        helper.RP.pulse.SetActive(false);
        helper.RP.radar.SetActive(false);
        helper.RP.solarPanels.SetActive(false);
        helper.RP.storage.SetActive(false);
        helper.RP.tracks.SetActive(false);
        helper.RP.wheels.SetActive(false);
		helper.RP.wheelsPopped.SetActive (false);
    }
    /// <summary>
    /// Turns materials into power. Three common units and one rare unit are consumed, each drawn at
    /// random from the types still in stock, for 150 power. With a Crafting Core in either
    /// first-two slot, the rare unit is waived and the gain is 200. Nothing happens unless at least
    /// 3 common units are held and, when not waived, at least 1 rare unit.
    /// </summary>
    public void craftPower()
    {
        int unRareMat = 0;
        int rareMat = 0;
        unRareMat = mm.acid + mm.bolts + mm.circuits + mm.rubber + mm.metal;
        rareMat = mm.grease + mm.cpu + mm.conductor + mm.reforcer;

        if(partOne == "Crafting Core" || partTwo == "Crafting Core")
        {
            // Forcing 1 lets the check below pass with no rare stock; the value is reset to 0
            // before the rare loop so no rare unit is spent.
            rareMat = 1;
        }
        if (unRareMat >= 3 && rareMat >= 1)
        {
            // From here on, both variables count units still to take, no longer stock totals.
            unRareMat = 3;
            rareMat = 1;
            // Rolls a type on each pass and retries on empty types until three units are taken;
            // the loop ends because at least 3 units were confirmed, so 2 acid and 1 metal are
            // always fully taken in the end.
            while (unRareMat != 0)
            {
                switch (Random.Range(0, 5))
                {
                    case 0:
                        if (mm.acid > 0)
                        {
                            unRareMat--;
                            mm.acid--;
                        }
                        break;
                    case 1:
                        if (mm.bolts > 0)
                        {
                            unRareMat--;
                            mm.bolts--;
                        }
                        break;
                    case 2:
                        if (mm.circuits > 0)
                        {
                            unRareMat--;
                            mm.circuits--;
                        }
                        break;
                    case 3:
                        if (mm.rubber > 0)
                        {
                            unRareMat--;
                            mm.rubber--;
                        }
                        break;
                    case 4:
                        if (mm.metal > 0)
                        {
                            unRareMat--;
                            mm.metal--;
                        }
                        break;
                }
            }
            if (partOne == "Crafting Core" || partTwo == "Crafting Core")
            {
                rareMat = 0;
            }
            // The loop needs at least one rare unit in stock, which the check above ensures
            // whenever no Crafting Core is fitted.
            while (rareMat != 0)
            {
                switch (Random.Range(0, 4))
                {
                    case 0:
                        if (mm.cpu > 0)
                        {
                            rareMat--;
                            mm.cpu--;
                        }
                        break;
                    case 1:
                        if (mm.conductor > 0)
                        {
                            rareMat--;
                            mm.conductor--;
                        }
                        break;
                    case 2:
                        if (mm.grease > 0)
                        {
                            rareMat--;
                            mm.grease--;
                        }
                        break;
                    case 3:
                        if (mm.reforcer > 0)
                        {
                            rareMat--;
                            mm.reforcer--;
                        }
                        break;
                }
            }
            // The gain goes through changePower, so it is clamped to the cap and the display
            // updates.
            if (partOne == "Crafting Core" || partTwo == "Crafting Core")
            {
                changePower(200);
            }
            else
            {
                changePower(150);
            }
            materialGUIUpdate();
            goToMovement();
        }
    }
}
