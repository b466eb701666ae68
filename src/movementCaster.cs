using UnityEngine;
using UnityEngine.UI;

//Purpose:
//This script checks if the player can move to a specific tile, and defines what objects are on that tile
//
public class movementCaster : MonoBehaviour {

	/// <summary>
	/// The text here is read elsewhere when the player moves through this tile.
	/// </summary>
	public string specialInfo;		//A string that tell the player what to do when going through that tile
	public GameObject objectTied;	//Some object to be activated when the player reaches this spot
	//either animating something or disabling something.
	public bool canMove = true;		//Whether or not the player can move onto this tile
	
}
