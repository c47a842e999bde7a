/*
 * Stores the upgrade levels: ship-wide levels, per fire type levels, and for each dock its fire
 * type and whether it is active. Init and InitTuto fill defaults, Set copies another instance, and
 * Load and Save round-trip through PlayerPrefs. Init, InitTuto, Set and Load finish with
 * UpdateUnactiveDocks, which derives the active flags from niv_docks, so those flags are never
 * persisted.
 */
using UnityEngine;
using System;

public class Upgrades
{
    /// <summary>
    /// Matches the five cases in UpdateUnactiveDocks and the five dock positions in
    /// Spaceship.CreateFire.
    /// </summary>
    public const int MAX_DOCKS = 5;

    public struct FIRE_UPGRADE
    {
        public int niv_damages;
        public int niv_firerate;
        public int niv_size;
    }
    public int niv_speed = 0;
    public int niv_shield = 0;
    public int niv_size = 0;
    public int niv_bomb = 0;
    public int niv_docks = 0;

    public Fire.Type[] niv_docksType = new Fire.Type[MAX_DOCKS];
    public bool[] active = new bool[MAX_DOCKS];

    /// <summary>
    /// Indexed by (int)Fire.Type, with one entry per type up to COUNT.
    /// </summary>
    public FIRE_UPGRADE[] niv_fire = new FIRE_UPGRADE[(int)Fire.Type.COUNT];

    public Upgrades()
    {
        Init();
    }

    public void Init()
    {
        niv_speed = 1;
        niv_shield = 1;
        niv_size = 1;
        niv_bomb = 1;
        niv_docks = 1;
        

        for (int i = 0; i < (int)Fire.Type.COUNT; i++)
        {
            niv_fire[i] = new FIRE_UPGRADE();
            niv_fire[i].niv_damages = 1;
            niv_fire[i].niv_firerate = 1;
            niv_fire[i].niv_size = 1;
        }

        for (int i = 0; i < MAX_DOCKS; i++)
        {
            niv_docksType[i] = Fire.Type._0_FIRE_DOT;
        }

        UpdateUnactiveDocks();
    }

    /// <summary>
    /// Gives the tutorial a stronger start than Init: speed 4, two bomb levels, three docks and
    /// level 2 on every fire type.
    /// </summary>
    public void InitTuto()
    {
        niv_speed = 4;
        niv_shield = 1;
        niv_size = 1;
        niv_bomb = 2;
        niv_docks = 3;
        

        for (int i = 0; i < (int)Fire.Type.COUNT; i++)
        {
            niv_fire[i] = new FIRE_UPGRADE();
            niv_fire[i].niv_damages = 2;
            niv_fire[i].niv_firerate = 2;
            niv_fire[i].niv_size = 2;
        }

        for (int i = 0; i < MAX_DOCKS; i++)
        {
            niv_docksType[i] = Fire.Type._0_FIRE_DOT;
        }

        UpdateUnactiveDocks();
    }

    /// <summary>
    /// Copies every value into this instance's own arrays, so later edits to either instance don't
    /// affect the other. The copied active flags are then overwritten when niv_docks is 1..5.
    /// </summary>
    public void Set(Upgrades upgrades)
    {
        niv_speed = upgrades.niv_speed;
        niv_shield =upgrades.niv_shield;
        niv_size = upgrades.niv_size;
        niv_bomb = upgrades.niv_bomb;
        niv_docks = upgrades.niv_docks;
       

        for (int i = 0; i < (int)Fire.Type.COUNT; i++)
        {
            niv_fire[i] = new FIRE_UPGRADE();
            niv_fire[i].niv_damages = upgrades.niv_fire[i].niv_damages;
            niv_fire[i].niv_firerate = upgrades.niv_fire[i].niv_firerate;
            niv_fire[i].niv_size = upgrades.niv_fire[i].niv_size;
        }

        for (int i = 0; i < MAX_DOCKS; i++)
        {
            niv_docksType[i] = upgrades.niv_docksType[i];
            active[i] = upgrades.active[i];
        }

        UpdateUnactiveDocks();
    }


    public Fire.Type LastUnlockedFire()
    {
        if (Game.instance.gameData.godMode == 1)
        {
            return Fire.Type._10_FIRE_STAR;
        }
        // Each two player levels unlock the next fire type, capped at 12, so level 7 unlocks type
        // 3. God mode returns _10_FIRE_STAR instead.
        return (Fire.Type)Mathf.Min(Game.instance.gameData.niv_level / 2, 12);
    }

    /// <summary>
    /// The patterns stay symmetric around the centre dock 2. Four docks leave the centre off, and
    /// values outside 1..5 leave the flags unchanged.
    /// </summary>
    public void UpdateUnactiveDocks()
    {
        switch (niv_docks)
        {
            case 1:
                active[0] = false;
                active[1] = false;
                active[2] = true;
                active[3] = false;
                active[4] = false;
                break;
            case 2:
                active[0] = false;
                active[1] = true;
                active[2] = false;
                active[3] = true;
                active[4] = false;
                break;
            case 3:
                active[0] = false;
                active[1] = true;
                active[2] = true;
                active[3] = true;
                active[4] = false;
                break;
            case 4:
                active[0] = true;
                active[1] = true;
                active[2] = false;
                active[3] = true;
                active[4] = true;
                break;
            case 5:
                active[0] = true;
                active[1] = true;
                active[2] = true;
                active[3] = true;
                active[4] = true;
                break;
        }
    }

    public void Load()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first load gives level 0 everywhere
        // and niv_docks 0 leaves the active flags as they were. The shield level uses the key
        // "niv_resistance", and Save must keep the same key names.
        niv_speed = PlayerPrefs.GetInt("niv_speed");
        niv_shield = PlayerPrefs.GetInt("niv_resistance");
        niv_size = PlayerPrefs.GetInt("niv_size");
        niv_bomb = PlayerPrefs.GetInt("niv_bomb");
        niv_docks = PlayerPrefs.GetInt("niv_docks");
       
        for (int i = 0; i < (int)Fire.Type.COUNT; i++)
        {
            niv_fire[i] = new FIRE_UPGRADE();
            niv_fire[i].niv_damages = PlayerPrefs.GetInt("niv_damages" + i);
            niv_fire[i].niv_firerate = PlayerPrefs.GetInt("niv_frequence" + i);
            niv_fire[i].niv_size = PlayerPrefs.GetInt("niv_size" + i);
        }

        for (int i = 0; i < MAX_DOCKS; i++)
        {
            niv_docksType[i] = (Fire.Type)PlayerPrefs.GetInt("niv_docksType" + i);
        }
        UpdateUnactiveDocks();
    }

    public void Save()
    {        
        // PlayerPrefs.Save at the end writes the values to disk at once.
        PlayerPrefs.SetInt("niv_speed", niv_speed);
        PlayerPrefs.SetInt("niv_resistance", niv_shield);
        PlayerPrefs.SetInt("niv_size", niv_size);
        PlayerPrefs.SetInt("niv_bomb", niv_bomb);
        PlayerPrefs.SetInt("niv_docks", niv_docks);
      
        for (int i = 0; i < (int)Fire.Type.COUNT; i++)
        {
            PlayerPrefs.SetInt("niv_damages" + i, niv_fire[i].niv_damages);
            PlayerPrefs.SetInt("niv_frequence" + i, niv_fire[i].niv_firerate);
            PlayerPrefs.SetInt("niv_size" + i, niv_fire[i].niv_size);
        }

        for (int i = 0; i < MAX_DOCKS; i++)
        {
            PlayerPrefs.SetInt("niv_docksType" + i, (int)niv_docksType[i]);
        }    
        PlayerPrefs.Save();
    }
}
