using UnityEngine;

public class RotateMe : MonoBehaviour {
	
	private float speed = 1.0f;
	
	void Start () {
		speed = Random.Range(-3.0f, 3.0f);
	}
	
	void Update () {
		// A steady spin of speed degrees a second, in a random direction.
		transform.Rotate(Vector3.up, Time.deltaTime * speed);
	}
}
