/*
 * Runs at the end of a round: it removes the remaining rocks, projectiles and any explosion model,
 * awards a best-score bonus, logs a victory or defeat, and saves. OnGUI then shows either a
 * success screen that can raise niv_level and leads to level selection, or a failure or first-run
 * screen. A round counts as won when niv_level is above 0, the score is not negative and the ship
 * still has life; Start and OnGUI both test this.
 */
using UnityEngine;

public class StateVictory : StateProcess {
	/// <summary>
	/// Recorded in Start so the star display can animate by time elapsed since the screen opened.
	/// </summary>
	private float beginTime;

	public StateVictory() {}

    public void Start() { 
        this.beginTime = Time.time;
		Game.instance.logEvent("GAME", "Round", Game.instance.gameData.score);
		foreach (GameObject r in GameObject.FindGameObjectsWithTag("Rocher")) {
			GameObject.Destroy(r);
		}
		foreach (GameObject r in GameObject.FindGameObjectsWithTag("Fire")) {
			GameObject.Destroy(r);
		}
		if (Game.instance.spaceshipScript.explosingModel != null) {
			GameObject.Destroy(Game.instance.spaceshipScript.explosingModel);
			Game.instance.spaceshipScript.explosingModel = null;
		}
		// Level 0 gives no best-score bonus.
		if (Game.instance.spaceshipScript.current_level == 0) {
			Game.instance.gameData.gold = Game.instance.gameData.gold;
		}
		else {
			int best = Game.instance.gameData.niv_score[Game.instance.spaceshipScript.current_level];
			if (best < Game.instance.gameData.score) {
				// For level 3 with a score of 2 beating a best of 1, the bonus is 1000*2*3 = 6000
				// gold.
				int extra = (1000 * Game.instance.gameData.score * Game.instance.spaceshipScript.current_level);
				Game.instance.gameData.gold += extra;
				Game.instance.SetToast("Best score! +$" + extra, 1, Color.yellow);
				Game.instance.SetToast("Best score! +$" + extra, 2, Color.yellow);
				Game.instance.SetToast("Best score! +$" + extra, 3, Color.yellow);
				Game.instance.SetToast("Best score! +$" + extra, 4, Color.yellow);
				Game.instance.SetToast("Best score! +$" + extra, 5, Color.yellow);
				
				// The new best is stored only after the bonus, so replaying with the same score
				// gives nothing more.
				Game.instance.gameData.niv_score[Game.instance.spaceshipScript.current_level] = Game.instance.gameData.score;
			}
		}
		if (Game.instance.gameData.niv_level > 0 && Game.instance.gameData.score >= 0 && Game.instance.spaceshipScript.life > 0) {
			if (GoogleAnalyticsHelper.instance) {
				GoogleAnalyticsHelper.LogEvent(string.Empty, "Victory", "Level " + Game.instance.spaceshipScript.current_level, string.Empty, 0);
			}
			AudioInterface.instance.PlayFX(AudioInterface.FX.GONGRATZ);
		}
		else if (GoogleAnalyticsHelper.instance) {
			GoogleAnalyticsHelper.LogEvent(string.Empty, "Defeat", "Level " + Game.instance.spaceshipScript.current_level, string.Empty, 0);
		}
		
		Game.instance.SaveScore(true);
	}
	
	public void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Game.instance.state = Game.State.MENU;
		}
	}

	public void OnGUI() { 
		GUI.skin = Game.instance.mySkin;
		if (Game.instance.gameData.niv_level > 0 && Game.instance.gameData.score >= 0 && Game.instance.spaceshipScript.life > 0) {
			string txt = "Congratulations!";
			// Levels 1 through 19 unlock something only when played at the player's highest level:
			// an even niv_level unlocks the next level and an odd one unlocks a weapon.
			if (Game.instance.spaceshipScript.current_level > 0 && Game.instance.spaceshipScript.current_level < 20 && Game.instance.gameData.niv_level <= Game.instance.spaceshipScript.current_level) {
				if (Game.instance.gameData.niv_level % 2 == 0) {
					txt = "Next level unlocked!";
				} else {
					txt = "    Weapon unlocked!";
				}
			}
			if (GUI.Button(Game.MyRectP(0.1f, 0.4f, 0.8f, 0.2f), txt)) {
				
				// Replaying a lower level leaves the progress unchanged.
				if (Game.instance.gameData.niv_level <= Game.instance.spaceshipScript.current_level) {
					Game.instance.gameData.niv_level = Game.instance.spaceshipScript.current_level + 1;
					Game.instance.gameData.Save();
				}
				Game.instance.state = Game.State.CHOOSE_LEVEL;
			}
			

			if (Game.instance.spaceshipScript.current_level > 0 && Game.instance.spaceshipScript.current_level < 20) {
				if (Game.instance.gameData.niv_level <= Game.instance.spaceshipScript.current_level && Game.instance.gameData.niv_level % 2 == 1) {
					// With current_level 3, the icon drawn is fire texture 3/2+1 = 2.
					GUI.DrawTexture(Game.MyRectPSquare(0.1f, 0.4f, 0.2f), Game.instance.spaceshipScript.fireTexture[Game.instance.spaceshipScript.current_level/2+1]);
				}
				Game.instance.OnGUIShowStars(Game.instance.gameData.score, Game.MyRectP(0.35f, 0.525f, 0.3f, 0.05f), Time.time - beginTime);
			}
		} else {
			GUI.contentColor = Color.white;
			
			if (Game.instance.spaceshipScript.life <= 0) {
				GUI.Label(Game.MyRect(40, 200, 400, 500), "You have broken your ship!\nYou need to get some $ to upgrade it!\nGood luck!");
			} else {
				GUI.Label(Game.MyRect(40, 200, 400, 500), "Well done let's choose\na level!\nGood luck!");
			}
			
			// niv_level 0 marks the first run, and both buttons raise it to 1 and save, whichever
			// one is picked.
			if (Game.instance.gameData.niv_level == 0) {
				GUI.contentColor = Color.green;
				if (GUI.Button(Game.MyRect(40, 600, 400, 80), "GO")) {
					Game.instance.gameData.niv_level = 1;
				
					Game.instance.gameData.Save();
		 
		 			Game.instance.state = Game.State.CHOOSE_LEVEL;
				}
				GUI.contentColor = Color.white;
				if (GUI.Button(Game.MyRect(40, 700, 400, 80), "MENU")) {
					Game.instance.gameData.niv_level = 1;
					Game.instance.gameData.Save();
		 
		 			Game.instance.state = Game.State.MENU;
				}
			} else {
		 
		 		if (GUI.Button(Game.MyRect(40, 700, 400, 80), "BACK TO MENU")) {
		 			Game.instance.state = Game.State.MENU;
		 		}
		 
				GUI.contentColor = Color.yellow;
		 		if (GUI.Button(Game.MyRect(40, 600, 400, 80), "PLAY AGAIN!")) {
		 			Game.instance.state = Game.State.UPGRADE_MENU;
		 		}
		 	}
		}
	}
	
}
