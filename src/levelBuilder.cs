/*
 * Bundles eight Material references, one per named colour, set in the inspector.
 */
using UnityEngine;

[System.Serializable]
public struct levelBuilder
{
    public Material green, red, yellow, purple, orange, white, blue, black;
}
