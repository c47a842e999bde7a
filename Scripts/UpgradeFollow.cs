/*
 * Holds a popCamera reference, and Start and Update are empty.
 */
using UnityEngine;

public class UpgradeFollow : MonoBehaviour
{

    public GameObject popCamera;

    void Start()
    {

    }

    void Update()
    {

    }
}
