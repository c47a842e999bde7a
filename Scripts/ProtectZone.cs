using UnityEngine;

/// <summary>
/// Empty component; it only serves as something to attach to an object.
/// </summary>
public class ProtectZone : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
