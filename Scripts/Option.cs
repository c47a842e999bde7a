/*
 * Drives a pickup that drifts along world forward at a speed scaled by the game timer and spins.
 * It removes itself once it is more than 25 units from the screen object. The first time a
 * Spaceship with life above zero enters its trigger, it applies the effect chosen by type, then
 * removes itself. The activated flag blocks further triggers while removal is pending. With a
 * particle emitter, removal stops emission and destroys the model first, then the whole object 5
 * seconds later, so the particles can fade out.
 */
using UnityEngine;

public class Option : MonoBehaviour
{
    public enum Type
    {
        HEART,
        GOLD,
        POWERUP,
        POWERUP_FULL,
        SHIELD,
        SPEEDUP,
        LAZY,
        CIRCLE_FIRE,
        LASER,
        ADDON,
        STOP
    }
    public Type type;
    public GameObject explode;

    public GameObject model;
    public ParticleEmitter particleEmitter;
    public float speed = 1;
    public float probaToPop = 1;

    /// <summary>
    /// Set on the first valid contact, so the object cannot apply its effect twice during the
    /// 5-second delayed destroy.
    /// </summary>
    private bool activated;

    void Start()
    {
        // Gives each pickup up to 10% variation: a speed of 1 becomes a value between 0.9 and 1.1.
        speed *= Random.Range(0.9f, 1.1f);

        // On low devices the emitter is dropped, so DestroyMe later removes the whole object at
        // once.
        if (Game.instance.gameData.lowDevice == 1 && particleEmitter != null)
        {
            DestroyObject(particleEmitter);
            particleEmitter = null;
        }

        activated = false;
    }

    void Update()
    {
        // A timer of 0, as set by STOP, freezes this movement.
        transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.timer, Space.World);

        // Spins 30 degrees per second about the world z axis.
        transform.Rotate(Vector3.forward * Time.deltaTime * 30, Space.World);

        if (Vector3.Distance(transform.position, Game.instance.go_ecran.transform.position) > 25)
        {
            DestroyObject(gameObject);
        }
    }

    /// <summary>
    /// Returns true only from the default branch; every listed type returns false after DestroyMe.
    /// </summary>
    bool Hit(Spaceship spaceship)
    {
        switch (type)
        {
            case Type.HEART:
                AudioInterface.instance.PlayFX(AudioInterface.FX.BULLET1);
                // At full life the heart pays 1000 gold. Otherwise it heals a random 20 to 55%,
                // capped at 1: with life 0.7 and delta 0.4, the toast shows "+ 40%" and the life
                // of 1.1 is cut to 1.
                if (Game.instance.spaceshipScript.life >= 1)
                {
                    Game.instance.gameData.gold += 1000;
                    Game.instance.SetToast("$1000", 1, Color.yellow);
                }
                else
                {
                    float delta = Random.Range(0.2f, 0.55f);
                    Game.instance.SetToast("+ " + (int)(100 * delta) + "%", 1, Color.green);
                    Game.instance.spaceshipScript.life += delta;
                    if (Game.instance.spaceshipScript.life > 1)
                    {
                        Game.instance.spaceshipScript.life = 1;
                    }
                }
                break;

            case Type.GOLD:
                // The reward is 1000 plus a tenth of current gold, capped at current_level * 1000.
                // With gold 30000 at level 2, the reward is 4000, cut to 2000; at level 0 it is 0.
                // The gold setter then applies its own cap.
                AudioInterface.instance.PlayFX(AudioInterface.FX.BULLET1); int val = 1000 + Game.instance.gameData.gold / 10;
                if (val > Game.instance.spaceshipScript.current_level * 1000)
                {
                    val = Game.instance.spaceshipScript.current_level * 1000;
                }
                Game.instance.gameData.gold += val;
                Game.instance.SetToast("+ $" + val, 1, Color.yellow);
                break;

            case Type.POWERUP:
                AudioInterface.instance.PlayFX(AudioInterface.FX.BULLET1);
                // Raises each dock's fire type by one step, stopping at the last index of
                // fireObjects; with 4 fire objects, types stop at 3.
                for (int i = 0; i < Upgrades.MAX_DOCKS; i++)
                {
                    if (Game.instance.spaceshipScript.current.niv_docksType[i] < (Fire.Type)(Game.instance.spaceshipScript.fireObjects.Length - 1))
                    {
                        Game.instance.spaceshipScript.current.niv_docksType[i]++;
                    }
                }
                break;

            case Type.POWERUP_FULL:
                // Adds one dock up to MAX_DOCKS, then lets the ship refresh which docks are
                // inactive.
                if (Game.instance.spaceshipScript.current.niv_docks < Upgrades.MAX_DOCKS)
                {
                    Game.instance.spaceshipScript.current.niv_docks++;
                    Game.instance.spaceshipScript.current.UpdateUnactiveDocks();
                }
                break;

            case Type.SHIELD:
                AudioInterface.instance.PlayFX(AudioInterface.FX.BULLET1);
                spaceship.shieldLife = 1;
                break;

            case Type.SPEEDUP:
                AudioInterface.instance.PlayFX(AudioInterface.FX.BULLET1);
                // At speed level 10 the pickup pays 1000 gold instead of a speed-up.
                if (spaceship.current.niv_speed == 10)
                {
                    Game.instance.gameData.gold += 1000;
                    Game.instance.SetToast("+ $1000", 1, Color.yellow);
                }
                else
                {
                    spaceship.SetSpeed(spaceship.current.niv_speed + 1);
                    Game.instance.SetToast("Speed Up " + spaceship.current.niv_speed, 1, Color.green);
                }
                break;

            case Type.LAZY:
                AudioInterface.instance.PlayFX(AudioInterface.FX.MALUS_1);

                // There is an even chance of either making the ship lazy or toggling follow mode;
                // turning follow off also resets the ship's local rotation.
                if (Random.value > 0.5f)
                {
                    Game.instance.spaceshipScript.SetLazy(true);
                }
                else
                {
                    Game.instance.spaceshipScript.isFollow = !Game.instance.spaceshipScript.isFollow;
                    if (!Game.instance.spaceshipScript.isFollow)
                    {
                        Game.instance.spaceshipScript.transform.localRotation = Quaternion.identity;
                    }
                }
                break;

            case Type.CIRCLE_FIRE:
                spaceship.CircleFire();
                break;

            case Type.LASER:
                AudioInterface.instance.PlayFX(AudioInterface.FX.LASER_ENEMI_SLOW);
                // laserDelay is a timestamp set 3 seconds ahead of now.
                Game.instance.spaceshipScript.laserDelay = Time.time + 3;
                break;

            case Type.ADDON:
                AudioInterface.instance.PlayFX(AudioInterface.FX.BULLET1);
                // Spawns the first add-on 3 units toward world -x from the ship and parents it to
                // the ship. It is turned 180 degrees about z and scaled by half the ship's x scale
                // plus 0.3, so a ship scale of 2 gives a factor of 1.3.
                GameObject AddOn = (GameObject)Instantiate(Game.instance.addons[0], Game.instance.go_spaceship.transform.position - Vector3.right * 3, Game.instance.go_spaceship.transform.rotation);
                AddOn.transform.parent = Game.instance.go_spaceship.transform;
                AddOn.transform.Rotate(Vector3.forward, 180);
                AddOn.transform.localScale = AddOn.transform.localScale * (Game.instance.go_spaceship.transform.localScale.x / 2 + 0.3f);
                Game.instance.spaceshipScript.addonList.Add(AddOn);
                break;

            case Type.STOP:
                Game.instance.timer = 0;
                break;

            default:
                DestroyMe();
                return true;
        }

        DestroyMe();
        return false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (activated)
            return;        

        // Only objects with a Spaceship component and life above zero trigger the pickup.
        var sp = (Spaceship)other.gameObject.GetComponent(typeof(Spaceship));
        if (sp != null && sp.life > 0)
        {
            activated = true;
            Hit(sp);
        }
    }

    /// <summary>
    /// The 5-second delay lets emitted particles finish after the model is gone.
    /// </summary>
    void DestroyMe()
    {
        if (particleEmitter != null)
        {
            particleEmitter.emit = false;
            DestroyObject(model);
            DestroyObject(gameObject, 5);
        }
        else
        {
            DestroyObject(gameObject);
        }
    }
}
