using UnityEngine;
using UnityEngine.UI;
using System;

//Purpose:
//The interactionObject script that controls what each interaction in the game does.
//
//The script determines what to do based on the string called info.
public class interactionObject : MonoBehaviour {

	//Variables
	//public variables
	public string info;						//string telling the interaction object what effect it has on the game
	public GameObject meshNotice;			//the meshNotice (colour change) when the player gets close
	public bool requiresRadar;				//if the interaction requires a radar
	public GameObject createObject;			//object created after interaction is executed
	public string helperString;				//information sent to the helper text during "info == helper"

	//start the inteaction object, deactivate notice if there is one, and hide the interaction if its a radar interaction
	public void Start(){
		if(meshNotice != null){ meshNotice.SetActive(false); }

		if(requiresRadar){ GetComponent<MeshRenderer>().enabled = false; }
	}

	//Use this to execute the interaction's effects
	public void doAction(){

		//Get the Player's tools
		playerManager PM = GameObject.FindGameObjectWithTag("GameController").GetComponent<playerManager>();

		//Turn of the notice on every interactionObject. This means that even if the player awakens a radar interaction, no extra notice will remain.
		GameObject[] interactionObjects = GameObject.FindGameObjectsWithTag("interaction");
		// Every object tagged "interaction" must carry an interactionObject; one without a meshNotice,
		// which Start allows, is skipped.
		foreach(GameObject interaction in interactionObjects){ GameObject notice = interaction.GetComponent<interactionObject>().meshNotice; if(notice != null){ notice.SetActive(false); } }


		//"box" does the push box function. (see below), the destroys itself.
		if(info == "box")
		{
			Debug.Log("pushes Box");
			pushBoxFunction();

			// The push costs 50 power, charged after pushBoxFunction has already destroyed this
			// object for the end of the frame.
			PM.changePower(-50);

		}

		//"exit" creates a new world.
		if(info == "exit")
		{
			Debug.Log("Creating new world");
			// Set before the world is rebuilt, so the "Played" flag is stored even if the rebuild
			// fails partway.
			PlayerPrefs.SetInt("Played", 1);
			createNewWorld();
		}

		//"caller" loads the win screen
		if(info == "caller")
		{
			GameObject.FindGameObjectWithTag("GameController").GetComponent<gameManager>().loadWinLoseScreen(true);
		}

		//"crafting" simply enables the crafting menu
		if(info == "crafting")
		{
			setUpCrafting();
		}

		//"battery" gives the battery power back to the player, then destroys itself.
		if(info == "battery")
		{
			batteryFillUp();
		}
		
		//"lightDoor" clears lightBarrier using light_Crystal and destroys itself.
		if(info == "lightDoor")
		{
			disableBarrier();
			// Every barrier case charges power after disableBarrier; Destroy is deferred to the
			// end of the frame, so the charge still runs.
			PM.changePower(-25);
		}

		//"materialTrap" clears materialBarrier using light_Crystal and destroys itself.
		if(info == "materialTrap")
		{
			disableBarrier();
			PM.changePower(-50);
		}

		//"powerTrap" clears powerTrap using light_Crystal and destroys itself.
		if(info == "powerTrap")
		{
			disableBarrier();
			PM.changePower(-50);
		}
		
		//"plant" uploads a material to the materials menu, and deletes itself.
		if(info == "plant")
		{
			collectedPlant();
		}

		//"chest" puts the chest into the players inventory, the deletes itself.
		if(info == "chest")
		{
			chestCollected();
			// Opening a chest costs 25 power, while its contents are added through collectedObject
			// with chest set to true, so they cost nothing.
			PM.changePower(-25);
		}

		//"heavyDoor" clears lightBarrier using light_Crystal and destroys itself.
		if(info == "heavyDoor")
		{
			disableBarrier();
			PM.changePower(-50);
		}
		
		//"generator" replenishes the players power - to 500, or to 1500 if the power rod is equipped.
		if(info == "generator")
		{
			Debug.Log("powerFillup");
			generatorFillUp();
		}

		//Metal circuits and other materials do the same functionally, but produce different informations afterwards.
		if(info == "metal")
		{
			collectedObject("metal", false);
			Debug.Log("Found Metal");
		}
		if(info == "acid")
		{
			collectedObject("acid", false);
			Debug.Log("Found Acid");
		}
		if(info == "bolts")
		{
			collectedObject("bolts", false);
			Debug.Log("Found Bolts");
			
		}
		if(info == "rubber")
		{
			collectedObject("rubber", false);
			Debug.Log("Found Rubber");
		}
		if(info == "circuits")
		{
			collectedObject("circuits", false);
			Debug.Log("Found Curcuits");				
		}
		if(info == "cpu")
		{
			collectedObject("cpu", false);
			Debug.Log("Found CPU");	
		}
		if(info == "conductor")
		{
			collectedObject("conductor", false);
			Debug.Log("Found Conductor");	
		}
		if(info == "grease")
		{
			collectedObject("grease", false);
			Debug.Log("Found grease");	
		}
		if(info == "reforcer")
		{
			collectedObject("reforcer", false);
			Debug.Log("Found reforcer");	
		}

		//Set the interacing for a singular interaction frame at the end, this prevents repeat interactions.
		GameObject.FindGameObjectWithTag("GameController").GetComponent<playerManager>().setInteracting();






	}

	//This functiony turns off a barrier and creates a barrier clearing object in its place.
	public void disableBarrier(){
		// createObject must be assigned for barriers; the replacement takes this object's spot and
		// parent, so it is removed with the level.
		GameObject crystal = Instantiate(createObject, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
		crystal.transform.parent = gameObject.transform.parent;
		Destroy(gameObject);
	}

	//This funcion carfiies out the fillups
	public void generatorFillUp(){
		playerManager PM = GameObject.FindGameObjectWithTag("GameController").GetComponent<playerManager>();

		//Fill up more if wearing the crafted secondary powerRod
		if(PM.secondaryPower){
			// The refill sets power to a fixed value rather than adding to it, so a generator can
			// lower power that is already above 500 or 1500.
			PM.currrentPower = 1500;
		}else{
			PM.currrentPower = 500;
		}

		//deactivate the notice and remove the og info
		info = "generated(used)";
		meshNotice.SetActive(false);

		//refresh the power
		PM.changePower(0);


	}

	//This function recived the battery from the player, and fills the power, then destroys it
	public void batteryFillUp(){
		playerManager PM = GameObject.FindGameObjectWithTag("GameController").GetComponent<playerManager>();
		PM.changePower(125);
		Destroy(gameObject);
	}

	//This object steps out a new chest in the place of the og one
	//It adds the chest's contents to the player's materials
	public void chestCollected(){
		chestScript CS = GetComponent<chestScript>();
		// createObject is overwritten with the spawned copy, so the prefab reference is lost on
		// this component.
		createObject = Instantiate(createObject);
		createObject.transform.position = gameObject.transform.position;
		createObject.transform.rotation = gameObject.transform.rotation;
		createObject.transform.parent = gameObject.transform.parent;

		// Each unit is added one at a time so the per-material caps in collectedObject apply; with
		// a cap of 5 and 8 metal in the chest, the player gains up to 5 and the chest count still
		// drains to 0.
		while(CS.mm.metal > 0){
			collectedObject("metal", true);
			// Every collectedObject call also destroys this chest object at the end of the frame,
			// which is harmless because the loops finish first.
			CS.mm.metal--;			
		}
		while(CS.mm.acid > 0){
			collectedObject("acid", true);
			CS.mm.acid--;	
		}
		while(CS.mm.bolts > 0){
			collectedObject("bolts", true);
			CS.mm.bolts--;	
		}
		while(CS.mm.circuits > 0){
			collectedObject("circuits", true);
			CS.mm.circuits--;	
		}
		while(CS.mm.rubber > 0){
			collectedObject("rubber", true);
			CS.mm.rubber--;	
		}
		while(CS.mm.conductor > 0){
			collectedObject("conductor", true);
			CS.mm.conductor--;	
		}
		while(CS.mm.grease > 0){
			collectedObject("grease", true);
			CS.mm.grease--;	
		}
		while(CS.mm.cpu > 0){
			collectedObject("cpu", true);
			CS.mm.cpu--;	
		}
		while(CS.mm.reforcer > 0){
			collectedObject("reforcer", true);
			CS.mm.reforcer--;	
		}
		// An empty chest never reaches collectedObject, so it is removed here as well.
		Destroy(gameObject);


	}

	//add to the player's materials
	public void collectedObject(string materialCollected, bool chest){
		playerManager PM = GameObject.FindGameObjectWithTag("GameController").GetComponent<playerManager>();

		//holds the metl an dmoter max allowedd
		int materialMax = 5;
		// The cap is 5 for common materials and 1 for rare ones (cpu, conductor, grease,
		// reforcer); a Storage part in either slot raises these to 10 and 3.
		int materialMaxHeld = 1;

		//extra allowances for storage builds
		if(PM.partOne == "Storage" || PM.partTwo == "Storage"){ materialMax = 10; materialMaxHeld = 3;}

		//collecting outside of a chest costs power, less with the claw
		if(!chest){
			if(PM.partOne == "Claw" || PM.partTwo == "Claw"){
				PM.changePower(-5);
			}else{
				PM.changePower(-10);
			}
		}

		// An unknown name changes no count but still costs power and destroys the object.
		switch(materialCollected){
		case "metal":
			if(PM.mm.metal < materialMax){ PM.mm.metal++; }
			Debug.Log("Found Metal");
			break;
		case "acid":
			if(PM.mm.acid < materialMax){ PM.mm.acid++; }
			Debug.Log("Found Acid");
			break;
		case "bolts":
			if(PM.mm.bolts < materialMax){ PM.mm.bolts++; }
			Debug.Log("Found Bolts");
			break;
		case "rubber":
			if(PM.mm.rubber < materialMax){ PM.mm.rubber++; }
			Debug.Log("Found Rubber");
			break;
		case "circuits":
			if(PM.mm.circuits < materialMax){ PM.mm.circuits++; }
			Debug.Log("Found Curcuits");
			break;
		case "cpu":
			if(PM.mm.cpu < materialMaxHeld){ PM.mm.cpu++; }
			Debug.Log("Found CPU");
			break;
		case "conductor":
			if(PM.mm.conductor < materialMaxHeld){ PM.mm.conductor++; }
			Debug.Log("Found Conductor");
			break;
		case "grease":
			if(PM.mm.grease < materialMaxHeld){ PM.mm.grease++; }
			Debug.Log("Found Grease");
			break;
		case "reforcer":
			if(PM.mm.reforcer < materialMaxHeld){ PM.mm.reforcer++; }
			Debug.Log("Found Reforcer");
			break;
		}

		//save menu and destroy it's existence
		PM.materialGUIUpdate();
		// This destroys whichever object called it, including a chest that is being emptied.
		Destroy(gameObject);

	}

	//This function handles every trap
	public void runAction(){
		playerManager PM = GameObject.FindGameObjectWithTag("GameController").GetComponent<playerManager>();
		playerHelper helper = GameObject.FindGameObjectWithTag("Player").GetComponent<playerHelper>();

		//handle power traps
		if(info == "powerTrap")
		{
			if(PM.partOne == "Armour"){
				PM.partOne = "Armour(Used)";
				helper.RP.armour.SetActive(false);
				helper.RP.armourBroken.SetActive(true);
			}else if(PM.partTwo == "Armour"){
				PM.partTwo = "Armour(Used)";
				helper.RP.armour.SetActive(false);
				helper.RP.armourBroken.SetActive(true);
			}else{
				// Integer halving with no armour: 125 becomes 62 and 1 becomes 0. Armour absorbs
				// one trap and is then marked "(Used)".
				PM.currrentPower = PM.currrentPower / 2;	
			}
			
			info = "powerTrap(Used)";
			PM.changePower(0);
			GameObject remains = Instantiate(createObject);

			remains.transform.position = gameObject.transform.position;
			remains.transform.rotation = gameObject.transform.rotation;
			remains.transform.parent = gameObject.transform.parent;

			Destroy(gameObject);			
		}

		//handle helper strings
		if(info == "helper")
		{
			PM.UI.helperText.text = helperString;
		}

		//handle Materials traps
		if(info == "materialTrap")
		{
			if(PM.partOne == "Armour"){
				PM.partOne = "Armour(Used)";
				helper.RP.armour.SetActive(false);
				helper.RP.armourBroken.SetActive(true);
			}else if(PM.partTwo == "Armour"){
				PM.partTwo = "Armour(Used)";
				helper.RP.armour.SetActive(false);
				helper.RP.armourBroken.SetActive(true);
			}else{
				// Without armour, common materials drop by 2 and rare ones by 1, and each is then
				// clamped at 0.
				PM.mm.acid -= 2;
				PM.mm.bolts -= 2;
				PM.mm.circuits -= 2;
				PM.mm.metal -= 2;
				PM.mm.rubber -= 2;
				PM.mm.conductor--;
				PM.mm.grease--;
				PM.mm.reforcer--;
				PM.mm.cpu--;
				if(PM.mm.acid < 0){ PM.mm.acid = 0;}
				if(PM.mm.bolts < 0){ PM.mm.bolts = 0;}
				if(PM.mm.circuits < 0){ PM.mm.circuits = 0;}
				if(PM.mm.conductor < 0){ PM.mm.conductor = 0;}
				if(PM.mm.cpu < 0){ PM.mm.cpu = 0;}
				if(PM.mm.grease < 0){ PM.mm.grease = 0;}
				if(PM.mm.metal < 0){ PM.mm.metal = 0;}
				if(PM.mm.reforcer < 0){ PM.mm.reforcer = 0;}
				if(PM.mm.rubber < 0){ PM.mm.rubber = 0;}

			}
			
			// Renaming info before Destroy keeps the trap from firing again within this frame.
			info = "materialTrap(Used)";
			PM.materialGUIUpdate();
			GameObject remains = Instantiate(createObject);

			remains.transform.position = gameObject.transform.position;
			remains.transform.rotation = gameObject.transform.rotation;
			remains.transform.parent = gameObject.transform.parent;

			Destroy(gameObject);			
		}


		//If player equiped fans then they automatically destroy themselves when triggered
		if(PM.partThree != "Fans"){

			//ready the wheels of needed
			if(PM.partThree == "Wheels" && info == "movementTrap"){
				PM.partThree = "Wheels(Popped)";
				helper.RP.wheels.SetActive(false);
				helper.RP.wheelsPopped.SetActive(true);
			}

			//didduring this function trigger any leftover triggered
			if(!info.Contains("Trap") && createObject != null){
				
				//destroyying the trigger
				GameObject remains = Instantiate(createObject);

				remains.transform.position = gameObject.transform.position;
				remains.transform.rotation = gameObject.transform.rotation;
				remains.transform.parent = gameObject.transform.parent;
				
				Destroy(gameObject);
			}
		}
		

	}
	//same as the other material fucntion
	public void collectedPlant(){
		playerManager PM = GameObject.FindGameObjectWithTag("GameController").GetComponent<playerManager>();
		PM.mm.plant = 1;
		PM.materialGUIUpdate();
		Destroy(gameObject);

	}

	//stops interaction and opens the crafting menu
	public void setUpCrafting(){
		playerManager PM = GameObject.FindGameObjectWithTag("GameController").GetComponent<playerManager>();
		// Interaction is cleared first, so the crafting menu opens without being blocked by the
		// interacting state.
		PM.isInteracting = false;
		PM.loadCraftingMenu();
		
	}

	//This function saves your data,, reloads the world but with new parameters, 
	private void createNewWorld(){
		gameManager GM = GameObject.FindGameObjectWithTag("GameController").GetComponent<gameManager>();

		//Get playerData and resave it, carriyng over the modules
		GM.data.getData();
		// Data is saved before any "(Used)" tags are removed from the parts.
		GM.data.saveData();

		//Get played, reset modules, set to normal and destroy ground
		playerManager PM = GM.GetComponent<playerManager>();

		// Removing "(Used)" restores used armour for the new world; "Wheels(Popped)" in partThree
		// is left as it is.
		PM.partOne = PM.partOne.Replace("(Used)", string.Empty);
		PM.partTwo = PM.partTwo.Replace("(Used)", string.Empty);

		PM.checkEquipment(PM.partOne);
		PM.checkEquipment(PM.partTwo);
		PM.UI.helper.SetActive(false);

		groundManager GrM = GM.GetComponent<groundManager>();
		GrM.destroyGround();
		GameObject[] interactables = GameObject.FindGameObjectsWithTag("interaction");

		foreach(GameObject interaction in interactables){
			// DestroyImmediate is used so the old interactables are gone before buildGround runs
			// in this same frame; Destroy would leave them alive until the frame ends.
			DestroyImmediate(interaction.gameObject);
		}

		//and reset the ground
		GrM.buildGround();

		GrM.updateGround();

		//move player to new spawnpoint
		PM.moveToSpawnPoint();

	}

	//This simple function moves a box in the direction it is away from the player, moves tile away, moves crate, 
	//destroys self.
	public void pushBoxFunction(){
		Vector3 playerCrateDir = Vector3.zero;
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		playerManager PM = GameObject.FindGameObjectWithTag("GameController").GetComponent<playerManager>();



		// Later checks override earlier ones, so a diagonal offset resolves to the z axis. If the
		// player is within 0.5 on both axes, the direction stays zero.
		if(player.transform.position.x - gameObject.transform.position.x > 0.5f ){
			playerCrateDir = new Vector3(-1, 0,0);}
		if(player.transform.position.x - gameObject.transform.position.x < -0.5f ){
			playerCrateDir = new Vector3(1, 0,0);}
		if(player.transform.position.z - gameObject.transform.position.z > 0.5f ){
			playerCrateDir = new Vector3(0, 0,-1);}
		if(player.transform.position.z - gameObject.transform.position.z < -0.5f ){
			playerCrateDir = new Vector3(0, 0,1);}

		RaycastHit raycastinfo;

		//remove flooring at this spot
		if (Physics.Raycast (transform.position, playerCrateDir, out raycastinfo, 1.1f, PM.movementChecker)){
			// The tile hit is assumed to sit under a parent, and the whole parent is removed,
			// leaving the crate's destination tile without a floor piece.
			Destroy(raycastinfo.collider.gameObject.transform.parent.gameObject);

		}

		//get movement condition ready to move onto where the player was prefiously
		if (Physics.Raycast (player.transform.position, playerCrateDir, out raycastinfo, 1.1f, PM.movementChecker)){
			// The hit must carry a movementCaster, otherwise this line throws.
			raycastinfo.collider.gameObject.GetComponent<movementCaster>().canMove = true;

		}

		//allow movement
		PM.moveToPosition +=  playerCrateDir;


		//crate sliding to correct position
		playerCrateDir +=  new Vector3(0,-.4f,0);
		GameObject crate = Instantiate(createObject);
		crate.transform.position = gameObject.transform.position + playerCrateDir;
		crate.transform.rotation = Quaternion.identity;
		crate.transform.parent = gameObject.transform.parent;

		//move crate
		crate.GetComponent<crateMovement>().moveToStart(gameObject.transform.position, gameObject.transform.rotation);
		
		//allow the player to move again
		PM.waitingForCommand = false;
		Destroy(gameObject);
	}
}
