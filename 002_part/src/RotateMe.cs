using UnityEngine;

public class RotateMe : MonoBehaviour {
	
	private float speed = 1.0f;
	
	void Start () {
		speed = Random.Range(-3.0f, 3.0f);
	}
	
	void Update () {
		// The step grows with Time.time, so the random-direction spin speeds up over time.
		transform.Rotate(Vector3.up, Time.time * speed);
	}
}
