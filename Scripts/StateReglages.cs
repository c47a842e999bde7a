/*
 * Runs the settings screen as a game state. Start registers each button with GUIInterface under a
 * numeric id and sets the toggle labels. OnGUI then checks those ids for clicks on every GUI pass.
 * Each toggle flips a flag in gameData and saves it. RESET switches the screen into a confirmation
 * mode held in askReset. BACK or Escape sets Game.instance.state back to MENU, and Exit hides the
 * 3D menu object and clears the buttons that Start added.
 */
using UnityEngine;

/// <summary>
/// Settings screen for audio, auto fire, data reset and credits.
/// </summary>
public class StateReglages : StateProcess {
	/// <summary>
	/// Each id is the key for one button in GUIInterface; AddObject, Texte and IsClicked all refer
	/// to it by this number, so the ids must stay distinct within this screen.
	/// </summary>
	private const int MENU_TITLE = 0;
	private const int MENU_RESET = 5;
	private const int MENU_FXON = 6;
	private const int MENU_FXOFF = 7;
	private const int MENU_CREDITS = 8;
	private const int MENU_BACK = 9;
	private const int MENU_OUI = 10;
	private const int MENU_NON = 11;
	private const int MENU_AUDIO = 12;
	private const int MENU_AUTO_FIRE = 13;
	
	/// <summary>
	/// Set while the reset confirmation is showing; Start clears it, so the screen always opens
	/// without the prompt.
	/// </summary>
	private bool askReset = false;
	
	public void Start() {
		Game.instance.rocherMenu.SetActive(true);
		
		askReset = false;
		// The buttons stack downward from 0.5 of the screen height in steps of 0.09, each 0.07
		// tall, leaving a 0.02 gap: RESET at 0.5, CREDITS at 0.59, AUDIO at 0.68, AUTO FIRE at
		// 0.77.
		float posY = 0.5f;
		float ecart = 0.09f;
		
		GUIInterface.AddObject(MENU_TITLE, Game.MyRectP(0.1f, 0.07f, 0.8f, 0.1f), "Blackbird Zero",
			GUIInterface.TRANSITION.UP, "title");
		
		GUIInterface.AddObject(MENU_RESET, Game.MyRectP(0.1f, posY, 0.8f, ecart - 0.02f), "RESET",
			GUIInterface.TRANSITION.RIGHT, "button");
		GUIInterface.AddObject(MENU_CREDITS, Game.MyRectP(0.1f, posY = posY + ecart, 0.8f, ecart - 0.02f),
			"CREDITS", GUIInterface.TRANSITION.RIGHT, "button");
		GUIInterface.AddObject(MENU_AUDIO, Game.MyRectP(0.1f, posY = posY + ecart, 0.8f, ecart - 0.02f),
			"AUDIO", GUIInterface.TRANSITION.RIGHT, "button");
		GUIInterface.AddObject(MENU_AUTO_FIRE, Game.MyRectP(0.1f, posY = posY + ecart, 0.8f, ecart - 0.02f),
			"AUTO FIRE", GUIInterface.TRANSITION.RIGHT, "button");
			
		GUIInterface.AddObject(MENU_BACK, Game.MyRectP(0.1f, 0.9f, 0.8f, 0.09f), "BACK",
			GUIInterface.TRANSITION.BOTTOM, "button");
			
		// YES and NO are registered with the rest but are only checked while askReset is set.
		GUIInterface.AddObject(MENU_OUI, Game.MyRectP(0.1f, 0.7f, 0.35f, 0.08f), "OUI",
			GUIInterface.TRANSITION.LEFT, "button");
		GUIInterface.AddObject(MENU_NON, Game.MyRectP(0.55f, 0.7f, 0.35f, 0.08f), "NON",
			GUIInterface.TRANSITION.RIGHT, "button");
			
		// Toggle labels are set once from saved data, then updated at each click.
		if (Game.instance.gameData.autofire) {
			GUIInterface.Texte(MENU_AUTO_FIRE, "AUTO FIRE (ON)");
		} else {
			GUIInterface.Texte(MENU_AUTO_FIRE, "AUTO FIRE (OFF)");
		}
		
		if (Game.instance.gameData.audio) {
			GUIInterface.Texte(MENU_AUDIO, "AUDIO (ON)");
		} else {
			GUIInterface.Texte(MENU_AUDIO, "AUDIO (OFF)");
		}
	}
	
	public void Update() {
		// Escape leaves the screen the same way BACK does.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Game.instance.state = Game.State.MENU;
		}
	}
	
	public void FixedUpdate() {
		// Each fixed step the camera closes 10% of the remaining gap to the menu anchor; for
		// example 10 units away becomes 9, then 8.1.
		Camera.main.transform.position = (Game.instance.go_posCameraMenu.transform.position + 
			Camera.main.transform.position * 9)  / 10;
		Camera.main.transform.rotation = Game.instance.go_posCameraMenu.transform.rotation;
		Game.instance.go_upgradeSpaceship.transform.Rotate(Vector3.up, 0.5f);
	}
	
	public override void Exit() {
		// Undoes Start by hiding the 3D menu object and removing this screen's buttons.
		Game.instance.rocherMenu.SetActive(false);
		GUIInterface.ClearCurrent();
	}
	
	public void OnGUI() {
		GUI.skin = Game.instance.mySkin;
		GUI.DrawTexture(Game.MyRect(67, 50, 350, 49), Game.instance.textureTitle);
		
		// While confirming, only YES and NO are handled; every other button is ignored.
		if (askReset) {
			GUI.contentColor = Color.white;
			GUI.Label(Game.MyRect(40, 200, 400, 500), "Reset all datas of this game?\nAre you sure?");
			if (GUIInterface.IsClicked(MENU_OUI)) {
				// Reset then Save writes cleared data to storage immediately; there is no undo.
				Handheld.Vibrate();
				Game.instance.gameData.Reset();
				Game.instance.gameData.Save();
				Game.instance.rocherMenu.SetActive(true);
				GUIInterface.Reset();
				askReset = false;
			}
			if (GUIInterface.IsClicked(MENU_NON)) {
				Game.instance.rocherMenu.SetActive(true);
				GUIInterface.Reset();
				askReset = false;
			}
		} else {
			// RESET is ignored when niv_level is 0, which is the state a reset produces.
			if (Game.instance.gameData.niv_level != 0 && GUIInterface.IsClicked(MENU_RESET)) {
				// The 3D menu is hidden during the prompt and shown again on YES or NO.
				Game.instance.rocherMenu.SetActive(false);
				GUIInterface.Reset();
				askReset = true;
			}
			if (GUIInterface.IsClicked(MENU_CREDITS)) {
				Game.instance.logEvent("MENU", "Credits", 1);
				Game.instance.state = Game.State.CREDITS;
			}
			if (GUIInterface.IsClicked(MENU_AUDIO)) {
				// The audio flag lives both in saved data and in AudioInterface, so both are set
				// together and the music is stopped or restarted to match.
				if (Game.instance.gameData.audio) {
					Game.instance.gameData.audio = false;
					AudioInterface.instance.audio = false;
					AudioInterface.instance.StopMusique();
					GUIInterface.Texte(MENU_AUDIO, "AUDIO (OFF)");
				} else {
					Game.instance.gameData.audio = true;
					AudioInterface.instance.audio = true;
					AudioInterface.instance.PlayMusique(AudioInterface.Musique.MENU);
					GUIInterface.Texte(MENU_AUDIO, "AUDIO (ON)");
				}
				// Each toggle saves at once so the choice survives quitting.
				Game.instance.gameData.Save();
			}
			if (GUIInterface.IsClicked(MENU_AUTO_FIRE)) {
				// Auto fire is kept only in gameData, with the button label updated to show the
				// new value.
				if (Game.instance.gameData.autofire) {
					Game.instance.gameData.autofire = false;
					GUIInterface.Texte(MENU_AUTO_FIRE, "AUTO FIRE (OFF)");
				} else {
					Game.instance.gameData.autofire = true;
					GUIInterface.Texte(MENU_AUTO_FIRE, "AUTO FIRE (ON)");
				}
				Game.instance.gameData.Save();
			}
			if (GUIInterface.IsClicked(MENU_BACK)) {
				Game.instance.state = Game.State.MENU;
			}
		}
	}
}
