/*
 * Describes one craftable part: its picture, name and text, and how many units of each material
 * crafting it costs.
 */
using UnityEngine;

[System.Serializable]
public struct craftingMenuStats {
    public Sprite image;
    public string itemName;
    public string discription;
    public int metal;
    public int acid;
    public int bolts;
    public int rubber;
    public int circuits;
    public int reforcer;
    public int conductor;
    public int cpu;
    public int grease;
}
