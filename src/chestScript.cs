/*
 * Adds random crafting materials to the assigned materialManager once, when the object starts:
 * five rolls for common materials, then one roll for a single rarer item. Every result lands
 * directly on mm, which must be assigned before Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class chestScript : MonoBehaviour {

    public materialManager mm;

    // Use this for initialization
    void Start () {

        for (int i = 0; i < 5; i++)
        {

            // Integer Random.Range excludes its upper bound, so v is 0 to 4 and every roll hits
            // exactly one case.
            int v = Random.Range(0, 5);
            switch (v)
            {
                case 0:
                    mm.metal++;
                    break;
                case 1:
                    mm.circuits++;
                    break;
                case 2:
                    mm.rubber++;
                    break;
                case 3:
                    mm.acid++;
                    break;
                case 4:
                    mm.bolts++;
                    break;
            }
        }

        // One extra roll of 0 to 3 adds exactly one of the four rarer items.
        int n = Random.Range(0, 4);

            switch (n)
            {
                case 0:
                    mm.cpu++;
                    break;
                case 1:
                    mm.reforcer++;
                    break;
                case 2:
                    mm.grease++;
                    break;
                case 3:
                    mm.conductor++;
                    break;
            }
        }
	
}
