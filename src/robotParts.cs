/*
 * GameObjects for each robot part model, including broken and popped variants, shown or hidden to
 * match fitted parts.
 */
using UnityEngine;

[System.Serializable]
public struct robotParts {
    public GameObject core;
    public GameObject armour;
    public GameObject claw, crafting, fans;
    public GameObject grinder, powerpack,pulse;
    public GameObject radar;
    public GameObject solarPanels;
    public GameObject storage;
    public GameObject tracks;
    public GameObject wheels;
	public GameObject wheelsPopped;
	public GameObject armourBroken;
}
