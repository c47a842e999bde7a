/*
 * Holds the player's progress and settings (gold, per-level scores, kill counts, difficulty,
 * options and upgrades) and persists them through PlayerPrefs. The constructor creates the
 * Upgrades object before calling Reset, because Reset calls upgrades.Init. Load reads back the
 * keys that Save writes, but only when the stored API version equals versionAPI; otherwise every
 * field keeps its in-memory value. Score folds levels, upgrades and level scores into a completion
 * ratio.
 */
using UnityEngine;

public class GameData
{
    public enum DIFFICULTY
    {
        EASY = 0,
        NORMAL = 1,
        HARD = 2,
        NOT_SET = 3
    }

    /// <summary>
    /// Load returns at once when the stored value differs from this one, so saves written under
    /// another value are not read.
    /// </summary>
    public const int versionAPI = 6;
    /// <summary>
    /// Slots 0 to 20; Score reads only slots 1 to 20.
    /// </summary>
    public const int NB_SCORES = 21;
    public int versionLVL;

    private int _gold;

    public int score = 0;
    public int[] niv_score = new int[NB_SCORES];
    public int bestScore = 0;
    public string bestScoreName;
    public int[] nb_kills = new int[16];

    public string name;
    public DIFFICULTY difficulty = DIFFICULTY.NOT_SET;
    public bool audio = true;
    public bool autofire = false;
    public bool autoRotate = false;
    public bool pro_version = false;

    public int niv_level = 0;
    public int lowDevice = 0;
    public int godMode = 0;

    public Upgrades upgrades;

    public GameData()
    {
        // Must come before Reset, which calls upgrades.Init.
        upgrades = new Upgrades();

        Reset();

        lowDevice = 0;
        audio = true;
        autofire = false;
        autoRotate = false;
        pro_version = false;
    }

    /// <summary>
    /// Any assignment, including +=, is capped at 1,000,000: adding 5,000 to 998,000 stores
    /// 1,000,000. Values below zero are not capped.
    /// </summary>
    public int gold
    {
        get { return _gold; }
        set
        {
            _gold = value;
            if (_gold > 1000000)
            {
                _gold = 1000000;
            }
        }
    }

    /// <summary>
    /// Clears progress only; audio, autofire, autoRotate, pro_version, lowDevice, bestScoreName and
    /// versionLVL keep their values.
    /// </summary>
    public void Reset()
    {
        score = 0;
        bestScore = 0;
        name = string.Empty;
        niv_level = 0;
        difficulty = DIFFICULTY.NOT_SET;
        gold = 0;
        godMode = 0;
        for (int k = 0; k < NB_SCORES; k++)
        {
            niv_score[k] = 0;
        }

        for (int i = 0; i < 16; i++)
        {
            nb_kills[i] = 0;
        }

        upgrades.Init();
    }

    public void Load()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so with no save the check compares 0 to
        // 6 and Load reads nothing.
        int versionStored = PlayerPrefs.GetInt("versionAPI");
        if (versionStored != versionAPI)
        {
            return;
        }

        versionLVL = PlayerPrefs.GetInt("versionLVL");

        gold = PlayerPrefs.GetInt("gold");
        name = PlayerPrefs.GetString("name");
        lowDevice = PlayerPrefs.GetInt("lowDevice");
        difficulty = (DIFFICULTY)PlayerPrefs.GetInt("difficulty");
        bestScore = PlayerPrefs.GetInt("bestScore");

        niv_level = PlayerPrefs.GetInt("niv_level");

        bestScoreName = PlayerPrefs.GetString("bestScoreName");

        // The count comes from the save; Save always writes NB_SCORES here, which matches the
        // array length.
        int nb_score = PlayerPrefs.GetInt("nbScore");
        for (int i = 0; i < nb_score; i++)
        {
            niv_score[i] = PlayerPrefs.GetInt("niv_score" + i);
        }

        int nb_kill = PlayerPrefs.GetInt("nb_kill");
        for (int i = 0; i < nb_kill; i++)
        {
            nb_kills[i] = PlayerPrefs.GetInt("nb_kills" + i);
        }

        // Booleans are stored as 1 or 0; any other stored value reads as false.
        audio = PlayerPrefs.GetInt("audio") == 1;
        autofire = PlayerPrefs.GetInt("autofire") == 1;
        autoRotate = PlayerPrefs.GetInt("autoRotate") == 1;
        pro_version = PlayerPrefs.GetInt("pro_version") == 1;

        upgrades.Load();
    }

    public void Save()
    {
        PlayerPrefs.SetInt("versionAPI", versionAPI);
        PlayerPrefs.SetInt("versionLVL", versionLVL);

        PlayerPrefs.SetInt("gold", gold);
        PlayerPrefs.SetInt("niv_level", niv_level);
        PlayerPrefs.SetString("name", name);
        PlayerPrefs.SetInt("lowDevice", lowDevice);
        PlayerPrefs.SetInt("difficulty", (int)difficulty);
        PlayerPrefs.SetInt("bestScore", bestScore);
        PlayerPrefs.SetString("bestScoreName", bestScoreName);

        // The count is written so that Load knows how many indexed entries to read back.
        PlayerPrefs.SetInt("nbScore", NB_SCORES);
        for (int i = 0; i < NB_SCORES; i++)
        {
            PlayerPrefs.SetInt("niv_score" + i, niv_score[i]);
        }

        PlayerPrefs.SetInt("nb_kill", 16);
        for (int i = 0; i < 16; i++)
        {
            PlayerPrefs.SetInt("nb_kills" + i, nb_kills[i]);
        }

        PlayerPrefs.SetInt("audio", audio ? 1 : 0);
        PlayerPrefs.SetInt("autofire", autofire ? 1 : 0);
        PlayerPrefs.SetInt("autoRotate", autoRotate ? 1 : 0);

        PlayerPrefs.SetInt("pro_version", pro_version ? 1 : 0);

        upgrades.Save();

        // Writes the preferences set above to storage.
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Each term adds progress to value and its ceiling to max. Upgrades are counted from level 1,
    /// and each level score adds 2, 3 or 4 to max for EASY, NORMAL or HARD. Traced for NORMAL: max
    /// = 21 + 9+4+9+9+9 + 11*18 + 20*3 = 319. EASY gives 299 and HARD 339. NOT_SET adds nothing per
    /// level, giving 259.
    /// </summary>
    public float Score()
    {
        int value = 0;
        int max = 0;

        value += niv_level;
        max += NB_SCORES;

        // Subtracting 1 makes an upgrade still at level 1 add nothing.
        value += upgrades.niv_bomb - 1;
        max += 9;

        value += upgrades.niv_docks - 1;
        max += 4;

        value += upgrades.niv_shield - 1;
        max += 9;

        value += upgrades.niv_size - 1;
        max += 9;

        value += upgrades.niv_speed - 1;
        max += 9;

        for (int niv = 0; niv < 11; niv++)
        {
            value += upgrades.niv_fire[niv].niv_damages - 1;
            max += 9;

            value += upgrades.niv_fire[niv].niv_firerate - 1;
            max += 9;
        }

        for (int niv = 1; niv < NB_SCORES; niv++)
        {
            value += niv_score[niv];
            switch (difficulty)
            {
                case DIFFICULTY.EASY:
                    max += 2;
                    break;
                case DIFFICULTY.NORMAL:
                    max += 3;
                    break;
                case DIFFICULTY.HARD:
                    max += 4;
                    break;
            }
        }

        // max is at least 259, so the division never divides by zero; the cast makes it a float
        // division.
        return (float)value / max;
    }

}
