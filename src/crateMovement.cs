/*
 * Slides Crate in two legs, first toward moveHereFirst and then toward moveHereFinal, at one unit
 * per second. When it reaches the final point, it snaps there and removes this component. passGo
 * records which leg is active.
 */
using UnityEngine;

public class crateMovement : MonoBehaviour {

    public GameObject moveHereFirst;
    public GameObject moveHereFinal;

    private bool passGo;

    public GameObject Crate;

    /// <summary>
    /// Places and turns the crate before its run; passGo is left as it is.
    /// </summary>
    public void moveToStart(Vector3 StartPosition, Quaternion startRotation)
    {
        Crate.transform.position = StartPosition;
        Crate.transform.rotation = startRotation;
    }

    // Update is called once per frame
    void Update () {
	    if (!passGo)
        {
            Crate.gameObject.transform.position = Vector3.MoveTowards(Crate.gameObject.transform.position, moveHereFirst.transform.position, Time.deltaTime);
            if (Vector3.Distance(Crate.gameObject.transform.position, moveHereFirst.transform.position) < .2f)
            {
                // Both blocks run in the same Update, so the second leg starts on the frame the
                // first one ends.
                passGo = true;
            }
        }

        if (passGo)
        {
            Crate.gameObject.transform.position = Vector3.MoveTowards(Crate.gameObject.transform.position, moveHereFinal.transform.position, Time.deltaTime);
            if (Vector3.Distance(Crate.gameObject.transform.position, moveHereFinal.transform.position) < .2f)
            {
                Crate.gameObject.transform.position = moveHereFinal.transform.position;
                // Destroys only this component, so the crate stays at its final spot and stops
                // being moved.
                Destroy(this);
            }
        }

    }
}
