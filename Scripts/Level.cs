/*
 * Fills the static levels array with the texts of levels 0 to 20 as a coroutine. It first
 * downloads a version number; if that number equals the saved versionLVL, it reads cached copies.
 * Otherwise it downloads each level and writes it to persistentDataPath. After the first failed
 * request, every remaining level comes from that cache, or from a built-in Resources asset.
 * GetLoadingProgress reads the shared avancement counter and the current request while loading
 * runs, and loaded turns true at the end.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class Level
{
    const int NB_LEVELS = 20;
    /// <summary>
    /// Index of the level being loaded; it reaches 21 when all levels are done.
    /// </summary>
    static int avancement = 0;
    private static WWW levelWWW = null;
    /// <summary>
    /// NB_LEVELS + 1 slots because levels are numbered 0 to 20.
    /// </summary>
    public static string[] levels = new string[NB_LEVELS + 1];
    public static bool loaded = false;

    /// <summary>
    /// Returns completed levels plus the fraction of the current request: with 3 levels done and
    /// the fourth at 40%, it returns 3.4. Once avancement passes 20, it returns 21.
    /// </summary>
    public static float GetLoadingProgress()
    {
        if (levelWWW == null || avancement > NB_LEVELS)
            return avancement;
        return avancement + levelWWW.progress;
    }


    public static IEnumerator LoadAllLevels()
    {
        levelWWW = new WWW("http://www.gamelevels.example/deathship/levels/version.txt");
        yield return levelWWW;

        int versionLVL = 0;
        bool forceLocal = false;
        if (levelWWW.error == null)
        {
            string lvlStr = levelWWW.text;
            // A text that is not a number counts as an empty one: versionLVL stays 0.
            if (int.TryParse(lvlStr, out versionLVL))
            {
                // A matching version means the cached files are current, so nothing more is
                // downloaded.
                if (versionLVL == Game.instance.gameData.versionLVL)
                {
                    Debug.Log("versionLVL == Game.instance.gameData.versionLVL");
                    LoadFromLocal();
                    yield break;
                }
            }

        }
        else
        {
            // Without the version file, no level download is attempted and every level is read
            // locally.
            forceLocal = true;
        }

		avancement = 0;
		while (avancement <= NB_LEVELS)
		{
			// ToString("00") pads to two digits, so level 7 becomes "level07.txt".
			string filename = "level" + avancement.ToString("00") + ".txt";

            if (!forceLocal)
            {
                levelWWW = new WWW("http://www.gamelevels.example/deathship/levels/" + filename);
                yield return levelWWW;
            }

            if (!forceLocal && levelWWW.error == null)
            {
                levels[avancement] = levelWWW.text;
                StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/" + filename, false);
                sw.Write(levels[avancement]);
                sw.Close();
            }
            else
            {
                if (!forceLocal)
                    Debug.LogError(filename + " : " + levelWWW.error);
                // After one failure, the remaining levels skip the download.
                forceLocal = true;

                if (File.Exists(Application.persistentDataPath + "/" + filename))
                {
                    StreamReader sr = new StreamReader(Application.persistentDataPath + "/" + filename);
                    levels[avancement] = sr.ReadToEnd();
                    sr.Close();
                }
                else
                {
                    // The built-in asset has the same name without the ".txt" extension.
                    TextAsset txt = (TextAsset)Resources.Load("level" + avancement.ToString("00"), typeof(TextAsset));
                    levels[avancement] = txt.text;
                }
            }

			avancement++;
		}

		loaded = true;

        // The version is stored only after all 21 levels are filled, and as 0 when a download
        // failed, so the next start downloads again.
        Game.instance.gameData.versionLVL = forceLocal ? 0 : versionLVL;
        Game.instance.gameData.Save();

    }


    /// <summary>
    /// Uses the same cache-then-Resources lookup as the fallback path for all 21 levels. It leaves
    /// versionLVL unchanged and does not save.
    /// </summary>
    private static void LoadFromLocal()
    {
        avancement = 0;
        while (avancement <= NB_LEVELS)
        {
            string filename = "level" + avancement.ToString("00") + ".txt";

            if (File.Exists(Application.persistentDataPath + "/" + filename))
            {
                StreamReader sr = new StreamReader(Application.persistentDataPath + "/" + filename);
                levels[avancement] = sr.ReadToEnd();
                sr.Close();
            }
            else
            {
                TextAsset txt = (TextAsset)Resources.Load("level" + avancement.ToString("00"), typeof(TextAsset));
                levels[avancement] = txt.text;
            }


            avancement++;
        }

        loaded = true;
    }
}
