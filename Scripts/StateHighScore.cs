/*
 * Shows a scrollable high score table split into EASY, NORMAL and HARD tabs. Start reads the
 * scores and registers the back and tab buttons. Update stores the latest vertical swipe delta,
 * and FixedUpdate turns it into decaying scroll momentum while re-adding the tabs with the
 * selected style. OnGUI handles button clicks, draws a background chosen by the tab, and draws the
 * local filtered list. SetDifficulty keeps that local list in step with Game.instance.scoreList
 * whenever a tab is clicked or entries first appear.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// High score table with one tab per difficulty. It shows Game.instance.scoreList filtered to the
/// selected tab.
/// </summary>
public class StateHighScore : StateProcess
{
    /// <summary>
    /// IsClicked later looks up these same ids to tell which button was pressed.
    /// </summary>
    const int MENU_BACK 				= 9;

    const int MENU_EASY 				= 20;
    const int MENU_NORMAL 				= 21;
    const int MENU_HARD 				= 22;

    GameData.DIFFICULTY difficulty;
    /// <summary>
    /// Holds only the ScorePlayer entries of the current tab. OnGUI numbers rows by their index
    /// here, so a rank is a position within the filtered list.
    /// </summary>
    ArrayList scoreList = new ArrayList();

    public StateHighScore()
    {
    }

    public void Start()
    {
        Game.instance.ReadScore();
        difficulty = Game.instance.gameData.difficulty;
        // An unset difficulty opens the NORMAL tab.
        if (difficulty == GameData.DIFFICULTY.NOT_SET)
        {
            difficulty = GameData.DIFFICULTY.NORMAL;
        }

        GUIInterface.AddObject(MENU_BACK,		Game.MyRect(20, 700, 440, 80), "BACK", GUIInterface.TRANSITION.BOTTOM, "button");
        // The tabs start with empty labels and the UP transition; FixedUpdate adds the same ids
        // again with the tab names and tab styles.
        GUIInterface.AddObject(MENU_EASY,		Game.MyRect(35, 40, 130, 72), string.Empty, GUIInterface.TRANSITION.UP, "button");
        GUIInterface.AddObject(MENU_NORMAL,		Game.MyRect(174, 40, 130, 72), string.Empty, GUIInterface.TRANSITION.UP, "button");
        GUIInterface.AddObject(MENU_HARD,		Game.MyRect(310, 40, 130, 72), string.Empty, GUIInterface.TRANSITION.UP, "button");
    }

    /// <summary>
    /// Rebuilds the filtered list from the shared list; the order of the shared list is kept.
    /// </summary>
    public void SetDifficulty(GameData.DIFFICULTY _difficulty)
    {
        difficulty = _difficulty;
        // Clearing first means a second click on the same tab does not duplicate rows.
        scoreList.Clear();

        for (int i=0 ;i<Game.instance.scoreList.Count;i++)
        {
            Game.ScorePlayer sp = (Game.ScorePlayer) Game.instance.scoreList[i];
            if (sp.difficulty == difficulty)
            {
                scoreList.Add(sp);
            }
        }
    }

	float pas;
	public Vector2 scrollPosition = Vector2.zero;

    public void Update()
    {
        if (Input.touchCount !=0)
        {
            Touch tou0 = Input.GetTouch(0);
            if (tou0.phase == TouchPhase.Moved)
            {
                // Only the latest move delta is kept, not a running sum; FixedUpdate then shrinks
                // it.
                pas = tou0.deltaPosition.y;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Game.instance.state = Game.State.MENU;
        }
    }

    public override void Exit()
    {
        GUIInterface.ClearCurrent();
    }

    /// <summary>
    /// Momentum scroll: the last swipe delta decays 10% per step. Tabs are re-added every step so
    /// the selected one gets its highlight style.
    /// </summary>
    public void FixedUpdate()
    {
        pas = pas*0.9f;
        // For example, with a fixedDeltaTime of 0.02, a swipe delta of 10 becomes 9 after decay
        // and moves the view by 9 × 0.02 × 150 = 27.
        scrollPosition.y += pas * Time.fixedDeltaTime * 150;

        GUIInterface.AddObject(MENU_EASY,		Game.MyRect(35, 40, 130, 72), "EASY", GUIInterface.TRANSITION.FIXE, difficulty==GameData.DIFFICULTY.EASY?"onglet_selected":"onglet");
        GUIInterface.AddObject(MENU_NORMAL,		Game.MyRect(174, 40, 130, 72), "NORMAL", GUIInterface.TRANSITION.FIXE, difficulty==GameData.DIFFICULTY.NORMAL?"onglet_selected":"onglet");
        GUIInterface.AddObject(MENU_HARD,		Game.MyRect(310, 40, 130, 72), "HARD", GUIInterface.TRANSITION.FIXE, difficulty==GameData.DIFFICULTY.HARD?"onglet_selected":"onglet");
    }

    public void OnGUI()
    {
        GUI.skin = Game.instance.mySkin;

        // The centre texture stays in use for NORMAL; EASY and HARD swap in other textures.
        Texture2D tex = Game.instance.textureMenuCenter;
        switch (difficulty)
        {
            case GameData.DIFFICULTY.EASY : tex = Game.instance.textureMenuShip; break;
            case GameData.DIFFICULTY.HARD : tex = Game.instance.textureMenuWeapons; break;
        }

        GUI.DrawTexture(Game.MyRect(30, 40, 420, 640), tex);

        if (GUIInterface.IsClicked (MENU_BACK))
        {
            Game.instance.state = Game.State.MENU;
        }

        // Scores may still be loading after ReadScore; the list is filtered the first time entries
        // appear. An empty filter retries every frame.
        if (Game.instance.scoreList!=null && Game.instance.scoreList.Count>0 && scoreList.Count==0)
        {
            SetDifficulty(difficulty);
        }

        GUI.contentColor = Color.white;

        if (GUIInterface.IsClicked(MENU_EASY))
        {
            SetDifficulty(GameData.DIFFICULTY.EASY);
        }

        if (GUIInterface.IsClicked(MENU_NORMAL))
        {
            SetDifficulty(GameData.DIFFICULTY.NORMAL);
        }

        if (GUIInterface.IsClicked(MENU_HARD))
        {
            SetDifficulty(GameData.DIFFICULTY.HARD);
        }

        GUI.contentColor = Color.red;
        GUI.contentColor = Color.white;

            if (scoreList!=null)
            {
                // The content height is 10 plus 50 per row. For example, 12 rows give 610, which
                // is taller than the 540 view, so scrolling is needed.
                scrollPosition = GUI.BeginScrollView (Game.MyRect(36, 120, 412, 540), scrollPosition, Game.MyRect(0, 0, 394, 10 + scoreList.Count * 50));

                for (int i=0;i<scoreList.Count;i++)
                {
                    Game.ScorePlayer sp = (Game.ScorePlayer)scoreList[i];

                    // Rows recorded on this device are drawn in red.
                    if (sp.id == SystemInfo.deviceUniqueIdentifier)
                    {
                        GUI.contentColor =  Color.red;
                    }
                    else
                    {
                        GUI.contentColor =  Color.white;
                    }
                    // The rank shown is i+1, so the first row reads 1.
                    GUI.Label(Game.MyRect(0, i*50, 60, 70),(i+1).ToString(), "stats");
                    GUI.Label(Game.MyRect(60, i*50, 120, 70),sp.score, "stats");
                    GUI.Label(Game.MyRect(180, i*50, 260, 70),sp.name, "stats");

                }
                GUI.EndScrollView();
            }
    }
}
