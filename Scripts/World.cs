/*
 * Spins the world about the left axis at speed degrees per second during play, and at one degree
 * per second otherwise. Start publishes the component as instance.
 */
using UnityEngine;

public class World:MonoBehaviour
{
 
    public static World instance;


    public float speed = 200;

    void Start()
    {
        instance = this;
    }
    void Update()
    {
        transform.Rotate(Vector3.left, Time.deltaTime * (Game.instance.state == Game.State.GAME ? speed : 1));
    }
}
