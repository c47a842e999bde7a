/*
 * Spins its object about up at 5 degrees per second and stretches an optional GUITexture to three
 * screen sizes around the screen.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	
	public GUITexture guiTexture;
	
	void Start () {
		if (guiTexture != null) {
			guiTexture.pixelInset = new Rect(-Screen.width, -Screen.height, Screen.width * 3, Screen.height * 3);
		}
	}
	
	void Update () {
		transform.Rotate(Vector3.up, Time.deltaTime * 5);
	}
}
