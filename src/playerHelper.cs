using UnityEngine;

//This is a simple helping script that helps manage the various visisble parts of the player, such as the head/ faceplate,
//complimentary armour, lights, battery power colour, moving fans, and wheels
public class playerHelper : MonoBehaviour {

	//Variables
	//All things that need visiblity checking - faceplates, helmets, lighting, battery light, complimentary armours
	public GameObject[] visiblityCheck;
	/// <summary>
	/// RP holds the part objects that traps switch between intact and damaged.
	/// </summary>
	public robotParts RP;
}
