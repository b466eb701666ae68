using UnityEngine;
using UnityEngine.UI;

//Purpose
//This script aligns the player to whichever tile he is standing on, in case any elevation trickery is in play.
public class playerHeight : MonoBehaviour {

	//Variables
	public LayerMask groundOnly;	//mask for ground so it cannot detect the player or other objects
	/// <summary>
	/// A field is used so the hit is not reallocated each frame.
	/// </summary>
	private RaycastHit info;		//simply holds raycast information

	//Do checking every frame
	void Update () {

		//draw a debug line alongside the model
		Debug.DrawLine(gameObject.transform.position+ new Vector3(0,1.5f,0), gameObject.transform.position + new Vector3(0,-1.5f,0));

		//Check a line from 1.5 units above to 11.5 units below the player, checking 
		//if it comes intoo contact with a piece of flooring
		if(Physics.Linecast(gameObject.transform.position +  new Vector3(0,1.5f,0), gameObject.transform.position + new Vector3(0,-11.5f,0), out info, groundOnly)){

			//Move the player's height to that point on the ground
			gameObject.transform.position = info.point;
		}

	}
}
