/*
 * A state that logs an error when it starts; each GUI pass sets the skin and draws the title
 * texture across the full screen width at a 5.224:1 width-to-height ratio.
 */
using UnityEngine;

public class StateChooseInsane:StateProcess {

	public StateChooseInsane():base() {
	}


	public void Start () {
		Debug.LogError ("StateInit.Insane");
	}

	public void Update () {
	}

	public void OnGUI () {
		GUI.skin = Game.instance.mySkin;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.width / 5.224f), Game.instance.textureTitle);
	}

}
