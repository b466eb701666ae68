/*
 * Swaps the object's MeshFilter mesh between a main and a hidden mesh, starting hidden whenever a
 * hidden mesh is assigned.
 */
using UnityEngine;

public class hiddenObject : MonoBehaviour
{
    public Mesh mainMesh;
    public Mesh hiddenMesh;

    public bool isHidden;

    public bool inside;

    public void Start()
    {
        if (hiddenMesh != null)
        {
            hideWall();
        }
    }

    public void hideWall()
    {
        GetComponent<MeshFilter>().mesh = hiddenMesh;
    }

    public void revealWall()
    {
        GetComponent<MeshFilter>().mesh = mainMesh;
    }
}
