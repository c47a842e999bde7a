/*
 * Runs one play session of the current level. Start resets the ship, camera, skybox, music and
 * counters. FixedUpdate then drives camera blending, enemy spawning, the end-of-level and death
 * checks and the life bar, and OnGUI draws the HUD from the same fields. Scripted levels read
 * their Level.levels text one line per spawn tick, each character being a column on the top spawn
 * line or a command. Level 20 skips the script and spawns at a random, slowly rising rate. Each
 * ending this class triggers sets Game.instance.state to VICTORY, with gameData.score holding the
 * result, or -1 after a death outside level 20.
 */
using UnityEngine;

public class StateGame : StateProcess
{
    /// <summary>
    /// These are reset in Start and read by UpdateScore. When the end-of-level deadline passes, any
    /// rocks still present are added to the missed count.
    /// </summary>
    public static int scoredNbRocherMissed = 0;
    public static int scoredDamages = 0;
    float rocherRate;
    public float rocherPopRate=1.0f;

    float apparitionRate;
    Texture2D textureLife = null;
    /// <summary>
    /// Starts at -1 so the first FixedUpdate sees a change and builds the bar texture, unless life
    /// itself is exactly -1.
    /// </summary>
    float oldLife = -1.0f;

    /// <summary>
    /// Life shown by the HUD bar, moved 1/20 of the way toward the real life each fixed step.
    /// </summary>
    float currentLife;
    /// <summary>
    /// Zero while the ship lives; after a death it holds the Time.time, 1.5 s later, at which the
    /// session ends.
    /// </summary>
    float askVictory;
    /// <summary>
    /// Script text of the current level; currentChar is the index of the next character to read and
    /// also feeds the progress percentage in OnGUI.
    /// </summary>
    string level = null;
    int currentChar;
    int oldScore;

    enum State
    {
        PLAYING,
        WAITING_BOSS,
        FIGHTING_BOSS,
    }
    State state;

    /// <summary>
    /// Zero when inactive; otherwise a Time.time deadline, set 30 s after the script runs out, that
    /// FixedUpdate uses to end the level.
    /// </summary>
    public static float checkVictory;
    int scoring;
    int nextBossStep = 2000;
    bool checkBestScore = true;

	public StateGame()
	{
	}

	public void Start()
	{
        AudioInterface.instance.StopMusique();

        Game.instance.go_spaceship.SetActive(true);
        Camera.main.transform.position = Game.instance.go_initCamera.transform.position;
        Camera.main.transform.rotation = Game.instance.go_initCamera.transform.rotation;
        // The modulo wraps levels past the skybox count, e.g. level 11 with 4 skyboxes uses index
        // 3.
        RenderSettings.skybox = Game.instance.skyboxList[Game.instance.spaceshipScript.current_level%Game.instance.skyboxList.Length];

        state = State.PLAYING;
        checkBestScore = true;

        rocherRate = 0.0f;
        rocherPopRate = 1.0f;
        apparitionRate = 0.05f;

        level = Level.levels[Game.instance.spaceshipScript.current_level];
        currentChar = 0;

        scoredNbRocherMissed = 0;
        scoredDamages = 0;

        askVictory = 0.0f;
        scoring = 0;

        oldScore = Game.instance.gameData.niv_score[Game.instance.spaceshipScript.current_level];
        Game.instance.gameData.score = -1;
        rocherPopRate = 0.7f;
        Game.instance.speed = 1.0f;
        cameraLerp = 0f;

        // Only level 20, which skips the script and scores by survival, and level 11 change these
        // defaults.
        switch (Game.instance.spaceshipScript.current_level)
        {
            case 0: break;
            case 1: break;
            case 2: break;
            case 20: Game.instance.speed = 2.0f; break;
            case 11: cameraLerp = 1; break;
        }

        GameObject[] options = GameObject.FindGameObjectsWithTag("Option");
        foreach (GameObject go in options)
        {
            if (go != null)
            {
                GameObject.Destroy(go);
            }
        }

        checkVictory = 0.0f;

        // timer restarts at zero and eases toward the difficulty factor in FixedUpdate, so early
        // spawn gaps sit at their one-second cap.
        Game.instance.timer = 0.0f;
        Game.instance.spaceshipScript.Init();

        AudioInterface.instance.PlayMusique(AudioInterface.Musique.GAME);

        for (int i = 0; i < Upgrades.MAX_DOCKS; i++)
        {
            if (Game.instance.spaceshipScript.current.active[i])
            {
                GoogleAnalyticsHelper.LogEvent(string.Empty, "Fire", Game.instance.spaceshipScript.current.niv_docksType[i].ToString(), string.Empty, 0);
            }
        }                                
	}

    /// <summary>
    /// Weighted pick: a roll in [0, 100.1) is reduced by each option's probaToPop, from index 1 on,
    /// until it falls below one. For example, weights 30 and 50 with a roll of 45 give 15 &lt; 50,
    /// so index 2. Entries without an Option component keep the roll; if no weight is reached,
    /// index 0 is returned.
    /// </summary>
    public static UnityEngine.Object GetGoodOption()
    {
        float proba = UnityEngine.Random.Range(0.0f, 100.1f);

        UnityEngine.Object ennemiRetour = Game.instance.options[0];
        for (int i=1;i<Game.instance.options.Length;i++)
        {
            Option optionScript = (Option) ((GameObject) Game.instance.options[i]).GetComponent(typeof(Option));
            if (optionScript == null)
                continue;

            if (proba < optionScript.probaToPop)
            {
                ennemiRetour = Game.instance.options[i];
                break;
            }
            else
            {
                proba -= optionScript.probaToPop;
            }
        }
        return ennemiRetour;
    }

    public static UnityEngine.Object GetGoodEnnemi()
    {
        Rocher.Type k = StateGame.GetGoodEnnemiType();
        return Game.instance.GetEnnemiPrefab(k);
    }


    /// <summary>
    /// Same weighted walk over the types from ROCHER_0_MEDUSE up to but not including
    /// ROCHER_UNUSED, with ROCHER_0_MEDUSE as the fallback when the weights sum below the roll.
    /// </summary>
    public static Rocher.Type GetGoodEnnemiType()
    {
        float proba = UnityEngine.Random.Range(0.0f, 100.1f);

        for (Rocher.Type i = Rocher.Type.ROCHER_0_MEDUSE; i < Rocher.Type.ROCHER_UNUSED; ++i)
        {
            UnityEngine.Object ennemi = Game.instance.GetEnnemiPrefab(i);
            Rocher rocherScript = (Rocher) ((GameObject) ennemi).GetComponent(typeof(Rocher));
            if (rocherScript == null)
                continue;

            if (proba < rocherScript.probaToPop)
            {
                return i;
            }
            else
            {
                proba -= rocherScript.probaToPop;
            }
        }

        return Rocher.Type.ROCHER_0_MEDUSE;
    }

    void PopEnnemi() 
    {
        UnityEngine.Object obj = GetGoodEnnemi();
        if (obj != null)
        {
            // Spawns at a random point on the segment between the two top spawn markers, parented
            // to World so it moves with it.
            Vector3 pos = Vector3.Lerp(Game.instance.popZoneUp[0].transform.position, Game.instance.popZoneUp[1].transform.position, UnityEngine.Random.value);
            GameObject go = (GameObject) GameObject.Instantiate(obj, pos, World.instance.transform.rotation);
            go.transform.parent = World.instance.transform;
            go.transform.Rotate(Vector3.up, 180);
            Rocher r = (Rocher) go.GetComponent(typeof(Rocher));
            if (r != null)
            {
                // Enemies grow with survival time: scoring 2000 gives scale 1.5, multiplying
                // resist, damage and size.
                float scale = 1.0f+(scoring/4000.0f);
                r.resist *= scale;
                r.damage *= scale;
                go.transform.localScale *= scale;
            }
        }
    }

    void CheckPopRocher() 
    {
        // Called once per fixed step in level 20. The spawn chance starts at 0.05 and gains
        // 0.00005 per call, so after 1000 calls it is 0.1 and speed has risen by 0.5.
        if (UnityEngine.Random.value<apparitionRate)
        {
            PopEnnemi();
        }

        apparitionRate += 0.00005f;
        Game.instance.speed += 0.0005f;
    }

	public override void Exit()
	{
        Game.instance.go_spaceship.SetActive(false);
        Camera.main.fieldOfView = 60f;
        AudioInterface.instance.PlayMusique(AudioInterface.Musique.OFF);
	}

    float cameraLerp;


    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            cameraLerp = 1.0f-cameraLerp;
        }

        // cameraLerp is taken from the negated y of guiOrientation every frame; FixedUpdate blends
        // the two game camera poses and the 60 to 90 field of view by it.
        cameraLerp = -Game.instance.guiOrientation.y;

        World.instance.speed = Game.instance.speed*2.5f;
    }

    /// <summary>
    /// Turns a level-script character into a number. '0' to '9' give 0 to 9, and after the 7
    /// skipped codes 'A' gives 10, up to 'K' giving 20. Characters below '0', such as a space, give
    /// negatives.
    /// </summary>
    int GetIntFromChar(char c)
    {
        int v = (int) c-48;
        if (v>9)
        {
            v -= 7;
        }
        return v;
    }

    enum POP_POSITION
    {
        UP=0, LEFT, RIGHT, BOTTOM
    }
    
    public void FixedUpdate()
    {
        float currentPosition;

        char lastChar;

        float difficultyLerp = 1.0f;
        switch (Game.instance.gameData.difficulty)
        {
            case GameData.DIFFICULTY.EASY : difficultyLerp = 0.9f; break;
            case GameData.DIFFICULTY.NORMAL : difficultyLerp = 1.0f; break;
            case GameData.DIFFICULTY.HARD : difficultyLerp = 1.1f; break;
        }
        // Exponential moving average: each step moves timer 1% of the way toward 0.9, 1.0 or 1.1
        // by difficulty, reaching about 63% of it after 100 steps.
        Game.instance.timer = (99 * Game.instance.timer + difficultyLerp)  /100;


        Vector3 cam_pos = Vector3.Lerp(Game.instance.go_posCameraGame1.transform.position, Game.instance.go_posCameraGame2.transform.position, cameraLerp);
        Quaternion cam_rot = Quaternion.Lerp(Game.instance.go_posCameraGame1.transform.rotation, Game.instance.go_posCameraGame2.transform.rotation, cameraLerp);
        Camera.main.fieldOfView = Mathf.Lerp(60.0f, 90.0f, cameraLerp);

        // Position moves a tenth of the way toward the target each step for a smoothed follow,
        // while rotation snaps.
        Camera.main.transform.position = (cam_pos + Camera.main.transform.position*9)/10;
        Camera.main.transform.rotation = cam_rot;

        // While the deadline is set, the level ends as soon as no object tagged Rocher remains.
        if (StateGame.checkVictory > 0.0f)
        {
            int countRocher = 0;
            GameObject[] rochers = GameObject.FindGameObjectsWithTag("Rocher");
            foreach(GameObject r in rochers)
            if (r!=null)
                {
                    countRocher++;
                }
            
            if (countRocher==0)
            {
                Game.instance.state = Game.State.VICTORY;
                StateGame.checkVictory = 0.0f;
            }

            // Also entered in the same step after the branch above zeroes checkVictory, with no
            // rocks to add; otherwise it ends the level once the 30 s run out. Outside level 10,
            // leftover rocks count as missed and the score is recomputed.
            if (StateGame.checkVictory < Time.time)
            {
                if (Game.instance.spaceshipScript.current_level != 10)
                {
                    StateGame.scoredNbRocherMissed+= countRocher;
                    UpdateScore();
                }

                Game.instance.state = Game.State.VICTORY;
                StateGame.checkVictory = 0.0f;
            }
        }

        // Scales the ship's local y by 0.8 each step, pulling it back toward 0.
        Game.instance.go_spaceship.transform.localPosition = new Vector3(Game.instance.go_spaceship.transform.localPosition.x, Game.instance.go_spaceship.transform.localPosition.y*0.8f, Game.instance.go_spaceship.transform.localPosition.z);
        
        if (Game.instance.spaceshipScript.current_level != 20)
        {
            if (Time.time > rocherRate && Game.instance.spaceshipScript.life > 0f)
            {
                UpdateScore();

                if (level != null && currentChar < level.Length)
                {
                    // Each character moves 0.1 along the top spawn line, so the n-th character of
                    // a line spawns at 0.1·n. For example, '3' in the third column puts an enemy
                    // of type value 4 at 0.3.
                    currentPosition = 0;

                    // One line is read per tick; its newline ends the loop and is consumed.
                    while (currentChar < level.Length && (lastChar = level[currentChar++]) != '\n')
                    {
                        if (currentChar == 9)
                        {
                            currentPosition += 0.4f;
                        }
                        else
                        {
                            currentPosition += 0.1f;
                            // '#' skips the rest of the line, including its newline, after which
                            // the outer loop continues with the next line in the same tick.
                            if (lastChar == '#')
                            {
                                while (currentChar < level.Length && lastChar != '\n')
                                {
                                    lastChar = level[currentChar++];
                                }
                            }
                            else if (lastChar == '!') // Option
                            {
                                // The following character indexes Game.instance.options, and the
                                // pickup spawns one step further along, at currentPosition + 0.1.
                                lastChar = level[currentChar++];

                                UnityEngine.Object prefab = Game.instance.options[GetIntFromChar(lastChar)];
                                currentPosition += 0.1f;
                                PopObj(prefab, currentPosition, POP_POSITION.UP);
                            }
                            else if (lastChar == '>') // From RIGHT
                            {
                                lastChar = level[currentChar++];

                                UnityEngine.Object prefab = Game.instance.GetEnnemiPrefab((Rocher.Type)(GetIntFromChar(lastChar)+1));
                                PopObj(prefab, currentPosition, POP_POSITION.RIGHT);
                            }
                            else if (lastChar == '<') // From LEFT
                            {
                                lastChar = level[currentChar++];

                                UnityEngine.Object prefab = Game.instance.GetEnnemiPrefab((Rocher.Type)(GetIntFromChar(lastChar)+1));
                                PopObj(prefab, currentPosition, POP_POSITION.LEFT);
                            }
                            else if (lastChar == '*') // Boss
                            {
                                // Each '*' doubles the scale: "*3" gives 2, "**3" gives 4. Only
                                // resist and damage use it; the size is always doubled.
                                float scale = 1.0f;
                                while (currentChar < level.Length && (lastChar == '*'))
                                {
                                    lastChar = level[currentChar++];
                                    scale *= 2.0f;
                                }
                                UnityEngine.Object prefab = Game.instance.GetEnnemiPrefab((Rocher.Type)(GetIntFromChar(lastChar)+1));
                                currentPosition += 0.1f;
                                GameObject bossObj = PopObj(prefab, currentPosition, POP_POSITION.UP);
                                Rocher bossScript = (Rocher) bossObj.GetComponent(typeof(Rocher));
                                bossScript.resist *= scale;
                                bossScript.damage *= scale;
                                bossObj.transform.localScale *= 2f;
                            }
                            else if (lastChar == ':')
                            {
                                lastChar = level[currentChar++];
                                string s = string.Empty;
                                while (currentChar < level.Length && (lastChar != '\n'))
                                {
                                    s+=lastChar;
                                    lastChar = level[currentChar++];
                                }
                                string[] splitParam = s.ToLower().Split('=');
                                if (splitParam.Length==2)
                                {
                                    switch (splitParam[0])
                                    {
                                        case "vitesse": 
                                        // int.Parse throws on a non-integer value. Within 2 to
                                        // 100, speed is the value divided by 4, e.g. vitesse=8
                                        // gives 2.0.
                                        int newSpeed = int.Parse(splitParam[1]);
                                        if (newSpeed>1 && newSpeed<=100)
                                        {
                                            Game.instance.speed = newSpeed/4f;
                                        }
                                        else
                                        {
                                            Debug.LogWarning("Vitesse out of Range: '"+splitParam[0]+"="+splitParam[1]+"'");
                                        }
                                            break;
                                        case "poprate":
                                        float newPopRate = float.Parse(splitParam[1]);
                                        if (newPopRate>0f && newPopRate<=10f)
                                        {
                                            rocherPopRate = newPopRate;
                                        }
                                        else
                                        {
                                            Debug.LogWarning("poprate out of Range: '"+splitParam[0]+"="+splitParam[1]+"'");
                                        }
                                        break;
                                        default:
                                        Debug.LogWarning("Invalid param: '"+splitParam[0]+"="+splitParam[1]+"'");
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Digits and letters up to 'K' spawn enemy type v+1 from the top;
                                // anything else, such as a space, leaves the column empty.
                                int v = GetIntFromChar(lastChar);
                                if (v<0 || v>20) continue; // next char

                                UnityEngine.Object prefab = Game.instance.GetEnnemiPrefab((Rocher.Type)(v+1));
                                PopObj(prefab, currentPosition, POP_POSITION.UP);
                            }
                        }
                    }
                }
                else if (StateGame.checkVictory <= 0.0f)
                {
                    // Once the script is exhausted or missing, the 30 s deadline is armed once;
                    // later ticks leave it alone.
                    StateGame.checkVictory = Time.time+30;
                }
                // The next tick comes after min(1, 0.9/(speed·timer)) s. Speed 1 with timer 1
                // gives 0.9 s and speed 2 gives 0.45 s; a near-zero timer hits the 1 s cap.
                rocherRate = Time.time + Mathf.Min(1.0f, (0.9f * (1.0f/(Game.instance.speed*Game.instance.timer))));
            }
        }
        else if (state== State.PLAYING)
        {
            scoring++;
            if (scoring%1000==0)
            {
                Game.instance.gameData.score = (scoring/1000);
                // Once the score beats the saved best, the toast repeats at every further 1000
                // steps.
                if (oldScore<Game.instance.gameData.score)
                {
                    Game.instance.SetToast("BEST SCORE: "+Game.instance.gameData.score, 2.0f, Color.white);
                }
            }
            CheckPopRocher();
        }
        
        if (askVictory <= 0.0f)
        {
            // The first fixed step with negative life spawns the explosion, shows the toast and
            // schedules the end 1.5 s later.
            if (Game.instance.spaceshipScript.life < 0.0f)
            {
                GameObject obj = (GameObject) GameObject.Instantiate(Game.instance.spaceshipScript.bomb, Game.instance.go_spaceship.transform.position, Quaternion.identity);
                TouchSense.instance.playBuiltinEffect(75);
                GameObject.Destroy(obj, 2.0f);

                Game.instance.SetToast("---- Ship destroyed ---", 1.0f, Color.red);
                askVictory = Time.time + 1.5f;
            }
        }
        else
        {
            Game.instance.spaceshipScript.Explode();
            if (Time.time > askVictory)
            {
                // A death ends a scripted level with -1; in level 20 the survival score is kept.
                if (Game.instance.spaceshipScript.life < 0.0f && Game.instance.spaceshipScript.current_level != 20)
                {
                    Game.instance.gameData.score = -1;
                }
                Game.instance.state = Game.State.VICTORY;
            }
        }

        if (Game.instance.spaceshipScript.life != oldLife)
        {
            if (textureLife == null)
                textureLife = new Texture2D(1,  1);
            // The 1x1 texture is recoloured only when life changes: red is 1 - life and green is
            // life, so 1 is green, 0.5 olive and 0 red.
            textureLife.SetPixel(0, 0, new Color(1-Game.instance.spaceshipScript.life, Game.instance.spaceshipScript.life, 0));
            textureLife.Apply();
            oldLife = Game.instance.spaceshipScript.life;
        }
        currentLife=(Game.instance.spaceshipScript.life+19*currentLife)/20;
    }

    /// <summary>
    /// Stars start at 2 minus damages, gain 2 with no misses or 1 under 10, then lose 2 on EASY or
    /// 1 on NORMAL, floored at 0. For example, 1 damage and 3 misses on NORMAL give 1. A dead ship
    /// scores -1.
    /// </summary>
    void UpdateScore()
    {
        if (Game.instance.spaceshipScript.life <= 0.0f)
        {
            Game.instance.gameData.score = -1;
            return;
        }

        Game.instance.gameData.score = 2-scoredDamages;

        if (StateGame.scoredNbRocherMissed==0)
        {
            Game.instance.gameData.score += 2;
        }
        else if (StateGame.scoredNbRocherMissed<10)
        {
            Game.instance.gameData.score += 1;
        }

        switch (Game.instance.gameData.difficulty)
        {
            case GameData.DIFFICULTY.EASY : Game.instance.gameData.score -= 2; break;
            case GameData.DIFFICULTY.NORMAL : Game.instance.gameData.score -= 1; break;
        }

        if (Game.instance.gameData.score < 0)
        {
            Game.instance.gameData.score = 0;
        }
    }

    /// <summary>
    /// Instantiates a prefab at a spawn marker and parents it to World. RIGHT and LEFT use the side
    /// markers turned by 90 and -90 degrees; every other position uses a lerp point on the top
    /// segment turned by 180.
    /// </summary>
    GameObject PopObj(UnityEngine.Object rocherPrefab, float lerp, POP_POSITION pos)
    {
        Vector3 ref_pos;

        float angle = 180;
        switch (pos)
        {
            case POP_POSITION.RIGHT :
                ref_pos = Game.instance.popZoneSide[0].transform.position;
                angle = 90;
                break;
            case POP_POSITION.LEFT :
                ref_pos = Game.instance.popZoneSide[1].transform.position;
                angle = -90;
                break;
            default:
                ref_pos = Vector3.Lerp(Game.instance.popZoneUp[0].transform.position, Game.instance.popZoneUp[1].transform.position, lerp);
                break;
        }

            GameObject go = (GameObject) GameObject.Instantiate(rocherPrefab, ref_pos, World.instance.transform.rotation);
            go.transform.parent = World.instance.transform;
            go.transform.Rotate(Vector3.up, angle);
            go.transform.parent = World.instance.transform;
        return go;
    }

    public void OnGUI()
    {
        GUI.skin = Game.instance.mySkin;

        if (Game.instance.gameData.godMode==1)
        {
            // Debug end: scores the run as it stands and goes straight to VICTORY.
            if (GUI.Button(Game.MyRect(400, 100, 80, 80), "End"))
            {
                UpdateScore();
                Game.instance.state = Game.State.VICTORY;
                StateGame.checkVictory = 0.0f;
            }
            GUI.Label(Game.MyRect(400, 100, 80, 80), Game.instance.speed.ToString());
        }

        if (textureLife != null)
        {
            float height = 4.0f;

            // The bar doubles to 8 units while the eased value lags the real life by more than
            // 0.05.
            if ( Mathf.Abs(currentLife - Game.instance.spaceshipScript.life)>0.05f)
            {
                height = 8.0f;
            }


            GUI.DrawTexture(Game.MyRect(0, 52-height/2, 480f * currentLife, height), textureLife);
        }

        if (Game.instance.spaceshipScript.current_level == 0)
        {
            GUI.contentColor = Color.green;
            GUI.Label(Game.MyRect(0, 0, 300, 50), "Tutorial Mode");
            GUI.contentColor = Color.white;
        }
        else if (Game.instance.spaceshipScript.current_level == 20)
        {
            GUI.contentColor = Color.yellow;
            GUI.Label(Game.MyRect(0, 0, 300, 50), scoring.ToString());
            GUI.contentColor = Color.white;
        }
        else
        {
            GUI.Label(Game.MyRect(0, 0, 60, 40), Game.instance.spaceshipScript.current_level.ToString());
            // Stars start further right for higher levels, 25 per ten levels, e.g. level 15 gives
            // 25·2 = 50.
            int diff = Game.instance.spaceshipScript.current_level/10+1;
            int i = 0;
            for (;i<Game.instance.gameData.score;i++)
            {
                GUI.DrawTexture(Game.MyRect(25 * diff + 32 * i, 0, 32, 32), Game.instance.textureStar);
            }
            if (level != null) GUI.Label(Game.MyRect(32*i+25*diff+20, 0, 200, 50), (100 * currentChar / level.Length).ToString()+"%");
        }

        for (int i=0;i<Game.instance.spaceshipScript.bombRemaining;i++)
        {
            GUI.DrawTexture(Game.MyRect(i*30, 53, 30, 30), Game.instance.textureBomb);
        }

        GUI.Label(Game.MyRect(200, 0, 280, 60), "$"+Game.instance.gameData.gold, "score");
    }
}
