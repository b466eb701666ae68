using UnityEngine;
using UnityEngine.UI;

public class fanRotation : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
         // Scaling by deltaTime gives 240 degrees per second, e.g. 0.016s frame turns 3.84
         // degrees.
         transform.Rotate(0, 0, 240 * Time.deltaTime);
    }
}
