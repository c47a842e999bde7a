/*
 * Draws the weapons upgrade screen, where each unlocked weapon has a power row and a fire-rate row
 * that can be bought with gold. Start registers the BACK and PLAY buttons by id, OnGUI polls them
 * and draws the tabs and a scrolling list of weapons, and Exit saves and clears the GUI registry.
 * Update turns touch drags into a scroll speed that FixedUpdate applies and damps, so scrolling
 * keeps moving briefly after the finger stops. Each purchase goes through ShowUpgradeX, which
 * changes the weapon's level in place through a ref parameter.
 */
using System;
using UnityEngine;

public class StateUpgradeWeapons : StateProcess {
	private const int PRICE_FIRERATE = 550;
	private const int PRICE_DAMAGES = 500;
	public enum STATE {NORMAL, CANONS, MECA};
	
	const int MENU_BACK = 40;
	const int MENU_PLAY = 41;
	static bool tutoSee = false;
	static bool bombTutoSee = false;
	static bool proAd = false;
	
	public STATE state;
	Vector2 scrollPosition = Vector2.zero;
	int level_tuto;
	float pas;
	float angle;
	bool tutoFire;
	
	public StateUpgradeWeapons() {}
	
	public void Start() { 
		state = STATE.NORMAL;
		// The ids 40 and 41 must match what OnGUI passes to GUIInterface.IsClicked; Exit's
		// ClearCurrent removes these objects again.
		GUIInterface.AddObject( MENU_BACK, Game.MyRect(20, 700, 210, 80), "BACK", GUIInterface.TRANSITION.LEFT, "button");
		GUIInterface.AddObject( MENU_PLAY, Game.MyRect(250, 700, 210, 80), "PLAY", GUIInterface.TRANSITION.RIGHT, "button");
	
	}
	
	public override void Exit() {
		Game.instance.SaveScore(false);
		GUIInterface.ClearCurrent();
	}
	
	public void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Game.instance.gameData.Save();
			
			Game.instance.state = Game.State.UPGRADE_MENU;
		}
		// Only the first touch is read, and only while it moves; pas keeps its last value until
		// FixedUpdate damps it.
		if (Input.touchCount != 0) {
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved) {
				pas = touch.deltaPosition.y;
			}
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Game.instance.state = Game.State.UPGRADE_MENU;
		}
	}
	
	/// <summary>
	/// True when any unlocked weapon has a power or fire-rate level below the cap of the rows below
	/// (9, or 10 with the pro version) that current gold can pay for, using the same price formula.
	/// </summary>
	public static bool IsUpgradeReady() {
		int full = Game.instance.gameData.pro_version ? 10 : 9;
		for(Fire.Type i = Game.instance.gameData.upgrades.LastUnlockedFire(), k = Fire.Type._0_FIRE_DOT; k <= i; k++) {
			int nivDamages = Game.instance.gameData.upgrades.niv_fire[(int)k].niv_damages;
			// The base price grows with the weapon's index up to six times; for weapon index 2 at
			// power level 3, factor is 500*3 = 1500 and the price is 3*3*1500 = 13500.
			int factor = PRICE_DAMAGES * Mathf.Min(6, (int)k + 1);
			int price = nivDamages * nivDamages * factor;
			if (nivDamages < full && Game.instance.gameData.gold >= price) {
				return true;
			}
			
			int nivFirerate = Game.instance.gameData.upgrades.niv_fire[(int)k].niv_firerate;
			factor = PRICE_FIRERATE * Mathf.Min(6, (int)k + 1);
			price = nivFirerate * nivFirerate * factor;
			
			if (nivFirerate < full && Game.instance.gameData.gold >= price) {
				return true;
			}
		}
		return false;
	}

	public void FixedUpdate() { 
		// Each fixed step keeps 90% of the speed, so a drag fades out over a few dozen steps
		// instead of stopping at once.
		pas *= 0.9f;
	
		scrollPosition.y += pas * Time.fixedDeltaTime * 150;

	}

	public void OnGUI() {
		GUI.skin = Game.instance.mySkin;
	
	    GUI.DrawTexture(Game.MyRect(30, 40, 420, 640), Game.instance.textureMenuWeapons);
		
		GUI.contentColor = Color.white;
		
		GUI.Label(Game.MyRect(240, 0, 240, 50), "$" + Game.instance.gameData.gold, "score"); 

				
		if (GUIInterface.IsClicked(MENU_BACK)) {
			Game.instance.state = Game.State.CHOOSE_LEVEL;
		}
	
		GUI.contentColor = Color.yellow;
	    if (GUIInterface.IsClicked(MENU_PLAY)) {
			Game.instance.state = Game.State.GAME;
		}
		
		GUI.contentColor = Color.white;
		
		if (StateUpgradeShip.IsUpgradeReady()) {
			Rect r = Game.MyRect(45, 49, 50, 50);
			// The sine remainder stays between 0 and 2, so d swings between 0 and 8% of the width
			// (up to 4 pixels for a 50-wide icon), making the plus icon pulse.
			float d = r.width * 0.04f * (Mathf.Sin(5.0f * Time.time) % 1 + 1);
			Rect r2 = new Rect(r.x + d, r.y + 2 + d, r.width - 2 * d, r.height - 2 * d);
			GUI.DrawTexture(r2, Game.instance.texturePlus);
		}
		
		if (GUI.Button(Game.MyRect(35, 40, 130, 72), "SHIP", "onglet")) {
			Game.instance.state = Game.State.UPGRADE_SHIP;
		}
		if (GUI.Button(Game.MyRect(310, 40, 130, 72), "WEAPONS", "onglet_selected")) {
			Game.instance.state = Game.State.UPGRADE_WEAPONS;
		}
		
		Fire.Type lastType = Game.instance.gameData.upgrades.LastUnlockedFire();
		
		if (StateUpgradeMenu.IsUpgradeReady()) {
			Rect r = Game.MyRect(180, 49, 50, 50);
			float d = r.width * 0.04f * (Mathf.Sin(5.0f * Time.time) % 1 + 1);
			Rect r2 = new Rect(r.x + d, r.y + 2 + d, r.width - 2 * d, r.height - 2 * d);
			GUI.DrawTexture(r2, Game.instance.texturePlus);
		}
		
		if (GUI.Button(Game.MyRect(174, 40, 130, 72), "MENU", "onglet")) {
			Game.instance.state = Game.State.UPGRADE_MENU;
		}
		// Each weapon row uses 50 + 40 = 90 units of height, so the content height is a 50-unit
		// header plus 90 per unlocked weapon.
		scrollPosition = 
				GUI.BeginScrollView(Game.MyRect(31, 120, 418, 540), 
				scrollPosition, Game.MyRect(0, 0, 400, 50 + ((int)lastType+1)*90));
		GUI.DrawTexture(Game.MyRect(30, 10, 20, 20), Game.instance.textureRed);
		GUI.Label(Game.MyRect(55, 10, 200, 20), "Power", "stats");
		
		GUI.DrawTexture(Game.MyRect(220, 10, 20, 20), Game.instance.textureBlue);
		GUI.Label(Game.MyRect(245, 10, 200, 20), "Fire rate", "stats");
		float y = 0;
		
		for(Fire.Type k = Fire.Type._0_FIRE_DOT; k <= lastType; k++) {

			// Removes the first eight characters of the enum name, so "_0_FIRE_DOT" becomes "dot".
			string fireName = k.ToString().Substring(8).ToLower();
			// The y += 50 inside the call moves to the next row before the icon and background are
			// drawn; the fire-rate row then adds another 40.
			GUI.DrawTexture(Game.MyRect(0, 5 + (y += 50), 60, 80), Game.instance.spaceshipScript.fireTexture[(int)k], ScaleMode.ScaleToFit);
			
			 
			GUI.DrawTexture(Game.MyRect(0, y, 420, 80), Game.instance.textureWhite);
			
			// The cap passed as maxValue matches the full level that ShowUpgradeX and
			// IsUpgradeReady use.
			int evol = 9;
			if (Game.instance.gameData.pro_version) {
				evol = 10;
			}
			this.ShowUpgradeX(ref Game.instance.gameData.upgrades.niv_fire[(int)k].niv_damages, evol, "P", PRICE_DAMAGES * Mathf.Min(6, (int)k + 1), Game.MyRect(60, y, 340, 40));
			this.ShowUpgradeX(ref Game.instance.gameData.upgrades.niv_fire[(int)k].niv_firerate, evol, "F", PRICE_FIRERATE * Mathf.Min(6, (int)k + 1), Game.MyRect(60, y += 40, 340, 40));
		}
		GUI.EndScrollView();
		
	}
	
    /// <summary>
    /// The evol argument picks both the display name and the column of Game.maxLevel, and the row
    /// is the player's niv_level, capped at 4.
    /// </summary>
    void ShowUpgrade(ref int myValue, int evol, int price, Rect rect) {
		if (tutoFire) {
			return;
		}
		String nom = "unknown";
		switch(evol) {
		case 0:
			nom = "Bomb";break;
		case 1:
			nom = "Shield";break;
		case 2:
			nom = "Docks";break;
		case 3:
			nom = "Speed";break;
		case 4:
			nom = "Size";break;
		}
		int max = Game.maxLevel[4, evol];
		if (Game.instance.gameData.niv_level < 4) {
			max = Game.maxLevel[Game.instance.gameData.niv_level, evol];
		}
		// ShowUpgradeB returns true after a purchase; reaching Bomb level 2 marks the bomb
		// tutorial as seen, and any Docks purchase refreshes the inactive docks.
		if (Game.instance.ShowUpgradeB(ref myValue, max, nom, price, rect)) {
			if (myValue == 2 && nom == "Bomb") {
				bombTutoSee = true;
			}
			if (nom == "Docks") {
				Game.instance.gameData.upgrades.UpdateUnactiveDocks();
			}
		}
    }

    /// <summary>
    /// Draws one bar of level segments with its price and returns true only on the frame a purchase
    /// is made.
    /// </summary>
    public bool ShowUpgradeX(ref int myValue, int maxValue, string texte, int price, Rect rect) {            
		// The price is the square of the current level times the base price, so level 0 is free
		// and level 4 at base 500 costs 8000.
		int factor = myValue * myValue * price;       

        string prix = " $" + factor;
		bool texture = texte == "P";
		GUI.BeginGroup(new Rect(rect.x, rect.y, rect.width, rect.height)); 
		// Power bars sit lower in their 40-unit rect (at 3/8 of its height) than fire-rate bars
		// (at 1/8).
		float height = texture ? rect.height * 3.0f / 8.0f : rect.height * 1.0f / 8.0f;

		float sx = rect.width / 25.0f;
		// For a 340-by-40 rect, fixW is 340*0.75 - 40 = 215; with 9 levels each segment slot is
		// about 23.9 units wide.
		float fixW = (rect.width) * 0.75f - rect.height;
		
		int full = Game.instance.gameData.pro_version ? 10 : 9;
		
        if (myValue >= full) {
			GUI.contentColor = Color.white;
			prix = string.Empty;
		} else if (myValue >= maxValue) {
			prix = string.Empty;
			GUI.contentColor = Color.grey;
		} else if (Game.instance.gameData.gold < factor && Game.instance.gameData.godMode == 0) {
            GUI.contentColor = Color.grey;
        } else {               
			// The plus icon and yellow text appear only when the level is below the caps and the
			// gold, or godMode, allows buying.
			float d = rect.width * 0.01f * (Mathf.Sin(5.0f * Time.time) % 1 + 1);
			GUI.DrawTexture(new Rect(sx + fixW + d, d, rect.height - 2 * d, rect.height - 2 * d), Game.instance.texturePlus);
            GUI.contentColor = Color.yellow;
		}		
		GUI.Label(new Rect(0, height, sx, rect.height / 2), string.Empty, "stats"); 
		float pad = fixW / maxValue;
		for(int i = 0; i < myValue; i++) {
			GUI.DrawTexture(new Rect(pad * i + sx, height, pad * 0.8f, rect.height / 2), texture ? Game.instance.textureRed : Game.instance.textureBlue);
		}
		GUI.Label(new Rect(0, height, rect.width, rect.height / 2),  prix, "statsRight");
        if (GUI.Button(new Rect(0, 0, rect.width, rect.height), string.Empty , new GUIStyle())) {
            // A nonzero godMode skips both the cap check and the gold check.
            if (myValue >= maxValue && Game.instance.gameData.godMode == 0) {
                Game.instance.SetToast("Level Locked!", 1, Color.yellow);
            } else if (Game.instance.gameData.gold < factor && Game.instance.gameData.godMode == 0) {
                Game.instance.SetToast("Insuffisant funds!", 1, Color.yellow);
            } else {
                Game.instance.gameData.gold -= factor;
                // Keeps gold from going negative when godMode allows a purchase that costs more
                // than the player has.
                if (Game.instance.gameData.gold < 0) {
                    Game.instance.gameData.gold = 0;
                }
                if (myValue < maxValue) {
					myValue++;
                } else {
					// This is reached only in godMode at the cap, and it wraps the level back to
					// 1.
					myValue = 1;
				}
				// This closes the group opened above before the early return, keeping BeginGroup
				// and EndGroup balanced.
				GUI.EndGroup();
                return true;
            }
        }
		GUI.EndGroup();
		return false;
    }
	
	void ShowUpgrade(Fire.Type fireType, Rect rect) {
		GUI.BeginGroup(new Rect(rect.x, rect.y, rect.width, rect.height)); 
		GUI.EndGroup();
	}
	
	
}
