/*
 * Draws a bomb icon gizmo at this spot in the editor, and Start and Update are empty.
 */
using UnityEngine;

public class popZone : MonoBehaviour
{

    void Start()
    {

    }
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "bomb.png", true);
    }

    void Update()
    {

    }
}
