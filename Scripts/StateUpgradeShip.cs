/*
 * Draws the ship-stat tab of the upgrade hub, where speed, size, bomb and shield levels are bought
 * with gold. FixedUpdate turns the ship model toward 0 or 180 degrees depending on
 * shownUpgradeFire. OnGUI draws the tabs, then either the end-of-game message, the bomb tip or the
 * purchase rows, which ShowUpgrade passes to Game.ShowUpgradeB along with the level cap.
 * IsUpgradeReady tells the other tabs whether any stat is affordable, and Exit saves, restores the
 * camera and ship angle, and clears the buttons registered in Start.
 */
using UnityEngine;

public class StateUpgradeShip : StateProcess {
  /// <summary>
  /// Base prices: a stat at level n costs n squared times its base, for example bomb level 3 costs
  /// 9 × 700 = 6300.
  /// </summary>
  const int PRICE_SPEED = 600;
  const int PRICE_SHIELD = 400;
  const int PRICE_BOMB = 700;
  const int PRICE_SIZE = 800;

  const int MENU_BACK = 40;
  const int MENU_PLAY = 41;

  /// <summary>
  /// Static, so the bomb tip flag outlives this state object; ShowUpgrade sets it and the OK button
  /// clears it.
  /// </summary>
  private static bool tutoSee = false;
  private static bool bombTutoSee = false;
  private static bool proAd;

  public StateUpgradeShip () 
  {
    
  }
  
  /// <summary>
  /// -1 turns the ship back toward 0 degrees; any other value turns it toward 180.
  /// </summary>
  int shownUpgradeFire;
  int level_tuto;
  float angle;
  bool tutoFire;

  // HUD INGAME
  public void Start() {
    GUIInterface.AddObject(MENU_BACK, Game.MyRect(20, 700, 210, 80), "BACK", GUIInterface.TRANSITION.LEFT, "button");
    GUIInterface.AddObject(MENU_PLAY, Game.MyRect(250, 700, 210, 80), "PLAY", GUIInterface.TRANSITION.RIGHT, "button");
  }
  
  public override void Exit() {
    shownUpgradeFire = -1;
    Game.instance.SaveScore(false);

    Game.instance.rocherMenu.SetActive(false);
    Game.instance.go_upgradeMode.SetActive(false);
    Camera.main.transform.position = Game.instance.go_initCamera.transform.position;
    Camera.main.transform.rotation = Game.instance.go_initCamera.transform.rotation;
    Game.instance.go_upgradeSpaceship.transform.localEulerAngles = Vector3.zero;

    GUIInterface.ClearCurrent();
  }
  
  // Regarde s'il ya des upgrades
  public static bool IsUpgradeReady () {
    // Uses a flat cap of 10 with pro_version and 9 without, with the same level gates as OnGUI:
    // size from level 2, bomb from 3, shield from 4, speed always.
    int max = Game.instance.gameData.pro_version ? 10 : 9;
    if (Game.instance.gameData.upgrades.niv_bomb < max && Game.instance.gameData.niv_level >= 3 &&
        Game.instance.gameData.gold >= Game.instance.gameData.upgrades.niv_bomb*Game.instance.gameData.upgrades.niv_bomb*PRICE_BOMB) {     
      return true;
    } else if (Game.instance.gameData.upgrades.niv_shield < max && Game.instance.gameData.niv_level >= 4 &&
        Game.instance.gameData.gold >= Game.instance.gameData.upgrades.niv_shield*Game.instance.gameData.upgrades.niv_shield*PRICE_SHIELD) {
      return true;
    } else if (Game.instance.gameData.upgrades.niv_size < max && Game.instance.gameData.niv_level >= 2 &&
        Game.instance.gameData.gold >= Game.instance.gameData.upgrades.niv_size*Game.instance.gameData.upgrades.niv_size*PRICE_SIZE) { 
      return true;
    } else if (Game.instance.gameData.upgrades.niv_speed < max && // speed
        Game.instance.gameData.gold >= Game.instance.gameData.upgrades.niv_speed*Game.instance.gameData.upgrades.niv_speed*PRICE_SPEED) {        
      return true;
    }
    return false;
  }
  
  public void Update() {
    // Retour au menu
    if (Input.GetKeyDown(KeyCode.Escape)) {
      // on save
      Game.instance.gameData.Save();
      Game.instance.state = Game.State.UPGRADE_MENU;
    }
  }  

  // vaisseau qui se tourne
  public void FixedUpdate() {
    // Rotation des vaisseaux
    if (shownUpgradeFire == -1) {
      // Eight degrees per fixed step, clamped at 0 here and at 180 in the other branch, so a full
      // turn takes about 23 steps.
      float r = Game.instance.go_upgradeSpaceship.transform.localEulerAngles.z-8;
      if (r <= 0) {
        r =0;
      }
      Game.instance.go_upgradeSpaceship.transform.localEulerAngles = new Vector3(0,0,r);
    } else {
      float r = Game.instance.go_upgradeSpaceship.transform.localEulerAngles.z+8;
      if (r >= 180) {
        r = 180;
      }
      Game.instance.go_upgradeSpaceship.transform.localEulerAngles = new Vector3(0,0,r);
    }
  }
  
  public void OnGUI() {
    // titre    
    GUI.skin = Game.instance.mySkin;
    GUI.DrawTexture(Game.MyRect(30,40,420,640), Game.instance.textureMenuShip);

    GUI.contentColor = Color.white;
    if (GUIInterface.IsClicked(MENU_BACK)) {
      Game.instance.state = Game.State.CHOOSE_LEVEL;
    }
    GUI.contentColor = Color.yellow;
    if (GUIInterface.IsClicked(MENU_PLAY)) {
      Game.instance.state = Game.State.GAME;
    }
    GUI.contentColor = Color.white;

    if(GUI.Button(Game.MyRect(35,40,130,72), "SHIP", "onglet_selected")) {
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
    // Flags the dock tab when a dock is affordable, as the dock tab flags this one.
    if (StateUpgradeMenu.IsUpgradeReady()) {
      // Petit effet
      Rect previous = Game.MyRect(180,49,50,50);
      float tailleMarge = previous.width*0.04f*(Mathf.Sin(5*Time.time)%1 + 1);
      Rect newR = new Rect(previous.x + tailleMarge, previous.y + 2 + tailleMarge, previous.width - 2*tailleMarge, previous.height - 2*tailleMarge);
      GUI.DrawTexture(newR, Game.instance.texturePlus);
    }
    if(GUI.Button(Game.MyRect(174,40,130,72), "MENU", "onglet")) {
      Game.instance.state = Game.State.UPGRADE_MENU;
    }

    // Level
    int niveau = Game.instance.spaceshipScript.current.niv_speed+
                 Game.instance.spaceshipScript.current.niv_bomb +
                 Game.instance.spaceshipScript.current.niv_size +
                 Game.instance.spaceshipScript.current.niv_shield;  

    // Game is done when, at level 4, every stat equals its row-4 cap; the column indexes are the
    // evol codes used by ShowUpgrade (bomb 0, shield 1, speed 3, size 4).
    if (Game.instance.gameData.niv_level == 4 && 
        Game.instance.gameData.upgrades.niv_bomb == Game.maxLevel[4,0] &&
        Game.instance.gameData.upgrades.niv_shield == Game.maxLevel[4,1] &&
        Game.instance.gameData.upgrades.niv_size == Game.maxLevel[4,4] &&
        Game.instance.gameData.upgrades.niv_speed == Game.maxLevel[4,3]) {
      GUI.contentColor = Color.yellow;
      GUI.Label(Game.MyRect(40, 200, 400, 500), "Congratulation!!\n\nYou have finished the game!\n");
      if (GUI.Button(Game.MyRect(40, 700, 400, 80), "OK")) {
        Game.instance.logEvent("GAME", "Finished", 1);
        // Moving niv_level off 4 makes this check fail on later frames, so the message shows once.
        Game.instance.gameData.niv_level = 11;
      }
      return;
    } else if (bombTutoSee) {
      GUI.contentColor = Color.white;
      GUI.Label(Game.MyRect(40, 200, 400, 500), "Use two fingers touch to launch the bomb\nduring the game!");
      if (GUI.Button(Game.MyRect(40, 700, 400, 80), "OK")) {        
        bombTutoSee = false;
      }
      return;
    } else {
      // Speed is always offered; the other rows appear at their level or with godMode equal to 1.
      ShowUpgrade(ref Game.instance.gameData.upgrades.niv_speed, 3, PRICE_SPEED, 
                  new Rect(50, 200, 350, 50));
      if (Game.instance.gameData.niv_level >= 2 || Game.instance.gameData.godMode == 1)
        ShowUpgrade(ref Game.instance.gameData.upgrades.niv_size, 4, PRICE_SIZE, 
                  new Rect(50, 300, 350, 50));
      if (Game.instance.gameData.niv_level >= 3 || Game.instance.gameData.godMode == 1)
        ShowUpgrade(ref Game.instance.gameData.upgrades.niv_bomb, 0, PRICE_BOMB, 
                  new Rect(50, 400, 350, 50));
      if (Game.instance.gameData.niv_level >= 4 || Game.instance.gameData.godMode == 1)
        ShowUpgrade(ref Game.instance.gameData.upgrades.niv_shield, 1, PRICE_SHIELD, 
                  new Rect(50, 500, 350, 50));
    }
    GUI.Label (Game.MyRect(240, 0, 240, 50), "$" + Game.instance.gameData.gold, "score");
  }
  
  // Affiche une upgrade
  private void ShowUpgrade (ref int myValue, int evol, int price, Rect rect) {
    // While tutoFire is set, no purchase rows are drawn.
    if (tutoFire) {
      return;
    }
    string name = "unknown";
    switch (evol) {
      case 0:
        name = "Bomb";
        break;
      case 1:
        name = "Shield";
        break;
      case 2:
        name = "Docks";
        break;
      case 3:
        name = "Speed";
        break;
      case 4:
        name = "Size";
        break;      
    }

    // Starts from the row-4 cap and, without pro_version, lowers it to 9; for instance a row-4
    // entry of 12 becomes 9.
    int max = Game.maxLevel[4, evol];
    if (!Game.instance.gameData.pro_version) {
      max = Mathf.Min(9, max);
    }

    // Below level 4 the cap for the current level replaces the value above, so the 9 limit applies
    // only from level 4.
    if (Game.instance.gameData.niv_level < 4) {
      max = Game.maxLevel[Game.instance.gameData.niv_level, evol];
    }

    if (Game.instance.ShowUpgradeB (ref myValue, max, name, price, rect)) {
      // When ShowUpgradeB reports a bomb purchase that leaves the value at 2, the bomb tip is
      // shown on the next frames.
      if (myValue == 2 && evol == 0) {
        bombTutoSee = true;
      }
    }
  }
}
