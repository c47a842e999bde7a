/*
 * Runs the main menu state: it registers the menu buttons, spins three enemy models in a swipeable
 * carousel, and shows the stats of the enemy in the middle. Update turns arrow keys and touch
 * drags into a scroll velocity, pas. FixedUpdate slows pas down, adds it to the carousel position
 * demoScroll, and snaps that position to a whole number once input stops. UpdateDemoObject then
 * rebuilds and places the three models from demoScroll. OnGUI draws the modal purchase and restart
 * screens when active and skips the normal menu while they are shown. Exit must run to destroy the
 * models and clear the registered controls.
 */
using UnityEngine;
using System;

public class StateMenu : StateProcess {
	/// <summary>
	/// Identifiers under which Start registers each control with GUIInterface and under which OnGUI
	/// later queries clicks or moves the control.
	/// </summary>
	private const int MENU_TITLE = 0;
	private const int MENU_PLAY = 1;
	private const int MENU_SETTINGS = 2;
	private const int MENU_CONNECT = 3;
	private const int MENU_HIGH_SCORE = 4;
	private const int MENU_OK = 5;
	
	//ingame
	private const int MENU_BACK = 9;
	private const int MENU_OUI = 10;
	private const int MENU_NON = 11;
	private const int MENU_KOK = 12;
	
	/// <summary>
	/// Modal flags read by OnGUI: askReboot is checked first, then askPro, and each returns early
	/// so the normal menu is not drawn; askName shows the name text field.
	/// </summary>
	bool askName = false;
	bool askPro = false;
	bool askReboot = false;
	
	/// <summary>
	/// Carousel position: the whole part, taken modulo 16, picks the first model's type, and the
	/// fraction slides all three models sideways.
	/// </summary>
	private float demoScroll = -1;
	/// <summary>
	/// Last time input was moving the carousel; the stats labels appear only 0.5 s after this.
	/// </summary>
	private float timeLocked = 0.0f;
	/// <summary>
	/// Type shown in slot 0, kept so the models are rebuilt only when the whole part of demoScroll
	/// changes.
	/// </summary>
	private Rocher.Type demo0Type = Rocher.Type.ROCHER_UNUSED;
	private GameObject[] demoObject = new GameObject[3];
	private Vector3 demoPosition = Vector3.zero;
	/// <summary>
	/// Scroll velocity, set by input in Update and reduced by 10% each FixedUpdate.
	/// </summary>
	private float pas = 0;
	
	// In-App Billing
	private string mStatusText = string.Empty;
	bool mWaitingForAuth;
	
	// action titre
	private float prevTime;
	private int ask = 0;
	
	public void Start() {
		askName = false;
		askPro = false;
		Game.instance.rocherMenu.SetActive(true);
		
		//menu
		GUI.contentColor = Color.white;
		GUIInterface.AddObject(MENU_TITLE, Game.MyRect(67, 50, 350, 49), string.Empty, 
			GUIInterface.TRANSITION.UP, "title");
		GUIInterface.AddObject(MENU_CONNECT, Game.MyRectP(0.45f, 0.5f, 0.5f, 0.08f), "PRO VERSION",
			GUIInterface.TRANSITION.LEFT, "button");
		GUIInterface.AddObject(MENU_SETTINGS, Game.MyRectP(0.45f, 0.6f, 0.5f, 0.08f), "SETTINGS",
			GUIInterface.TRANSITION.RIGHT, "button");
		GUIInterface.AddObject(MENU_HIGH_SCORE, Game.MyRectP(0.45f, 0.7f, 0.5f, 0.08f), "HIGH SCORE",
			GUIInterface.TRANSITION.LEFT, "button");
		GUI.contentColor = Color.yellow;
		GUIInterface.AddObject(MENU_PLAY, Game.MyRectP(0.45f, 0.8f, 0.5f, 0.08f), "PLAY",
			GUIInterface.TRANSITION.RIGHT, "button");
		GUIInterface.AddObject(MENU_OK, Game.MyRect(392, 400, 64, 64), "OK",
			GUIInterface.TRANSITION.LEFT, "buttonRed");
		
		//ingame
		GUIInterface.AddObject(MENU_BACK, Game.MyRectP(0.1f, 0.9f, 0.8f, 0.09f), "BACK",
			GUIInterface.TRANSITION.LEFT, "button");
		GUIInterface.AddObject(MENU_OUI, Game.MyRectP(0.1f, 0.8f, 0.35f, 0.08f), "YES",
			GUIInterface.TRANSITION.LEFT, "button");
		GUIInterface.AddObject(MENU_NON, Game.MyRectP(0.55f, 0.8f, 0.35f, 0.08f), "NO",
			GUIInterface.TRANSITION.RIGHT, "button");
		GUIInterface.AddObject(MENU_KOK, Game.MyRectP(0.1f, 0.7f, 0.8f, 0.08f), "OK",
			GUIInterface.TRANSITION.LEFT, "button");
		
		AudioInterface.instance.PlayMusique(AudioInterface.Musique.MENU);
		// Starting at 15 puts type 15 in slot 0 and, wrapping modulo 16, types 0 and 1 in the
		// other two slots.
		demoScroll = 15;
	}
	
	void UpdateDemoObject() {
		// The C# % operator gives a negative result for a negative operand, so scrolling below
		// zero jumps to 16, which selects the same types as 0.
		if (demoScroll < 0) {
			demoScroll = 16;
		}
		
		// Slots use consecutive whole numbers modulo 16: at demoScroll 14.7 they get types 14, 15
		// and 0.
		Rocher.Type type = (Rocher.Type) ((int)(demoScroll % 16));
		Rocher.Type type1 = (Rocher.Type) ((int)((demoScroll + 1) % 16));
		Rocher.Type type2 = (Rocher.Type) ((int)((demoScroll + 2) % 16));
		if (demo0Type != type) {
			SetDemo(0, type);
			SetDemo(1, type1);
			SetDemo(2, type2);
			demo0Type = type;
		}
		
		float ecartement = 4.5f;
		if (demoObject[0] != null) {
			// Slots sit 4.5 units apart and move right as the fraction grows: at fraction 0.5
			// their x values are 6.75, 2.25 and -2.25. When the fraction wraps to 0, slot 1's type
			// moves to slot 0 at x 4.5, so the motion looks continuous.
			demoObject[0].transform.localPosition = new Vector3(ecartement * (demoScroll % 1.0f) + ecartement, 
				11, -2);
			demoObject[1].transform.localPosition = new Vector3(ecartement * (demoScroll % 1.0f), 
				11, -2);
			demoObject[2].transform.localPosition = new Vector3(ecartement * (demoScroll % 1.0f) - ecartement, 
				11, -2);
			
			demoObject[0].transform.localRotation = Quaternion.Euler(0, 180 + 5 * Time.time, 0);
			demoObject[1].transform.localRotation = Quaternion.Euler(0, 180 + 5 * Time.time, 0);
			demoObject[2].transform.localRotation = Quaternion.Euler(0, 180 + 5 * Time.time, 0);
		}
	}
	
	/// <summary>
	/// Swaps the slot's model for a new instance of the type's prefab, parented under the menu
	/// object, with its Rocher and Spaceship components destroyed.
	/// </summary>
	void SetDemo(int index, Rocher.Type type) {
		if (demoObject[index] != null) {
			UnityEngine.Object.Destroy(demoObject[index]);
		}

		demoObject[index] = (GameObject) UnityEngine.Object.Instantiate(Game.instance.GetEnnemiPrefab(type));
		demoObject[index].transform.parent = Game.instance.rocherMenu.transform;
		Rocher ennemi = (Rocher) demoObject[index].GetComponent(typeof(Rocher));
		if (ennemi != null) {
			UnityEngine.Object.Destroy(ennemi);
		}
		Spaceship spaceship = (Spaceship)demoObject[index].GetComponent(typeof(Spaceship));
		if (spaceship != null) {
			UnityEngine.Object.Destroy(spaceship);
		}
		// Dividing the scale by half the mean bounds size brings every model to a mean size of
		// about 2: bounds averaging 4 give val 2 and halve the scale.
		float val = 0.5f * (demoObject[index].collider.bounds.size.x +  demoObject[index].collider.bounds.size.y + 
			demoObject[index].collider.bounds.size.z) / 3;
		demoObject[index].transform.localScale /= val;
		demoObject[index].transform.localRotation = Quaternion.Euler(40, 180, 0);
	}
	
	public void Update() {
		if (Input.GetKey(KeyCode.LeftArrow)) {
			pas = 0.02f;
		}
		if (Input.GetKey(KeyCode.RightArrow)) {
			pas = -0.02f;
		}
		if (Input.touchCount != 0) {
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved) {
				// Dragging right gives a negative velocity: a drag of a tenth of the screen width
				// in one frame sets pas to -0.15.
				pas = -1.5f * touch.deltaPosition.x / Screen.width;
			}
		}
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		
		UpdateDemoObject();
	}
	
	public void FixedUpdate() {
		// Moves the camera a tenth of the remaining distance to the menu anchor each step, which
		// eases it in, while the rotation snaps at once.
		Camera.main.transform.position = (Game.instance.go_posCameraMenu.transform.position + 
			Camera.main.transform.position * 9)  / 10;
		Camera.main.transform.rotation = Game.instance.go_posCameraMenu.transform.rotation;
		
		if (Game.instance.rocherMenuModel != null) {
			Game.instance.rocherMenuModel.transform.Rotate(Vector3.up, 0.5f);
		}
		
		//demo rockers
		pas *= 0.9f;
		// Once pas drops below 0.001, the carousel settles: a fraction under 0.5 drifts down and
		// one over 0.5 drifts up, at 0.4 per second, until it is within 0.01 of a whole number,
		// where pas is zeroed. A fraction of exactly 0.5 stays put.
		if (Mathf.Abs(pas) < 0.001f) {
			float locked = (demoScroll % 1.0f);
			if (locked > 0.99f || locked < 0.01f) {
				pas = 0.0f;
			} else if (locked < 0.5f) {
				demoScroll -= Time.fixedDeltaTime * 0.4f;
			} else if (locked > 0.5f) {
				demoScroll += Time.fixedDeltaTime * 0.4f;
			}
		} else {
			timeLocked = Time.time;
		}
		
		// With a 0.02 s fixed step, a pas of 0.02 adds 0.04 to demoScroll each step.
		demoScroll += pas * Time.fixedDeltaTime * 100;
	}
	
	public override void Exit() {
		GUIInterface.ClearCurrent();
		Game.instance.rocherMenu.SetActive(false);
		// Checking only slot 0 is enough, since UpdateDemoObject fills all three slots together.
		if (demoObject[0] != null) {
			UnityEngine.Object.Destroy(demoObject[0]);
			UnityEngine.Object.Destroy(demoObject[1]);
			UnityEngine.Object.Destroy(demoObject[2]);
			demoObject[0] = null;
			demoObject[1] = null;
			demoObject[2] = null;
		}
	}
	
	public void OnGUI() {
		GUI.skin = Game.instance.mySkin;
		
		// Restart screen after a purchase attempt: while Game is checking it shows a wait message,
		// and BACK returns to the MENU state. Once the check ends, a pro player is asked to
		// restart, and OK quits; otherwise the menu comes back at once.
		if (askReboot) {
			GUI.contentColor = Color.white;
			
			if (Game.instance.checking) {
				if (GUIInterface.IsClicked(MENU_BACK)) {
					Game.instance.state = Game.State.MENU;
				}
				GUI.Label(Game.MyRect(40, 200, 400, 500), "Please wait...");
			} else {
				if (Game.instance.gameData.pro_version) {
					GUI.Label(Game.MyRect(40, 200, 400, 500), "Please restart game\nto remove advertising banner.");
					if (GUIInterface.IsClicked(MENU_KOK)) {
						Game.instance.rocherMenu.SetActive(true);
						Application.Quit();
						askReboot = false;
					}
				} else {
					Game.instance.rocherMenu.SetActive(true);
					askReboot = false;
				}
			}
			return;
		}
		
		// Purchase prompt: if the pro flag is already set it goes straight to the restart screen.
		// YES is ignored while Game is checking; otherwise it calls BuyProVersion. NO closes the
		// prompt and shows the menu object again.
		if (askPro) {
			GUI.contentColor = Color.white;
			GUI.Label(Game.MyRect(40, 200, 400, 500), "To support my work,\nyou can buy\nPro version :-)"
				+ "\n\n\nRewards:\n* level 10 upgrade\n* Remove advertising banner");
			if (Game.instance.gameData.pro_version) {
				askPro = false;
				askReboot = true;
			}
			if (!Game.instance.checking && GUIInterface.IsClicked(MENU_OUI)) {
				Game.instance.BuyProVersion();
				
				askPro = false;
				askReboot = true;
			}
			if (GUIInterface.IsClicked(MENU_NON)) {
				Game.instance.rocherMenu.SetActive(true);
				askPro = false;
			}
			return;
		}
		
		// A click within 0.5 s of the previous one raises ask, and a slower click resets it. After
		// more than 20 quick clicks in a row, name editing opens, SETTINGS moves off the right
		// edge and OK moves into view.
		if (GUIInterface.IsClicked(MENU_TITLE)) {
			if ((Time.time - prevTime) < 0.5f) {
				ask ++;
				
				if (ask > 20) {
					askName = true;
					
					GUIInterface.Move(MENU_SETTINGS, Game.MyRectP(1.0f, 0.6f, 0.5f, 0.08f));
					GUIInterface.Move(MENU_OK, Game.MyRectPSquare(0.85f, 0.6f, 0.08f));
				}
			} else {
				ask = 0;
			}
			prevTime = Time.time;
		}
		
		if (GUIInterface.IsClicked(MENU_SETTINGS)) {
			Game.instance.logEvent("MENU", "Settings", 1);
			Game.instance.state = Game.State.REGLAGES;
		}
		if (GUIInterface.IsClicked(MENU_HIGH_SCORE)) {
			Game.instance.logEvent("MENU", "HighScore", 1);
			Game.instance.state = Game.State.HIGH_SCORE;
		}
		if (GUIInterface.IsClicked(MENU_PLAY)) {
			Game.instance.logEvent("MENU", "Start", 1);
			Game.instance.state = Game.State.CHOOSE_LEVEL;
		}
		
		// PRO VERSION opens the prompt only for players without pro, only in the Windows editor or
		// on Android, and not while mWaitingForAuth. With pro and godMode 1, the label turns red
		// and a click clears and saves the pro flag.
		if (!Game.instance.gameData.pro_version) {
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android) {
				if (GUIInterface.IsClicked(MENU_CONNECT) && !mWaitingForAuth) {
					Game.instance.rocherMenu.SetActive(false);
					askPro = true;
				}
			}
		} else if (Game.instance.gameData.godMode == 1) {
			GUI.contentColor = Color.red;
			if (GUIInterface.IsClicked(MENU_CONNECT)) {
				Game.instance.gameData.pro_version = false;
				Game.instance.gameData.Save();
			}
		}
		
		// Type at demoScroll + 1.5 is the middle slot's type once settled: at 14.0 it is type 15.
		if (timeLocked + 0.5f < Time.time) {
			Rocher.Type type2 = (Rocher.Type) ((int)((demoScroll + 1.5f) % 16));
			UnityEngine.Object ennemiPrefab = Game.instance.GetEnnemiPrefab(type2);
			if (ennemiPrefab != null) {  
				Rocher ennemi = (Rocher) ((GameObject) ennemiPrefab).GetComponent(typeof(Rocher));
				if (ennemi != null) {
					// Labels scroll upward in 30 s cycles: at 2 s after timeLocked posY is 0.6,
					// and it falls until it wraps. Before 2 s the negative remainder keeps posY
					// above 0.6.
					float val = ((Time.time - timeLocked - 2) / 30.0f) % 1.0f;
					float posY = 0.6f - val;
					// Opacity peaks at posY 0.3 and reaches zero 0.2 away from it, so at posY 0.4
					// alpha is 0.5.
					GUI.contentColor = new Color(1, 1, 1, 1-5*Mathf.Abs(posY - 0.3f));
					GUI.Label(Game.MyRectP(0.05f, posY = posY + 0.05f, 0.8f, 0.1f), 
						"Name: " + ennemi.type.ToString()[9] + ennemi.type.ToString().Substring(10).ToLower());
					int bestKill = 0;
					// bestKill is bounds-checked; the Kills label shows it.
					if ((int) type2 < Game.instance.gameData.nb_kills.Length) {
						bestKill = Game.instance.gameData.nb_kills[(int) type2];
					}
					GUI.contentColor = new Color(1, 1, 1, 1 - 5 * Mathf.Abs(posY - 0.3f));
					GUI.Label(Game.MyRectP(0.05f, posY = posY + 0.03f, 0.8f, 0.1f), 
						"Kills: " + bestKill, "stats");
					// Detailed stats appear only for types killed at least once; damage is hidden
					// for five types and fire rate for four.
					if (bestKill > 0) {
						if (type2 != Rocher.Type.ROCHER_5_REFLECT && type2 != Rocher.Type.ROCHER_3_ROCK
							&& type2 != Rocher.Type.ROCHER_A_STARPORT && type2 != Rocher.Type.ROCHER_9_BAT 
							&& type2 != Rocher.Type.ROCHER_7_BULLE) {
							GUI.contentColor = new Color(1, 1, 1, 1-5*Mathf.Abs(posY - 0.3f));
							GUI.Label(Game.MyRectP(0.05f, posY = posY + 0.03f, 0.8f, 0.1f), 
								"Damages: " + ennemi.damage, "stats");
						} 
						if (type2 != Rocher.Type.ROCHER_5_REFLECT && type2 != Rocher.Type.ROCHER_7_BULLE
							&& type2 != Rocher.Type.ROCHER_A_STARPORT && type2 != Rocher.Type.ROCHER_3_ROCK) {
								GUI.contentColor = new Color(1, 1, 1, 1-5*Mathf.Abs(posY - 0.3f));
							GUI.Label(Game.MyRectP(0.05f, posY = posY + 0.03f, 0.8f, 0.1f), 
								"FireRate:  " + ennemi.fireRate + "s", "stats");
						}
						GUI.contentColor = new Color(1, 1, 1, 1 - 5 * Mathf.Abs(posY - 0.3f));
						GUI.Label(Game.MyRectP(0.05f, posY = posY + 0.03f, 0.8f, 0.1f), 
							"Speed: " + ennemi.speed, "stats");
						GUI.contentColor = new Color(1, 1, 1, 1 - 5 * Mathf.Abs(posY - 0.3f));
						GUI.Label(Game.MyRectP(0.05f, posY = posY + 0.03f, 0.8f, 0.1f), 
							"Life: " + ennemi.resist, "stats");
					}
				}
			}
		}
		
		// Bottom-left labels stack upward from y 670 in 40-unit steps; the name sits 80 units
		// above the difficulty label.
		int playersNowTop = 670;
		float progress = Game.instance.gameData.Score();
		GUI.contentColor = (Game.instance.gameData.pro_version) ? Color.red : Color.white;
		GUI.Label(Game.MyRect(10, playersNowTop, 200, 50), 
			Game.instance.playersNow.ToString() + " connected players.", "stats");
		GUI.Label(Game.MyRect(10, playersNowTop -= 40, 200, 50), 
			"Progress: " + progress.ToString("0.00%"), "stats");
		
		string str = string.Empty;
		// Any other difficulty leaves the label empty.
		switch (Game.instance.gameData.difficulty) {
			case GameData.DIFFICULTY.EASY: str = "Easy Mode"; break;
			case GameData.DIFFICULTY.NORMAL: str = "Normal Mode"; break;
			case GameData.DIFFICULTY.HARD: str = "Hard Mode"; break;
		}
		GUI.Label(Game.MyRect(10, playersNowTop -= 40, 200, 50), str, "stats");
		
		// Name
		if (askName) {
			// OK closes name editing, puts SETTINGS back and moves OK off the left edge.
			if (GUIInterface.IsClicked(MENU_OK)) {
				askName = false;
				GUIInterface.Move(MENU_SETTINGS, Game.MyRectP(0.45f, 0.6f, 0.5f, 0.08f));
				GUIInterface.Move(MENU_OK, Game.MyRectPSquare(-0.08f, 0.6f, 0.08f));
			}
			
			// Each frame writes the edited text, limited to 20 characters, straight into
			// gameData.name.
			Game.instance.gameData.name = GUI.TextField(Game.MyRectP(0.01f, 0.6f, 0.8f, 0.08f), Game.instance.gameData.name, 20, "box");
		} else {
			GUI.Label(Game.MyRect(10, playersNowTop -= 80, 200, 64), 
				Game.instance.gameData.name, "stats");
		}
	}
}
