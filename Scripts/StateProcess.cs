/*
 * Base for menu states: gold label drawing and an empty, overridable exit hook.
 */
using UnityEngine;

public abstract class StateProcess : MonoBehaviour {
	
	public void OnGUI_NavBarre() {
		GUI.skin = Game.instance.mySkin;
		GUI.Label(Game.MyRect(240, 0, 240, 50), "$" + Game.instance.gameData.gold, "score");
	}
	
	public virtual void Exit() {
	}
}
