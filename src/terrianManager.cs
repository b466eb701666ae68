/*
 * Groups inspector references to level objects: valley pieces, a bridge, doors, a chest, a
 * generator, an exit point, one pickup per material type, rubbish, traps and nails.
 */
using UnityEngine;

[System.Serializable]
public struct terrianManager {
    public GameObject valleyPoint,bridge, valleybox;
    public GameObject lightDoor, heavyDoor, chest;
    public GameObject plant, caller, battery;
    public GameObject exitPoint;
    public GameObject generator;
    public GameObject acid;
    public GameObject metal;
    public GameObject circuits;
    public GameObject bolts;
    public GameObject rubber;
    public GameObject cpu;
    public GameObject conductor;
    public GameObject reforcer;
    public GameObject grease;
    public GameObject rubbish;
    public GameObject materialTrap, powerTrap;
    public GameObject nails;
}
