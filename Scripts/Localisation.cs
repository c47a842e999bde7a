/*
 * Holds no state, and its Start and Update methods are empty.
 */
using UnityEngine;

public class Localisation
{
    void Start()
    {
    }

    void Update()
    {
    }
}
