/*
 * Draws the weapon-dock screen of the upgrade hub on Unity's immediate-mode GUI: the tabs, one
 * slot per dock, the DPS total and hint labels, all read from and written to the shared
 * Game.instance.gameData. Start registers the BACK and PLAY buttons with GUIInterface, OnGUI polls
 * them each frame, and Exit clears them again. Clicking a locked slot spends gold and raises
 * niv_docks, and clicking an active slot cycles its weapon type. IsUpgradeReady repeats the
 * slot-unlock test without drawing, so the other upgrade tabs can flag this one.
 */
using UnityEngine;

/// <summary>
/// Upgrade hub tab: buys extra weapon docks, cycles the weapon type of each active dock and shows
/// the summed DPS of the active docks.
/// </summary>
public class StateUpgradeMenu : StateProcess {
  /// <summary>
  /// Base dock price: a dock costs niv_docks squared times this, so 10000, 40000, 90000 and 160000
  /// for niv_docks 1 to 4.
  /// </summary>
  const int PRICE_DOCKS = 10000;

  /// <summary>
  /// Ids used with GUIInterface: registered in Start, polled in OnGUI with IsClicked, removed by
  /// ClearCurrent in Exit.
  /// </summary>
  const int MENU_BACK = 40;
  const int MENU_PLAY = 41;
  
  public StateUpgradeMenu () 
  {
    
  }
  
  // HUD INGAME
  public void Start() {
    GUIInterface.AddObject(MENU_BACK, Game.MyRect(20, 700, 210, 80), "BACK", GUIInterface.TRANSITION.LEFT, "button");
    GUIInterface.AddObject(MENU_PLAY, Game.MyRect(250, 700, 210, 80), "PLAY", GUIInterface.TRANSITION.RIGHT, "button");
  }

  /// <summary>
  /// Saves the score, hides the hub scenery, puts the main camera back on the go_initCamera pose
  /// and drops the registered buttons, so the next state starts from the initial view.
  /// </summary>
  public override void Exit() {
    Game.instance.SaveScore(false);

    Game.instance.rocherMenu.SetActive(false);
    Game.instance.go_upgradeMode.SetActive(false);
    Camera.main.transform.position = Game.instance.go_initCamera.transform.position;
    Camera.main.transform.rotation = Game.instance.go_initCamera.transform.rotation;

    GUIInterface.ClearCurrent();
  }
  
  public void Update() {
    // Escape writes gameData with Save before leaving, while the BACK button only changes the
    // state.
    if (Input.GetKeyDown(KeyCode.Escape)) {
      // on save
      Game.instance.gameData.Save();
      Game.instance.state = Game.State.CHOOSE_LEVEL;
    }
  }
    
  public void OnGUI() {
    GUI.skin = Game.instance.mySkin;
    GUI.DrawTexture(Game.MyRect(30,40,420,640), Game.instance.textureMenu);

    GUI.Label(Game.MyRect(240, 0, 240, 50), "$" + Game.instance.gameData.gold ,"score");

    if (GUIInterface.IsClicked(MENU_BACK)) {
      Game.instance.state = Game.State.CHOOSE_LEVEL;
    }

    GUI.contentColor = Color.yellow;
    if (GUIInterface.IsClicked(MENU_PLAY)) {
      Game.instance.state = Game.State.GAME;
    }
    GUI.contentColor = Color.white;

    if (StateUpgradeShip.IsUpgradeReady()) {
      // Petit effet
      Rect previous = Game.MyRect(45,49,50,50);
      // Pulse effect: Sin lies in [-1, 1] and C# % keeps the sign, so the factor runs from 0 to 2
      // and the margin from 0 to 8% of the width; at width 50 the icon shrinks by up to 4 on each
      // side.
      float tailleMarge = previous.width*0.04f*(Mathf.Sin(5*Time.time)%1 + 1);
      Rect newR = new Rect(previous.x + tailleMarge, previous.y + 2 + tailleMarge, previous.width - 2*tailleMarge, previous.height - 2*tailleMarge);
      GUI.DrawTexture(newR, Game.instance.texturePlus);
    }
    if(GUI.Button(Game.MyRect(35,40,130,72), "SHIP", "onglet")) {
      Game.instance.state = Game.State.UPGRADE_SHIP;
    }

    if (StateUpgradeWeapons.IsUpgradeReady()) {
      // Petit effet
      Rect previous = Game.MyRect(313,49,50,50);
      float tailleMarge = previous.width*0.04f*(Mathf.Sin(5*Time.time)%1 + 1);
      Rect newR = new Rect(previous.x + tailleMarge, previous.y + 2 + tailleMarge, previous.width - 2*tailleMarge, previous.height - 2*tailleMarge);
      GUI.DrawTexture(newR, Game.instance.texturePlus);
    }
    if(GUI.Button(Game.MyRect(310,40,130,72), "WEAPONS", "onglet")) {
      Game.instance.state = Game.State.UPGRADE_WEAPONS;
    }
    // This tab is the current one, so its button does nothing.
    if(GUI.Button(Game.MyRect(174,40,130,72), "MENU", "onglet_selected")) {
    }

    // Five docks, indexes 0 to 4, each with its own slot on the texture.
    ShowUpgradeFire(0, Game.MyRect(67,312,60,64));
    ShowUpgradeFire(1, Game.MyRect(129,241,60,64));
    ShowUpgradeFire(2, Game.MyRect(211,209,60,64));
    ShowUpgradeFire(3, Game.MyRect(298,233,60,64));
    ShowUpgradeFire(4, Game.MyRect(361,304,60,64));

    // DPS
    float dps = 0;
    // Sums damage divided by fire rate over the active docks, each at the upgrade levels of its
    // weapon type.
    for (int i = 0; i < Upgrades.MAX_DOCKS; ++i) {
      Fire.Type t = Game.instance.gameData.upgrades.niv_docksType[i];
      // fireObjects is indexed by weapon type, and niv_fire below is indexed by type as well, so
      // two docks holding the same type add the same damage and rate levels.
      Fire fire = (Fire)((GameObject)Game.instance.spaceshipScript.fireObjects[(int)t]).GetComponent(typeof(Fire));
      if (fire != null && Game.instance.gameData.upgrades.active[i]) {
        Upgrades.FIRE_UPGRADE upgr = Game.instance.gameData.upgrades.niv_fire[(int)t];
        // DPS
        dps += fire.GetDamages(upgr.niv_damages) / fire.GetFireRate(upgr.niv_firerate);
      }
    }
    GUI.Label(Game.MyRect(70,590, 300, 120), "DPS = " + dps.ToString("0.00"), "stats");

    // The first hint needs niv_docks 1, level 2 and dock 2 still on the dot type; only if that
    // fails is the second shown, when dock 3 is inactive and gold covers the first dock price.
    if ((Game.instance.gameData.upgrades.niv_docks == 1 && Game.instance.gameData.niv_level == 2 && Game.instance.gameData.upgrades.niv_docksType[2] == Fire.Type._0_FIRE_DOT)) {
      GUI.contentColor = Color.yellow;
      GUI.Label (Game.MyRectP(0.1f, 0.63f, 0.8f, 0.2f), "You can select\nnew weapon here!", "buttonInvert");
    } else if (!Game.instance.gameData.upgrades.active[3] && Game.instance.gameData.gold >= PRICE_DOCKS) {
      GUI.contentColor = Color.yellow;
      GUI.Label (Game.MyRectP(0.1f, 0.63f, 0.8f, 0.2f), "You can add\nnew weapon now!", "buttonInvert");
    }
  }

  /// <summary>
  /// True when the next dock to unlock is affordable; unlike ShowUpgradeFire it ignores godMode, so
  /// it checks gold only.
  /// </summary>
  public static bool IsUpgradeReady () {
    for (int i = 0; i < Upgrades.MAX_DOCKS; ++i) {
      if (!Game.instance.gameData.upgrades.active[i]) {
        // Docks unlock in a fixed order keyed by niv_docks: 1 opens dock 3, 2 opens dock 2, 3
        // opens dock 4 and 4 opens dock 2; only the inactive dock matching the current niv_docks
        // is offered.
        if ((Game.instance.gameData.upgrades.niv_docks == 1 && i == 3) || 
            (Game.instance.gameData.upgrades.niv_docks == 2 && i == 2) || 
            (Game.instance.gameData.upgrades.niv_docks == 3 && i == 4) ||
            (Game.instance.gameData.upgrades.niv_docks == 4 && i == 2)) {
          int price = Game.instance.gameData.upgrades.niv_docks*Game.instance.gameData.upgrades.niv_docks*PRICE_DOCKS;        
          if (Game.instance.gameData.gold >= price) {     
            return true;
          }
        }
      }
    }
    return false;
  }

  private void ShowUpgradeFire (int dock, Rect rect) {
    if (!Game.instance.gameData.upgrades.active[dock]) {
      if ((Game.instance.gameData.upgrades.niv_docks == 1 && dock == 3) || 
          (Game.instance.gameData.upgrades.niv_docks == 2 && dock == 2) || 
          (Game.instance.gameData.upgrades.niv_docks == 3 && dock == 4) ||
          (Game.instance.gameData.upgrades.niv_docks == 4 && dock == 2)) {
        int price = Game.instance.gameData.upgrades.niv_docks*Game.instance.gameData.upgrades.niv_docks*PRICE_DOCKS;
        string p = " $" + price;
        Rect rect2 = new Rect(rect.x-rect.width/2, rect.y-rect.width/2, rect.width*2, rect.height/2);
        // godMode lets the purchase go through even when the price exceeds the gold.
        if (price <= Game.instance.gameData.gold || Game.instance.gameData.godMode != 0) {
          GUI.contentColor = Color.yellow;
          GUI.Label(rect2, p, "statsCenter");
          Rect previous = rect;
          float tailleMarge = previous.width*0.04f*(Mathf.Sin(5*Time.time)%1 + 1);
          Rect newR = new Rect(previous.x + tailleMarge, previous.y + 2 + tailleMarge, previous.width - 2*tailleMarge, previous.height - 2*tailleMarge);
          if (GUI.Button(newR, Game.instance.texturePlus, new GUIStyle())) {
            Game.instance.gameData.gold -= price;
            // With godMode the price can exceed the gold, so the balance is clamped at zero.
            if (Game.instance.gameData.gold < 0) {
              Game.instance.gameData.gold = 0;
            }
            // Raising niv_docks moves the offer to the next dock in the unlock order.
            Game.instance.gameData.upgrades.niv_docks++;
            Game.instance.gameData.upgrades.UpdateUnactiveDocks();
          }
        } else {
          GUI.contentColor = Color.gray;
          GUI.Label(rect2, p, "statsCenter");
        }
      }
      return;
    }
    GUI.contentColor = Color.white;

    Fire.Type f = Game.instance.gameData.upgrades.niv_docksType[dock];
    Texture2D textureFire = Game.instance.spaceshipScript.fireTexture[(int)f];
    string style = "fire";
    // The button is drawn with no content and the weapon texture is drawn over it, so the texture
    // stays visible while the button still receives the click.
    bool b = GUI.Button(rect, string.Empty, style);
    GUI.DrawTexture(rect, textureFire);

    Fire.Type last = Game.instance.gameData.upgrades.LastUnlockedFire();
    if (b) {
      // Each click moves to the next weapon type; it wraps to the dot type after the last unlocked
      // type or at the last entry of fireObjects, so with types 0 to 2 unlocked a dock goes 0, 1,
      // 2, 0.
      if (Game.instance.gameData.upgrades.niv_docksType[dock] == last || (int)Game.instance.gameData.upgrades.niv_docksType[dock] >= Game.instance.spaceshipScript.fireObjects.Length-1) {
        Game.instance.gameData.upgrades.niv_docksType[dock] = Fire.Type._0_FIRE_DOT;
      } else { 
        Game.instance.gameData.upgrades.niv_docksType[dock]++;
      }
    }
  }
}
