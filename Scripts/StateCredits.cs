/*
 * Shows the credits screen with a back button to Game.State.REGLAGES, which Escape also reaches.
 * It hides a tap gesture that toggles god mode. While god mode is on, the GUI pass shows engine
 * and device details in place of the credits.
 */
using UnityEngine;

public class StateCredits : StateProcess
{
    /// <summary>
    /// Counts qualifying taps. While it is below 5, a new tap must land right of the previous one;
    /// from 5 on, it must land left. Any other tap, including one at the same x, resets it to 0.
    /// </summary>
    int sequence;
    Vector2 oldPosition;
    const int MENU_BACK 				= 9;

    public StateCredits()
    {
    }

    public void Start()
    {
        // Starting at zero lets almost any first tap count as a rightward step.
        oldPosition = Vector2.zero;
        GUIInterface.AddObject(MENU_BACK,		Game.MyRect(40, 700, 400, 80), "BACK", GUIInterface.TRANSITION.BOTTOM, "button");
    }
	
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Game.instance.state = Game.State.REGLAGES;
        }

        if (Input.touchCount !=0)
        {
            // A frame with more than one touch resets the run before touch 0 is examined.
            if (Input.touchCount>1) sequence = 0;

            Touch tou0 = Input.GetTouch(0);
            if (tou0.phase == TouchPhase.Began)
            {
                Vector2 newpos = tou0.position; 

                if (sequence<5)
                {
                    if (newpos.x>oldPosition.x) sequence++;
                    else sequence = 0;
                }
                else
                {
                    if (newpos.x<oldPosition.x) sequence++;
                    else sequence = 0;
                }

                // The tenth qualifying tap flips godMode, turning 0 into 1 and 1 into 0, and
                // restarts the count.
                if (sequence == 10)
                {
                    Game.instance.gameData.godMode = 1-Game.instance.gameData.godMode;
                    sequence = 0;
                }

                oldPosition = newpos;
            }
        }
    }

    public void OnGUIGod()
    {
        int height = 50;
        // Each label pre-increments height by 50, so the six rows sit at y 100 through 350.
        GUI.Label(Game.MyRect(0, height+=50, 480, 50), "Screen: "+DisplayMetricsUtil.GetResolutionType().ToString());
        GUI.Label(Game.MyRect(0, height+=50, 480, 50), "Platform: "+Application.platform);
        GUI.Label(Game.MyRect(0, height+=50, 480, 50), "UnityVersion: "+Application.unityVersion);
        GUI.Label(Game.MyRect(0, height+=50, 480, 50), "DeviceModel: "+SystemInfo.deviceModel);
        GUI.Label(Game.MyRect(0, height+=50, 480, 50), "DeviceName: "+SystemInfo.deviceName);
        GUI.Label(Game.MyRect(0, height+=50, 480, 50), "SystemMemorySize: "+SystemInfo.systemMemorySize);
    }

    public override void Exit()
    {
        GUIInterface.ClearCurrent();
    }

    public void OnGUI()
    {
        GUI.skin = Game.instance.mySkin;
        GUI.contentColor = Color.white;

        if (GUIInterface.IsClicked(MENU_BACK))
        {
            Game.instance.state = Game.State.REGLAGES;
        }

        if (Game.instance.gameData.godMode== 1)
        {
            OnGUIGod();
            return;
        }

        GUI.DrawTexture(Game.MyRect(67, 50, 350, 49), Game.instance.textureTitle);

        GUI.Label(Game.MyRect(40, 150, 400, 500), "- Developer -\n  Jane Roe\n\n- 3D -\n  John Doe\n\n- Audio -\n  Alex Smith"); 

        GUI.contentColor = Color.grey;
        GUI.Label(Game.MyRect(250, 640, 230, 70), "Version "+CurrentBundleVersion.version,  "statsRight");
        GUI.Label(Game.MyRect(0, 640, 230, 70), CurrentBundleVersion.compileTime,  "stats");
    }
}
