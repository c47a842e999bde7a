/*
 * A menu state that first asks a new player for a name and a difficulty, then shows a grid of
 * level buttons. Start registers four buttons with GUIInterface by id, and Exit clears them. Until
 * both a difficulty and a level above 0 exist, OnGUI shows only the name field and the difficulty
 * choice. Choosing a difficulty saves and starts the game at level 0. Afterwards a 5x4 grid shows
 * levels with stars: reached levels, or any level in god mode, open the upgrade menu for that
 * level.
 */
using UnityEngine;

public class StateChooseLevel :StateProcess {

	/// <summary>
	/// These ids are passed to GUIInterface.AddObject in Start and must match those queried with
	/// IsClicked.
	/// </summary>
	private const int MENU_EASY = 12;
	private const int MENU_NORMAL = 13;
	private const int MENU_HARD = 14;
	private const int MENU_BACK = 9;

	private bool buy = false;
	private int cost = 0;
	/// <summary>
	/// First level in the grid, clamped to 1 to 4 on each pass; at 1 the grid shows levels 1 to 20.
	/// </summary>
	int firstlevel = 1;

    /// <summary>
    /// Time of entry, passed as elapsed time to the star display.
    /// </summary>
    private float beginTime = 0;

    bool mWaitingForAuth = false;


	public StateChooseLevel() :base()
	{
	}

   
	public void Start ()
	{
		buy = false;

		GUIInterface.AddObject (MENU_EASY, Game.MyRect(40,425,400,64),"EASY", GUIInterface.TRANSITION.UP,"button");
		GUIInterface.AddObject (MENU_NORMAL, Game.MyRect(40,525,400,64),"NORMAL", GUIInterface.TRANSITION.UP,"button");
		GUIInterface.AddObject (MENU_HARD, Game.MyRect(40,625,400,64),"HARD", GUIInterface.TRANSITION.UP,"button");
        GUIInterface.AddObject(MENU_BACK, Game.MyRect(40,700,400,80),"BACK", GUIInterface.TRANSITION.BOTTOM, "button");

        beginTime = Time.time;
	}
    public override void Exit()
    {
        GUIInterface.ClearCurrent();
    }

	/// <summary>
	/// Escape returns to the main menu.
	/// </summary>
	public void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
		{
			Game.instance.state = Game.State.MENU;
		}
	}


	public void OnGUI () {
		GUI.skin = Game.instance.mySkin;

        if (Game.instance.gameData.difficulty == GameData.DIFFICULTY.NOT_SET || Game.instance.gameData.niv_level == 0)
		{
            GUI.contentColor = Color.white;
            // Shows the wait text until loading is flagged done or GetLoadingProgress reaches 1.
            if (!Level.loaded && Level.GetLoadingProgress() < 1)
            {
                GUI.Label(Game.MyRect(40, 200, 400, 500), "Please Wait...");
                return;
            }

			GUI.Label (Game.MyRect(50,75,400,64), "Choose Your name");
			
            if (Game.instance.gameData.name == string.Empty)
            {
                // The gray hint is drawn in the same rect as the text field, so it shows only
                // while the name is empty.
                GUI.contentColor = Color.gray;
				GUI.Label (Game.MyRect(40,150,400,64), "Set player name", "button");
			}
			else
			{
				GUI.contentColor = Color.white;
			}
            // The text field limits input to 20 characters.
            Game.instance.gameData.name = GUI.TextField(Game.MyRect(40, 150, 400, 64), Game.instance.gameData.name, 20, "button");
            if (this.name.Length > 20)
            {
                this.name = this.name.Substring(0, 20);
            }
            // The difficulty buttons appear only once a name is entered.
            if (Game.instance.gameData.name == string.Empty)
            {
                return;
            }
			
			GUI.Label (Game.MyRect(50,350,400,500), "Choose your difficulty");
			
			if (GUIInterface.IsClicked (MENU_EASY))
			{
                Game.instance.gameData.difficulty = GameData.DIFFICULTY.EASY;
			    // Saving here persists the chosen difficulty and name before play begins at level
			    // 0; the analytics event is sent only when the helper instance exists.
			    Game.instance.spaceshipScript.current_level = 0;
                Game.instance.gameData.Save();
                Game.instance.state = Game.State.GAME;
                if (GoogleAnalyticsHelper.instance)
                {
                    GoogleAnalyticsHelper.LogEvent(string.Empty, "Difficulty", "Easy", string.Empty, 0);
                }
			}
			
			if (GUIInterface.IsClicked (MENU_NORMAL))
			{
                Game.instance.gameData.difficulty = GameData.DIFFICULTY.NORMAL;
                Game.instance.spaceshipScript.current_level = 0;
                Game.instance.gameData.Save();
                Game.instance.state = Game.State.GAME;
                if (GoogleAnalyticsHelper.instance)
                {
                    GoogleAnalyticsHelper.LogEvent(string.Empty, "Difficulty", "Normal", string.Empty, 0);
                }
			}
			
			if (GUIInterface.IsClicked (MENU_HARD))
			{
                Game.instance.gameData.difficulty = GameData.DIFFICULTY.HARD;
                Game.instance.spaceshipScript.current_level = 0;
                Game.instance.gameData.Save();
                Game.instance.state = Game.State.GAME;
                if (GoogleAnalyticsHelper.instance)
                {
                    GoogleAnalyticsHelper.LogEvent(string.Empty, "Difficulty", "Hard", string.Empty, 0);
                }
			}
			
			// Returning keeps the level grid hidden during first-time setup.
			return;
		}
		
		

        if (GUIInterface.IsClicked(MENU_BACK))
		{
			Game.instance.state = Game.State.MENU;
		}

		GUI.Label (Game.MyRect(240,0,240,50),"$"+Game.instance.gameData.gold,"score");
		GUI.Label (Game.MyRect(240,0,240,50),"$"+Game.instance.gameData.gold,"score");
		firstlevel = Mathf.Clamp (firstlevel, 1, 4 );

        GUI.contentColor = Color.white;

		for (int ligne = 0; ligne < 5; ligne++)
		{
			for (int colonne = 0; colonne < 4; colonne++)
			{
                // Level number for the cell: row 2, column 3, with firstlevel 1 gives 12.
                int v = ligne * 4 + colonne + firstlevel;
				// While loading, a cell shows only if its level is below the whole number of
				// loaded levels: with progress 7.3, levels up to 6 show. The break ends only the
				// current row.
				if (!Level.loaded && (int)Level.GetLoadingProgress() <= v)
                {
				    break;
                }
                Rect r = Game.MyRect(50 + 100 * colonne, 100 + ligne * 120, 80, 80);

			    // Levels up to niv_level have been reached and are selectable.
			    if (Game.instance.gameData.niv_level >= v)
			    {
				
				    // On the level currently reached, odd numbers show a small fire icon at index
				    // (v + 1) / 2; v = 5 uses index 3, and only if that index exists.
				    if (Game.instance.gameData.niv_level == v && (v + 1) / 2 < Game.instance.spaceshipScript.fireTexture.Length )
				    {
				        if (v % 2 == 1)
				        {
							GUI.DrawTexture(Game.MyRect(110 + 100 * colonne, 160 + ligne * 120, 16, 16), Game.instance.spaceshipScript.fireTexture[(v + 1) / 2]);
				        }
				    }

					int vScore = Game.instance.gameData.niv_score[v];

                    GUI.contentColor = Color.yellow;
                    Game.instance.OnGUIShowStars(vScore, Game.MyRect(50 + 100 * colonne, 180 + ligne * 120, 80, 20), Time.time - beginTime);
                    GUI.contentColor = Color.white;

                    // The level currently reached is drawn inverted to mark it.
                    string style = Game.instance.gameData.niv_level == v ? "buttonInvert" : "button";
                    if (GUI.Button(r, v.ToString(), style)) {
                        AudioInterface.instance.PlayFX(AudioInterface.FX.LASER1);
						// Returning after the state change stops the remaining buttons from being
						// drawn on this pass.
						Game.instance.spaceshipScript.current_level = v;
					    Game.instance.state = Game.State.UPGRADE_MENU;
						return;
				    }
			    }
                else if(Game.instance.gameData.godMode == 1)
			    {
                    GUI.contentColor = Color.gray;
                    if ((v + 1) / 2 < Game.instance.spaceshipScript.fireTexture.Length && v % 2 == 1)
				    {
						GUI.DrawTexture(Game.MyRect(110 + 100 * colonne, 160 + ligne * 120, 16, 16), Game.instance.spaceshipScript.fireTexture[(v + 1) / 2]);
				    }

                    if (GUI.Button(r, v.ToString(), "buttonInvert"))
				    {
                        if (Game.instance.gameData.godMode == 1)
					    {
					    	Game.instance.spaceshipScript.current_level = v;
						    Game.instance.state = Game.State.UPGRADE_MENU;
					    }
					    else
					    {
						    Game.instance.SetToast("X", 1, Color.white);
					    }
					    return;
				    }
			    }
			}
		}

	}
}
