/*
 * Runs the player ship. Update reads touch input into wpInput and ends timed effects. FixedUpdate
 * fires from the active docks, orbits the addons and moves the ship toward the point under the
 * finger on gamePlane. Both skip all work unless the game state is GAME and life is above zero.
 * Init resets per-run state from the upgrades in Game.instance.gameData. Enemy projectiles arrive
 * through OnTriggerEnter, which slows, silences or damages the ship. In TakeDamages the shield
 * loses twice the damage before any of it reaches life.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

public class Spaceship:MonoBehaviour
{

    public Material ailes;

    public GameObject bomb;
    public Object bombX;
    public Object[] fireObjects;
    public Texture2D[] fireTexture;
    /// <summary>
    /// Base uniform scale of the prefab, read in Start before Init resizes the transform, so each
    /// Init scales from the original size rather than compounding.
    /// </summary>
    float scale = 1;
    public int current_level;
    /// <summary>
    /// Divisor of the movement step in FixedUpdate. SetSpeed sets it to 12 minus the speed level,
    /// so higher levels move faster.
    /// </summary>
    float speed = 1;
    public float life = 1;

    public bool isFollow = false;
    public bool isLazy = false;
    public bool isSlow = false;
    public bool isSilent = false;


    /// <summary>
    /// The lazy, slow, silent and laser delays are absolute Time.time deadlines, and a setter
    /// resets its delay to 0 when the effect ends.
    /// </summary>
    public	float lazyDelay = 0;
    public float slowDelay = 0;
    public float powerFullDelay = 0;
    public float laserDelay = 0;
    public float silentDelay = 0;

    /// <summary>
    /// Backing value for shieldLife, kept in the range 0..1 by the setter.
    /// </summary>
    float _shieldLife = 0;

    public GameObject shieldObject;
    public GameObject lazyObject, laserObject, slowObject;

    public GameObject model;
    public GameObject modelExp;
    public GameObject onDeath;
    public ParticleSystem[] reactors;
    public ParticleSystem smoke;
    public GameObject gamePlane;
    public Texture2D blue;
    /// <summary>
    /// Working copy of the upgrades for the current run. Init fills it with Set, which copies
    /// values field by field, so run-time changes such as SetSpeed don't alter gameData.
    /// </summary>
    public Upgrades current = new Upgrades();

    public int bombRemaining;
    /// <summary>
    /// Per dock, the Time.time after which that dock may fire again. A value of 0 lets it fire on
    /// the next step.
    /// </summary>
    float[] currentFireRate = new float[Upgrades.MAX_DOCKS];

    /// <summary>
    /// Objects orbiting the ship. Entries that compare equal to null, meaning destroyed objects,
    /// are removed in UpdateAddonPosition.
    /// </summary>
    public ArrayList addonList = new ArrayList();

    /// <summary>
    /// Smoothed local position. Its distance from the live position gives a velocity estimate for
    /// the tilt and the reactor particles.
    /// </summary>
    float previousPosX = 0;
    float previousPosZ = 0;

    int fireRate;

    /// <summary>
    /// False until the first Explode call, which decides whether Explode spawns the wreck or
    /// animates it.
    /// </summary>
    bool explosing = false;
    public GameObject explosingModel;

    public float shieldLife
    {
        get
        {
            return _shieldLife;
        }
        // Clamps to 0..1 and toggles shieldObject only when the value crosses zero, so repeated
        // zeros don't re-disable it. The material alpha follows the strength: setting 1.4 stores 1
        // with alpha 1.
        set
        {
            value = Mathf.Clamp01(value);
            if (value > 0f && _shieldLife <= 0f)
            {
                shieldObject.SetActive(true);
            }
            if (value <= 0f && _shieldLife > 0f)
            {
                shieldObject.SetActive(false);
            }
            shieldObject.renderer.material.color = new Color(shieldObject.renderer.material.color.r, shieldObject.renderer.material.color.g, shieldObject.renderer.material.color.b, value);
            _shieldLife = value;

        }
    }

    /// <summary>
    /// scale must be captured before Init, because Init overwrites localScale.
    /// </summary>
    void Start()
    {
        scale = transform.localScale.x;
        currentFireRate = new float[Upgrades.MAX_DOCKS];
        gamePlane = Game.instance.go_ecran;
        Game.instance.spaceshipScript.ailes.color = Color.red;
        Init();
    }

    /// <summary>
    /// Restores a live ship after a death or restart. Set must run before SetSpeed, because
    /// SetSpeed reads the copied speed level.
    /// </summary>
    public void Init()
    {

        currentFireRate = new float[Upgrades.MAX_DOCKS];
        model.SetActive(true);

        SetLazy(false);
        SetSlow(false);
        SetSilent(false);
        powerFullDelay = 0;
        laserDelay = 0;
        isFollow = false;

        life = 1;
        shieldLife = 0;
        current.Set(Game.instance.gameData.upgrades);
        // The wing colour cycles every seven levels. A negative level gives a negative remainder,
        // matches no case and keeps the previous colour.
        switch (Game.instance.spaceshipScript.current_level % 7)
        {
            case 0:
                Game.instance.spaceshipScript.ailes.color = Color.green;
                break;
            case 1:
                Game.instance.spaceshipScript.ailes.color = new Color(1, 1, .5f);
                break;
            case 2:
                Game.instance.spaceshipScript.ailes.color = new Color(1, .5f, 1);
                break;
            case 3:
                Game.instance.spaceshipScript.ailes.color = new Color(.5f, .5f, 1);
                break;
            case 4:
                Game.instance.spaceshipScript.ailes.color = new Color(1, .5f, .5f);
                break;
            case 5:
                Game.instance.spaceshipScript.ailes.color = new Color(.5f, .5f, 1);
                break;
            case 6:
                Game.instance.spaceshipScript.ailes.color = new Color(.5f, 1, 1);
                break;
        }
        // A bomb level of 1 gives zero bombs, so BoomCheck fires only in god mode.
        bombRemaining = Game.instance.gameData.upgrades.niv_bomb - 1;
        SetSpeed(Game.instance.spaceshipScript.current.niv_speed);

        for (int i = 0; i < Upgrades.MAX_DOCKS; i++)
        {
            currentFireRate[i] = 0;
        }

        // Removes the wreck left by the previous Explode, so only the restored model is visible.
        if (explosingModel != null)
        {
            Destroy(explosingModel);
            explosingModel = null;
        }

        explosing = false;

        // Higher size levels shrink the ship. Level 1 gives scale × (10/15 + 0.5) ≈ 1.17 × scale,
        // and level 11 gives 0.5 × scale.
        float s = scale * ((11 - Game.instance.spaceshipScript.current.niv_size) / 15f + 0.5f);
        transform.localScale = new Vector3(s, s, s);
        transform.rotation = World.instance.transform.rotation;
    }

    /// <summary>
    /// Destroys every addon and empties the list. Explode calls it when the ship dies.
    /// </summary>
    void RemoveAddons()
    {
        for (int i = 0; i < addonList.Count; i++)
        {
            GameObject obj = (GameObject)addonList[i];
            if (obj != null)
            {
                Destroy(obj);
            }
            else
            {
                Debug.Log("DOESNT EXIST");
            }
        }
        addonList.Clear();
    }

    public void SetSpeed(int _speed)
    {
        current.niv_speed = _speed;
        // The reactor and smoke particles are enabled only when lowDevice is 0, and FixedUpdate
        // checks the same flag before touching their emission.
        reactors[0].gameObject.SetActive(Game.instance.gameData.lowDevice == 0);
        reactors[1].gameObject.SetActive(Game.instance.gameData.lowDevice == 0);
        smoke.gameObject.SetActive(Game.instance.gameData.lowDevice == 0);
        // Levels outside 1..11 leave speed at its previous value.
        switch (current.niv_speed)
        {
            case 1: speed = 11; break;
            case 2: speed = 10; break;
            case 3: speed = 9; break;
            case 4: speed = 8; break;
            case 5: speed = 7; break;
            case 6: speed = 6; break;
            case 7: speed = 5; break;
            case 8: speed = 4; break;
            case 9: speed = 3; break;
            case 10: speed = 2; break;
            case 11: speed = 1; break;
        }
    }


    /// <summary>
    /// Lazy lasts 5 seconds. While it is on, UpdateInputs mirrors the touch X position and
    /// FixedUpdate scrolls the overlay texture.
    /// </summary>
    public void SetLazy(bool active)
    {
        isLazy = active;
        if (isLazy)
        {
            lazyDelay = Time.time + 5f;
            lazyObject.SetActive(true);
        }
        else
        {
            lazyDelay = 0;
            lazyObject.SetActive(false);
        }
    }

    /// <summary>
    /// Slow lasts half a second, and FixedUpdate divides the movement step by 6 while it is on.
    /// </summary>
    public void SetSlow(bool active)
    {
        isSlow = active;
        if (isSlow)
        {
            slowDelay = Time.time + .5f;
            slowObject.SetActive(true);
        }
        else
        {
            slowDelay = 0;
            slowObject.SetActive(false);
        }
    }


    /// <summary>
    /// Silent lasts 2 seconds, and FireTrigger skips CreateFire while it is on.
    /// </summary>
    public void SetSilent(bool active)
    {
        isSilent = active;
        if (isSilent)
        {
            silentDelay = Time.time + 2;
            slowObject.SetActive(true);
        }
        else
        {
            silentDelay = 0;
            slowObject.SetActive(false);
        }
    }

    void Update()
    {
        if (Game.instance.state != Game.State.GAME)
            return;

        if (life <= 0)
            return;

        UpdateInputs();
        // Each effect ends on the first frame after its deadline, so the deadline must be set in
        // the future when the effect starts.
        if (isLazy && lazyDelay < Time.time) SetLazy(false);
        if (isSlow && slowDelay < Time.time) SetSlow(false);
        if (isSilent && silentDelay < Time.time) SetSilent(false);

        if (shieldLife > 0)
        {
            // Makes the shield texture tiling pulse between 19.8 and 20.2.
            shieldObject.renderer.material.mainTextureScale = (Mathf.Sin(Time.time * 15f) / 5f + 20) * Vector2.one;
        }
    }

    /// <summary>
    /// Spaces the addons evenly on a circle of radius 2, and the whole ring turns one radian per
    /// second through Time.time. With 4 addons they sit π/2 apart.
    /// </summary>
    private void UpdateAddonPosition()
    {
        if (Game.instance.spaceshipScript.addonList.Count > 0)
        {
            float angle = 2 * Mathf.PI / (Game.instance.spaceshipScript.addonList.Count);

            for (int i = 0; i < Game.instance.spaceshipScript.addonList.Count; i++)
            {
                GameObject obj = (GameObject)Game.instance.spaceshipScript.addonList[i];
                if (obj == null)
                {
                    // RemoveAt(i--) keeps the loop index on the element that moved into the freed
                    // slot.
                    Game.instance.spaceshipScript.addonList.RemoveAt(i--);
                }
                else
                    obj.transform.localPosition = new Vector3(2.0f * Mathf.Cos(i * angle + Time.time), 0, 2.0f * Mathf.Sin(i * angle + Time.time));
            }
        }
    }

    void FixedUpdate()
    {
        if (Game.instance.state != Game.State.GAME)
            return;

        if (life <= 0)
            return;

        FireTrigger();
        UpdateAddonPosition();


        if (wpInput.clic)
        {
            // The screen point is raised by a fifteenth of the screen height, so the ship aims
            // above the finger rather than under it.
            Ray ray = Camera.main.ScreenPointToRay(wpInput.position + new Vector2(0, Screen.height / 15f));

            float dist = 50;
            RaycastHit hit;
            if (gamePlane.collider.Raycast(ray, out hit, dist))
            {
                Vector3 wDirection = hit.point;

                wDirection -= transform.position;
                if (isSlow)
                    wDirection /= 6;
                // Each step covers the fraction 50·deltaTime/speed of the remaining gap, which
                // gives an eased approach. With speed 11 and a deltaTime of 0.02 that is about 9%
                // per step, and about 1.5% while slowed.
                transform.Translate(wDirection / speed * Time.deltaTime * 50, Space.World);
                if (isFollow)
                {
                    transform.LookAt(hit.point, transform.up);
                }
            }
        }

        // Moving average with weight 1/6 on the new position. The difference to the live position
        // feeds the roll tilt at 50 degrees per unit sideways.
        previousPosX = (transform.localPosition.x + previousPosX * 5) / 6f;
        previousPosZ = (transform.localPosition.z + previousPosZ * 5) / 6f;
        float speedZ = transform.localPosition.z - previousPosZ;
        float speedX = transform.localPosition.x - previousPosX;

        model.transform.localRotation = Quaternion.AngleAxis(speedX * 50, Vector3.back);

        if (Game.instance.gameData.lowDevice == 0)
        {
            // Forward motion drives both reactors at 50 per unit. Sideways motion adds 20 per unit
            // to one reactor and takes it from the other, and the smoke burst is their sum divided
            // by 50, truncated.
            reactors[0].emissionRate = speedZ * 50;
            reactors[1].emissionRate = speedZ * 50;
            reactors[0].emissionRate += speedX * 20;
            reactors[1].emissionRate -= speedX * 20;

            smoke.Emit((int)(reactors[0].emissionRate + reactors[1].emissionRate) / 50);
        }

        if (isLazy)
        {
            lazyObject.renderer.material.mainTextureOffset += new Vector2(.2f * Time.deltaTime, .01f * Time.deltaTime);
        }
    }

    /// <summary>
    /// Spawns a ring of bombs in world space. The start angle is random in 0..14 and the step is 60
    /// − 2·niv_bomb degrees. At bomb level 1, a start of 0 gives seven bombs at 0, 58, …, 348.
    /// </summary>
    public void CircleFire()
    {
        TouchSense.instance.playBuiltinEffect(88);
        AudioInterface.instance.PlayFX(AudioInterface.FX.BULLET2);
        for (int i = Random.Range(0, 15); i < 360; i += 60 - 2 * Game.instance.spaceshipScript.current.niv_bomb)
        {
            GameObject obj = ((GameObject)Instantiate(bomb, transform.position, World.instance.transform.rotation));
            // Projectiles are parented to World, so they move with its rotation instead of with
            // the ship.
            obj.transform.parent = World.instance.transform;
            obj.transform.Rotate(Vector3.up, i);

        }
    }

    /// <summary>
    /// The laser object stays active while laserDelay is in the future, and its sound is requested
    /// on every physics step in that time.
    /// </summary>
    private void FireTrigger()
    {
        if (laserDelay > Time.time)
        {
            laserObject.SetActive(true);
            AudioInterface.instance.PlayFX(AudioInterface.FX.COMBUSTIONVAISSEAUIN);
        }
        else
        {
            laserObject.SetActive(false);
        }
        if (wpInput.clic || Game.instance.gameData.autofire)
        {
            if (!isSilent)
                CreateFire();
        }
    }

    /// <summary>
    /// Fires each active dock whose cooldown has passed, spawning that dock's projectile type at
    /// the ship with the ship's rotation. The next fire time comes from Fire.GetFireRate for the
    /// type's fire-rate level.
    /// </summary>
    private void CreateFire()
    {
        for (int i = 0; i < Upgrades.MAX_DOCKS; i++)
        {
            if (current.active[i] && currentFireRate[i] < Time.time)
            {
                Fire.Type type = current.niv_docksType[i];

                Object projectile = fireObjects[(int)type];
                GameObject obj = ((GameObject)Instantiate(projectile, transform.position, World.instance.transform.rotation));
                obj.transform.parent = World.instance.transform;
                obj.transform.rotation = transform.rotation;

                Fire fireScript = ((Fire)obj.GetComponent(typeof(Fire)));

                currentFireRate[i] = Time.time + fireScript.GetFireRate(current.niv_fire[(int)type].niv_firerate);

                // Dock indices run from left to right: docks 0 and 4 are offset 1.5 units and
                // fanned 20.2°, docks 1 and 3 are offset 1 unit and fanned 5°, and dock 2 fires
                // straight from the centre.
                switch (i)
                {
                    case 0:
                        obj.transform.Translate(Vector3.left * 1.5f, Space.Self);
                        obj.transform.Rotate(Vector3.up, -20.2f);
                        break;
                    case 1:
                        obj.transform.Translate(Vector3.left, Space.Self);
                        obj.transform.Rotate(Vector3.up, -5f);

                        break;
                    case 2:
                        break;
                    case 3:
                        obj.transform.Translate(Vector3.right, Space.Self);
                        obj.transform.Rotate(Vector3.up, 5f);
                        break;
                    case 4:
                        obj.transform.Translate(Vector3.right * 1.5f, Space.Self);
                        obj.transform.Rotate(Vector3.up, 20.2f);
                        break;
                }
                // The bat and electric types leave in a random direction, and side shots get a
                // random size between 0.8× and 1.4×.
                switch (type)
                {
                    case Fire.Type._5_FIRE_BAT:
                        obj.transform.Rotate(Vector3.up, Random.Range(-180f, 180f));
                        break;
                    case Fire.Type._9_FIRE_ELECTRIC:
                        obj.transform.Rotate(Vector3.up, Random.Range(-180f, 180f));
                        break;
                    case Fire.Type._3_FIRE_SIDE:
                        obj.transform.localScale *= Random.Range(.8f, 1.4f);
                        break;
                }
            }
        }
    }

    public void TakeDamages(float damage)
    {
        // The shield level scales incoming damage: level 1 multiplies it by 1.0 and level 11 by
        // 0.8. Easy difficulty then halves it.
        damage *= (11 - Game.instance.spaceshipScript.current.niv_shield) / 50f + .8f;

        if (Game.instance.gameData.difficulty == GameData.DIFFICULTY.EASY) damage /= 2;
        Game.instance.SetToast(((int)(-damage * 100)).ToString(), 1, Color.red);
        // The shield pays 2 per point of damage. Example: damage 0.3 against shield 0.4 gives 0.4
        // < 0.6, so life drops by 0.3 − 0.2 = 0.1 and the shield becomes 0.
        if (shieldLife > 2 * damage)
        {
            shieldLife -= 2 * damage;
        }
        else
        {
            life -= (damage - .5f * shieldLife);
            shieldLife = 0;

            // Knocks the ship back 0.8 units along its own back axis unless it is already at local
            // z −12 or lower.
            if (transform.localPosition.z > -12)
                transform.Translate(Vector3.back * 0.8f);
        }
        // scoredDamages only rises within a life: 2 below half life, and 1 below 0.95 when it is
        // still 0.
        if (life < 0.5f)
        {
            StateGame.scoredDamages = 2;
        }
        else if (life < .95f && StateGame.scoredDamages < 1)
        {
            StateGame.scoredDamages = 1;
        }
    }

    /// <summary>
    /// Touch state for one frame. clic is true while the first touch has begun, moved or stayed
    /// still, and position keeps the last point set on Began or Moved.
    /// </summary>
    private struct PW_Input { public bool clic, clicDown; public Vector2 position; }
    PW_Input wpInput = new PW_Input();


    float previousClic = -1;
    bool doubleClicReady = true;

    void BoomCheck()
    {
        // In god mode the count is ignored, so bombRemaining can go below zero.
        if (bombRemaining > 0 || Game.instance.gameData.godMode == 1)
        {
            CircleFire();
            bombRemaining--;
        }
        previousClic = Time.time;
    }

    private void UpdateInputs()
    {

        if (Input.touchCount != 0)
        {
            // A second finger fires one bomb per multi-touch. The doubleClicReady latch rearms
            // only after the touch count drops back to one or zero.
            if (Input.touchCount > 1)
            {
                if (doubleClicReady)
                {
                    BoomCheck();
                }
                doubleClicReady = false;
            }
            else
            {
                doubleClicReady = true;
            }

            var touch = Input.GetTouch(0);
            wpInput.clic = touch.phase == TouchPhase.Stationary;
            if (touch.phase == TouchPhase.Began)
            {
                wpInput.clicDown = true;
                wpInput.clic = true;
                wpInput.position = touch.position;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                wpInput.clic = true;
                wpInput.position = touch.position;
            }
            else
            {
                wpInput.clicDown = false;
            }
        }
        else
        {
            doubleClicReady = true;
            wpInput.clicDown = false;
            wpInput.clic = false;
        }
        if (isLazy && Input.touchCount != 0 && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved))
        {
            // Mirrors X once, when a touch has just set the stored position; a finger held still
            // keeps the mirrored position.
            wpInput.position.x = Screen.width - wpInput.position.x;
        }
    }

    /// <summary>
    /// The shield bar is drawn with a width proportional to shieldLife, reaching 480 at a full
    /// shield.
    /// </summary>
    void OnGUI()
    {
        if (shieldLife > 0)
        {
            GUI.DrawTexture(Game.MyRect(0, 58, shieldLife * 480, 4), blue);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Fire enemyFire = ((Fire)other.gameObject.GetComponent(typeof(Fire)));

        // Only Fire objects flagged ennemi count. Electric shots slow the ship and are destroyed,
        // beams silence it and are left alive, and any other type deals a tenth of its damages
        // value.
        if (enemyFire != null && enemyFire.ennemi)
        {
            switch (enemyFire.type)
            {
                case Fire.Type._9_FIRE_ELECTRIC: SetSlow(true); Destroy(other.gameObject); break;
                case Fire.Type._7_FIRE_BEAM: SetSilent(true); break;
                default:
                    TakeDamages(enemyFire.damages / 10f);
                    Destroy(other.gameObject);
                    break;
            }
        }
    }

    /// <summary>
    /// The first call plays the sound, clears the addons and shield, hides the model and spawns the
    /// wreck with a fire on each piece, scattered at random. Each later call pushes the pieces 0.2
    /// units outward from the wreck centre and spins each one 5°.
    /// </summary>
    public void Explode()
    {
        if (!explosing)
        {
            AudioInterface.instance.PlayFX(AudioInterface.FX.EXPLOSIONDEBASE);
            RemoveAddons();
            SetLazy(false);
            shieldLife = 0;
            GameObject obj = ((GameObject)Instantiate(onDeath, transform.position, transform.rotation));
            Destroy(obj, 1.0f);
            explosingModel = ((GameObject)Instantiate(modelExp, transform.position, transform.rotation));
            model.SetActive(false);
            explosing = true;

            for (int i = 0; i < explosingModel.transform.childCount; i++)
            {
                Transform pieceTransform = explosingModel.transform.GetChild(i);
                GameObject newFireObj = ((GameObject)Instantiate(Game.instance.go_firePiece, pieceTransform.transform.position, pieceTransform.transform.rotation));
                newFireObj.transform.parent = pieceTransform;
                pieceTransform.transform.Translate(UnityEngine.Random.onUnitSphere);
                pieceTransform.transform.Rotate(UnityEngine.Random.onUnitSphere, UnityEngine.Random.Range(20, 340));
            }
        }
        else
        {
            for (int i = 0; i < explosingModel.transform.childCount; i++)
            {
                Transform pieceTransform = explosingModel.transform.GetChild(i);
                pieceTransform.transform.Translate((pieceTransform.transform.position - explosingModel.transform.position).normalized * .2f);
                pieceTransform.transform.Rotate(pieceTransform.transform.forward, 5);
            }
        }
    }
}
