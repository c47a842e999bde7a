using UnityEngine;

/// <summary>
/// Attached to the ship: fires on its own timer and is destroyed by any enemy shot except beams and
/// electric fire.
/// </summary>
public class Addon : MonoBehaviour 
{
	private float fireNext;
	public float fireRate;
	public Object fireObject;
	public GameObject onDeath;
	bool destroyed = false;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		ShootFire();
	}

    public void DestroyMe()
    {
        // Destroy is deferred to the end of the frame, so a second trigger can arrive first; this
        // guard keeps removal and the death effect to one time.
        if (destroyed)
            return;
        destroyed = true;

        // Remove this addon from the list 
        Game.instance.spaceshipScript.addonList.Remove(this.gameObject);

        Destroy(this.gameObject);
        if (onDeath != null)
        {
            GameObject clone = (GameObject)Instantiate(onDeath, transform.position, World.instance.transform.rotation);
            // The death effect removes itself after 0.8 seconds.
            Destroy(clone, 0.8f);
        }
    }

	void ShootFire()
	{
		if (fireObject != null && fireRate > 0 && fireNext < Time.time)
		{
			// With fireRate 2, the next shot comes 1 to 3 seconds later.
			fireNext = Time.time + fireRate*Random.Range(0.5f, 1.5f);

			// Do not instantiate on the addon otherwise the fire will rotate as the spaceship turns
			GameObject clone = (GameObject)Instantiate(fireObject, transform.position, World.instance.transform.rotation);
			// Make the fire a child of the world space
			clone.transform.parent = World.instance.transform;
			
			// Set after parenting, so the shot heads where the addon faces while staying in world
			// space.
			clone.transform.rotation = transform.rotation;
		}
	}

	void OnTriggerEnter (Collider other) {
		Fire temp = (Fire)other.gameObject.GetComponent(typeof(Fire));
		if (temp != null && temp.ennemi)
		{
			switch(temp.type)
			{
			// Beams and electric fire pass through, leaving both the addon and the shot alive.
			case Fire.Type._7_FIRE_BEAM:
			case Fire.Type._9_FIRE_ELECTRIC:
				return;
			}
			
			// Destroy the addon
            DestroyMe();
            
			// Destroy the fire
			Destroy(other.gameObject);
		}
	}
}
