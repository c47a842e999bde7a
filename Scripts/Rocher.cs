/*
 * Drives one enemy or obstacle in the playing field. Start randomizes its motion, and a snake head
 * also spawns a chain of linked segments. Update moves it by type, fires on a randomized timer and
 * removes it once it is more than 25 units from the screen object. OnTriggerEnter sends hits from
 * player fire, the spaceship or add-ons into TakeDamages, Hit and DestroyMe, which award gold,
 * count kills and spawn drops by type. Destruction takes two phases: DestroyMe sets destroyed and
 * removes the object half a second later, and until then Update calls Explode each frame.
 */
using System;
using UnityEngine;

public class Rocher : MonoBehaviour {
	
	public enum Type {
		MENU,
		ROCHER_0_MEDUSE,
		ROCHER_1_SMALL,
		ROCHER_2_TANK,
		ROCHER_3_ROCK,
		ROCHER_4_DONUT,
		ROCHER_5_REFLECT,
		ROCHER_6_SNAKE,
		ROCHER_7_BULLE,
		ROCHER_8_DOUBLE,
		ROCHER_9_BAT,
		ROCHER_A_STARPORT,
		ROCHER_B_CRAB,
		ROCHER_C_KILLER,
		ROCHER_D_BLACK,
		ROCHER_E_ROCKET,
		ROCHER_UNUSED
	}
	
	
	/// <summary>
	/// Selects the movement in UpdatePosition, the reaction to hits and the death rewards. MENU
	/// skips movement, firing and collisions.
	/// </summary>
	public Rocher.Type      type = Rocher.Type.MENU;
	/// <summary>
	/// resist holds the remaining hit points. resistInit keeps its Start value for the gold reward
	/// and the godMode label.
	/// </summary>
	public float            resist;
	private float resistInit;
	public float            speed = 1.0F;
	public float            damage;
	/// <summary>
	/// Random rotation axis, scaled by 1 to 2, that spins the ROCK model.
	/// </summary>
	private Vector3         angle;
	/// <summary>
	/// Shared by several types: a sine phase, the spawn time for STARPORT, the negated spawn time
	/// for a snake head, or a recoil distance for the SMALL and BAT models after they fire.
	/// </summary>
	private float           offset;
	public GameObject       onDamages;
	public GameObject       onDeath;
	public GameObject       model;
	public GameObject		animate;
	public AudioClip        audioClipWhileAlive;
	public AudioClip        audioClipWhileShot;
	public float            probaToPop = 1.0F;
	/// <summary>
	/// next and previous link snake segments into a chain from head to tail.
	/// </summary>
	private GameObject		next;
	private GameObject		previous;
	/// <summary>
	/// When positive, Update calls DestroyMe(winVal) once Time.time passes it. Only the delayed
	/// DestroyMe sets it.
	/// </summary>
	private float			dieTime = 0.0F;
	private bool			winVal;
	private bool			destroyed;
	/// <summary>
	/// freezeDelay and silentDelay are times until which movement and firing are suspended.
	/// Electric and beam hits set them.
	/// </summary>
	private float			freezeDelay;
	private float			silentDelay;
	public UnityEngine.Object fireObject;
	public float fireRate;
	private float			fireNext;
	public ParticleEmitter 	particleEmitter;
	public float			decal;	
	private float			initialScale;
	public static int		refCount = 0;
	/// <summary>
	/// nbBloc is shared by all instances and reset in OnGUI. Each high-resist non-rock takes the
	/// next value as currentBloc, its label row.
	/// </summary>
	private static int		nbBloc;
	private int				currentBloc;
	private bool			explosing;
	public GameObject		explosingModel;
	
	
	// Use this for initialization
	private void Start () {

		offset = UnityEngine.Random.value * 5.0F;
		// The first shot comes 0.5 to 1.5 fireRate from now, so a fireRate of 2 gives 1 to 3
		// seconds.
		fireNext = Time.time + fireRate * UnityEngine.Random.Range(0.5F, 1.5F);
		angle = UnityEngine.Random.insideUnitSphere * (UnityEngine.Random.value + 1);
		initialScale = this.transform.localScale.x;
		resistInit = resist;
		dieTime = 0;
		
		switch (this.type) {
		case Rocher.Type.ROCHER_C_KILLER:
			speed *= UnityEngine.Random.Range(0.9F, 1.1F);
			break;
		case Rocher.Type.ROCHER_7_BULLE:
			speed *= UnityEngine.Random.Range(0.7F, 1.3F);
			break;
			
		case Rocher.Type.ROCHER_A_STARPORT:
			offset = Time.time;
			break;
			
		case Rocher.Type.ROCHER_6_SNAKE:
			// Segments spawned below get previous set right after Instantiate, before their own
			// Start runs, so only the head builds a chain.
			if (previous == null) {
				var prefab = Game.instance.GetEnnemiPrefab(Rocher.Type.ROCHER_6_SNAKE);
				
				var lastInstance = this;
				// Segment i is placed 4*i units along world +z from the one before and turned 180
				// degrees, so the third lands 8 units past the second.
				for (var i = 0; i < 6; ++i) {
					var instance = (GameObject)UnityEngine.Object.Instantiate(prefab, lastInstance.transform.position - (4.0F * i * Vector3.back), World.instance.transform.rotation);
					instance.transform.parent = World.instance.transform;
					instance.transform.Rotate(Vector3.up, 180.0f);
					
					var script = (Rocher)instance.GetComponent(typeof(Rocher));
					script.previous = lastInstance.gameObject;
					lastInstance.next = instance;
					lastInstance = script;
				}
				
				// With timer at 1, the head's weave in UpdatePosition then starts from phase zero.
				offset = -Time.time;
			}
			break;
		}
	
		// On low devices the particle emitter is removed and the null field skips later use.
		if (Game.instance.gameData.lowDevice == 1 && particleEmitter != null) {
			UnityEngine.Object.Destroy(particleEmitter);
			particleEmitter = null;
		}
		
		destroyed = false;
		refCount++;
	}
	
	
	// Update is called once per frame
	private void Update () {
		
		if (destroyed) {
			Explode();
			return;
		}

		if (type != Rocher.Type.ROCHER_3_ROCK && resistInit > 5) {
			currentBloc = nbBloc++;
		}
		
		if (type == Rocher.Type.MENU) {
			return;
		}
		
		// freezeDelay starts at 0, so movement runs until an electric hit pushes it ahead.
		if (freezeDelay < Time.time) {
			UpdatePosition();
		}
		
		if (silentDelay < Time.time) {
			ShootFire(fireObject);
		}
		
		// A snake segment that still has a segment ahead is kept. Anything else is removed, and
		// non-rocks count as missed.
		if (Vector3.Distance(transform.position, Game.instance.go_ecran.transform.position) > 25.0F) {
			if (type == Rocher.Type.ROCHER_6_SNAKE && previous != null) {
				return;
			} else {
				if (type != Rocher.Type.ROCHER_3_ROCK) {
					StateGame.scoredNbRocherMissed++;
				}
				UnityEngine.Object.Destroy(this.gameObject);
			}
		}
			
		// Applies a death scheduled by the delayed DestroyMe, as in a snake chain.
		if (0 < dieTime && dieTime < Time.time) {
			DestroyMe(winVal);
		}
	}
	
	
	private void ShootFire(UnityEngine.Object _fireObject) {
		// Fires only with a projectile, a positive rate and the timer due. Each shot schedules the
		// next after 0.5 to 1.5 fireRate.
		if (_fireObject != null && fireRate > 0 && fireNext < Time.time) {
			fireNext = Time.time + fireRate * UnityEngine.Random.Range(0.5F, 1.5F);

			var go = (GameObject)UnityEngine.Object.Instantiate(_fireObject, this.transform.position, World.instance.transform.rotation);
			go.transform.parent = World.instance.transform;

			var fire = (Fire)go.GetComponent(typeof(Fire));
			if (fire != null) {			
				fire.enabled = true;
				// Marked as enemy fire so OnTriggerEnter ignores it. Beam, electric and rocket
				// shots get no particle trail.
				fire.ennemi = true;
				fire.speed *= Game.instance.speed * 0.75F;
				
				switch (fire.type) {
				case Fire.Type._7_FIRE_BEAM:
				case Fire.Type._9_FIRE_ELECTRIC:
				case Fire.Type._11_FIRE_ROCKET:
					break;
					
				default:
					var particle = (GameObject)UnityEngine.Object.Instantiate(Game.instance.go_particle, this.transform.position, World.instance.transform.rotation);
					particle.transform.parent = go.transform;
					break;
				}
			}
			
			// A fired object that is itself a Rocher moves 20 times faster.
			var rocher = (Rocher)go.GetComponent(typeof(Rocher));
			if (rocher != null) {			
				rocher.speed *= 20.0F;
			}
			
			// STARPORT aims at the ship. BAT and SMALL set offset to a recoil distance that
			// UpdatePosition eases back to zero.
			switch (type) {
			case Rocher.Type.ROCHER_A_STARPORT:
				go.transform.LookAt(Game.instance.go_spaceship.transform, this.transform.up);
				break;
			case Rocher.Type.ROCHER_9_BAT:
				go.transform.rotation = this.transform.rotation;
				offset = 1;
				break;
			case Rocher.Type.ROCHER_1_SMALL:
				go.transform.rotation = this.transform.rotation;
				offset = 0.5F;
				break;
			default:
				go.transform.rotation = this.transform.rotation;
				break;
			}
		}
	}
	
	
	private void UpdatePosition() {
		
		switch (type) {
		case Rocher.Type.ROCHER_0_MEDUSE:
			animate.transform.Rotate(Vector3.left, Time.deltaTime * 90);
			// Pulses the scale between 0.6 and 1.0 (sine*0.2+0.8) while swaying sideways.
			animate.transform.localScale = Vector3.one * (Mathf.Sin(Time.time + offset) * 0.2F + 0.8F);
			transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
			transform.Translate(Vector3.right * Time.deltaTime * 0.2F * speed * Mathf.Sin(offset + Time.time * Game.instance.timer * 2) , Space.World);
			break;
			
		case Rocher.Type.ROCHER_1_SMALL:
			transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
			// The model sits back by offset, which falls 1 unit per second, so a 0.5 recoil
			// settles in half a second.
			model.transform.localPosition = Vector3.back * offset;
			if (offset > 0) offset -= Time.deltaTime;
			if (offset < 0) offset = 0;
			break;
			
		case Rocher.Type.ROCHER_3_ROCK:
			model.transform.Rotate(angle * Time.deltaTime * 30);
			transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
			break;
			
		case Rocher.Type.ROCHER_4_DONUT:
			transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
			transform.Translate(Vector3.right * Time.deltaTime * 5.0F * speed * Mathf.Sin(Time.time * Game.instance.timer * 2), Space.World);
			break;
			
		case Rocher.Type.ROCHER_6_SNAKE:
			if (previous != null) {
				// Followers turn toward the segment ahead and close a thirtieth of the gap each
				// frame, so a 6-unit gap moves 0.2.
				transform.LookAt(previous.transform, transform.up);
				var d = (previous.transform.position - transform.position).magnitude;
				transform.Translate(Vector3.forward * d / 30.0F, Space.World);
			} else {
				transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
				// The head moves forward and weaves by turning with a cosine of time.
				transform.Rotate(Vector3.up, Time.deltaTime * 50.0F * speed * Mathf.Cos((offset + Time.time * Game.instance.timer) * 5));
			}
			break;
			
		case Rocher.Type.ROCHER_7_BULLE:
			transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
			transform.Translate(Vector3.right * Time.deltaTime * speed * Mathf.Sin(Time.time * Game.instance.timer * 4 + offset), Space.World);
			break;
			
		case Rocher.Type.ROCHER_9_BAT:
			transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
			animate.transform.localPosition = Vector3.left * offset;
			if (offset > 0) offset -= Time.deltaTime;
			if (offset < 0) offset = 0;
			break;
			
		case Rocher.Type.ROCHER_B_CRAB:
			transform.LookAt(Game.instance.go_spaceship.transform, transform.up);
			transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
			break;
			
		case Rocher.Type.ROCHER_A_STARPORT:
			model.transform.Rotate(Vector3.forward * Time.deltaTime * 30);
			transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
			// Steps through the ship's fire objects every 10 seconds since spawn. Indices 5 to 10
			// and 12 are skipped by moving to the next index.
			var idx = (int)((Time.time - offset) / 10 % Game.instance.spaceshipScript.fireObjects.Length);
			while (idx == 5 || idx == 6 || idx == 7 || idx == 8 || idx == 12 || idx == 9 || idx == 10) {
				idx = (idx + 1) % Game.instance.spaceshipScript.fireObjects.Length;
			}
			fireObject = Game.instance.spaceshipScript.fireObjects[idx];
			break;
			
		case Rocher.Type.ROCHER_C_KILLER:
			transform.LookAt(Game.instance.go_spaceship.transform, transform.up);
			transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
			break;
			
		case Rocher.Type.ROCHER_E_ROCKET:
			// Homing turn: each frame rotates 2.5% of the way toward the ship on HARD and 1%
			// otherwise.
			var _relativePos = Quaternion.LookRotation(Game.instance.go_spaceship.transform.position - transform.position, transform.up);
			if (Game.instance.gameData.difficulty == GameData.DIFFICULTY.HARD) {
				transform.rotation = Quaternion.Slerp(transform.rotation, _relativePos, 0.025F);
			} else {
				transform.rotation = Quaternion.Slerp(transform.rotation, _relativePos, 0.01F);
			}
			transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
			break;
			
		default:
			transform.Translate(Vector3.forward * Time.deltaTime * speed * Game.instance.speed * Game.instance.timer, Space.World);
			break;
		}
	}
	
	
	/// <summary>
	/// Zeroes resist, deals 1 to 2 times damage to the ship and plays a haptic effect by type. All
	/// but STARPORT die without reward. It returns false on every path.
	/// </summary>
	private bool Hit(Spaceship spaceship) {
		if (spaceship != null) {	
			resist = 0;
			spaceship.TakeDamages(damage * (UnityEngine.Random.value + 1));
			
			switch (this.type) {
			case Rocher.Type.ROCHER_0_MEDUSE:
				TouchSense.instance.playBuiltinEffect( 97 );
				break;
			case Rocher.Type.ROCHER_1_SMALL:
				TouchSense.instance.playBuiltinEffect( 94 );
				break;
			case Rocher.Type.ROCHER_2_TANK:
				TouchSense.instance.playBuiltinEffect( 94 );
				break;
			case Rocher.Type.ROCHER_3_ROCK:
				TouchSense.instance.playBuiltinEffect( 100 );
				break;
			case Rocher.Type.ROCHER_4_DONUT:
				TouchSense.instance.playBuiltinEffect( 94 );
				break;
			default:
				break;
			}
			
			if (type != Rocher.Type.ROCHER_A_STARPORT) {
				DestroyMe(false);
			}
		}
		
		return false;
	}

	
	private void OnTriggerEnter(UnityEngine.Collider other) {
		
		if (type == Rocher.Type.MENU) {
			return;
		}
		
		var fire = (Fire)other.gameObject.GetComponent(typeof(Fire));
		if (fire != null) {
			// Enemy shots and shots already activated pass through.
			if (fire.ennemi) {
				return;
			}
			

			if (fire.activated) {
				return;
			}

			switch (fire.type) {
			// A laser cuts STARPORT resist by 40% and kills anything else at once with a reward,
			// without calling TakeDamages.
			case Fire.Type.LASER:
				if (type == Rocher.Type.ROCHER_A_STARPORT) {
					resist *= 0.6F;
				} else {
					DestroyMe(true);
				}
				return;
				
			case Fire.Type._4_FIRE_SLIME:
				if (type != Rocher.Type.ROCHER_A_STARPORT) {
					var data = Game.instance.spaceshipScript.current.niv_fire[4].niv_damages;
					// Each hit shrinks scale and resist by 9% while the scale ratio is above a
					// threshold. The threshold falls from 0.65 at level 0 to 0.4 at level 10, so
					// level 5 gives 0.525.
					var a = Mathf.Lerp(0.65F, 0.4F, data / 10.0F);
					if (this.transform.localScale.x / initialScale > a) {
						this.transform.localScale = this.transform.localScale * 0.91F;
						resist *= 0.91F;
					}
				}
				TakeDamages(fire);
				return;
				
			case Fire.Type._9_FIRE_ELECTRIC:
				// Freezes movement for twice the damage value in seconds, except rocks. The shot
				// is consumed without dealing damage.
				if (type != Rocher.Type.ROCHER_3_ROCK) {
					freezeDelay = Time.time + 2.0F * fire.GetDamages(Game.instance.spaceshipScript.current.niv_fire[(int)fire.type].niv_damages);
				}
				UnityEngine.Object.Destroy(other.gameObject);
				return;
				
			case Fire.Type._7_FIRE_BEAM:
				// Silences firing for the damage value in seconds. The beam is not consumed.
				silentDelay = Time.time + fire.GetDamages(Game.instance.spaceshipScript.current.niv_fire[(int)fire.type].niv_damages);
				return;
				
			default:
				// CRAB is knocked back 0.6 units on EASY and 0.3 on NORMAL.
				if (type == Rocher.Type.ROCHER_B_CRAB) {
					if (Game.instance.gameData.difficulty == GameData.DIFFICULTY.EASY) {
						this.transform.Translate(Vector3.forward * (-1.0F) * 0.6F, Space.World);
					}
					if (Game.instance.gameData.difficulty == GameData.DIFFICULTY.NORMAL) {
						this.transform.Translate(Vector3.forward * (-1.0F) * 0.3F, Space.World);
					}
				}
				TakeDamages(fire);
				break;
			}
		} else {
			// Any non-fire contact kills a non-STARPORT without reward. The spaceship and add-on
			// checks below still run.
			if (type != Rocher.Type.ROCHER_A_STARPORT) {
				DestroyMe(false);
			}
		}
		
		var spaceship = (Spaceship)other.gameObject.GetComponent(typeof(Spaceship));
		if (spaceship != null) {
			Hit(spaceship);
			Explosing();
			return;         
		}
		
		var addon = (Addon)other.gameObject.GetComponent(typeof(Addon));
		if (addon != null) {
			addon.DestroyMe();
			return;
		}
		
		// A second DestroyMe is a no-op. A surviving target shows a half-second damage effect.
		if (resist <= 0) {
			DestroyMe(true);
		} else if (onDamages) {
			var instance = (GameObject)UnityEngine.Object.Instantiate(onDamages, this.transform.position, Camera.main.transform.rotation);
			instance.transform.Rotate(90, 0, 0);
			UnityEngine.Object.Destroy(instance, 0.5F);
		}
	}
	
	
	/// <summary>
	/// BOMB uses its raw damages, while other fire scales with the ship's level for that type.
	/// SMALL dies to _1_FIRE_FIRE and takes a tenth of all else. REFLECT fires the incoming shot
	/// back through ShootFire, subject to its timer.
	/// </summary>
	private void TakeDamages(Fire fire) {
		
		float damages;
		
		if (fire.type == Fire.Type.BOMB) {
			damages = fire.damages;
		} else {
			damages = fire.GetDamages(Game.instance.spaceshipScript.current.niv_fire[(int)fire.type].niv_damages);
		}
		
		switch (type) {
		case Rocher.Type.ROCHER_1_SMALL:
			if (fire.type == Fire.Type._1_FIRE_FIRE) {
				damages = 1000;
			} else {
				damages /= 10F;
			}
			break;
		case Rocher.Type.ROCHER_5_REFLECT:
			ShootFire(fire.gameObject);
			break;
			
		default:
			break;
		}
		
		// Difficulty multiplies damage: 4 damage costs 14 resist on EASY, 8 on NORMAL, 6
		// otherwise.
		if (Game.instance.gameData.difficulty == GameData.DIFFICULTY.EASY) {
			resist -= damages * 3.5F;
		} else if (Game.instance.gameData.difficulty == GameData.DIFFICULTY.NORMAL) {
			resist -= damages * 2.0F;
		} else {
			resist -= damages * 1.5F;
		}
		
		if (resist <= 0) {
			DestroyMe(true);
		}
		
		fire.Hit(this);
	}
	
	
	/// <summary>
	/// Only schedules the death. Update carries it out once dieTime passes.
	/// </summary>
	private void DestroyMe(bool win, float delay) {
		dieTime = Time.time + delay;
		winVal = win;
	}
	
	
	private void DestroyMe(bool win) {
		// The destroyed flag makes any repeat call a no-op.
		if (destroyed) {
			return;
		}
		
		destroyed = true;
		
		if (Game.instance.spaceshipScript.current_level == 10 && type == Rocher.Type.ROCHER_A_STARPORT) {
			StateGame.checkVictory = Time.time;
		}

		// Rocks vanish at once with no reward or drops.
		if (type == Rocher.Type.ROCHER_3_ROCK) {
			UnityEngine.Object.Destroy(this.gameObject);
			Explosing();
			return;
		}
		
		// The next segment dies 0.15 seconds later with the same win flag, rippling down the
		// chain. The segment ahead drops its link to this one.
		if (type == Rocher.Type.ROCHER_6_SNAKE) {
			if (next != null) {
				var script = (Rocher)next.GetComponent(typeof(Rocher));
				if (script != null) {
					script.DestroyMe(win, 0.15F);
				}
			}
			if (previous != null) {
				var script = (Rocher)previous.GetComponent(typeof(Rocher));
				if (script != null) {
					script.next = null;
				}
			}
		}
		
		// Rewards apply only while the ship lives: resistInit*20 gold on EASY, *10 otherwise. A
		// resist of 12 gives 240 or 120.
		if (win && Game.instance.spaceshipScript.life > 0) {
			if (Game.instance.gameData.difficulty == GameData.DIFFICULTY.EASY) {
				if (type != Rocher.Type.ROCHER_3_ROCK) {
					Game.instance.gameData.gold += (int)(resistInit * 20);
				}
			} else {
				Game.instance.gameData.gold += (int)(resistInit * 10);
			}
			
			Game.instance.gameData.nb_kills[(int)type]++;
			switch (type) {
			case Rocher.Type.ROCHER_0_MEDUSE:
				break;
				
			case Rocher.Type.ROCHER_1_SMALL:
				var option = StateGame.GetGoodOption();
				
				if (option != null) {
					var p1 = (GameObject)UnityEngine.Object.Instantiate(option, transform.position, World.instance.transform.rotation);
					p1.transform.parent = World.instance.transform;
					p1.transform.Rotate(Vector3.up, 180.0f);
				}
				break;
				
			case Rocher.Type.ROCHER_2_TANK:
				// Spawns five copies of Game.instance.rocher0, fanned from -20 to +20 degrees
				// around the reversed heading, each at double speed.
				for (var j = -2; j < 3 ; ++j) {
					var go = (GameObject)UnityEngine.Object.Instantiate(Game.instance.rocher0, transform.position, World.instance.transform.rotation);
					go.transform.parent = World.instance.transform;
					go.transform.Rotate(Vector3.up, 180.0f + j * 10.0F);
					var script = (Rocher)go.GetComponent(typeof(Rocher));
					script.speed *= 2;
				}
				break;
				
			case Rocher.Type.ROCHER_3_ROCK:
				break;
				
			case Rocher.Type.ROCHER_4_DONUT:
				var go04 = (GameObject)UnityEngine.Object.Instantiate(Game.instance.circleFire, transform.position, World.instance.transform.rotation);
				go04.transform.parent = World.instance.transform;
				go04.transform.Rotate(Vector3.up, 180.0f);
				break;
			}
		}
		
		// A 1% chance of an option drop on any non-rock death, won or not.
		if (UnityEngine.Random.value > 0.99f) {
			var option = StateGame.GetGoodOption();
			
			if (option != null) {
				var go = (GameObject)UnityEngine.Object.Instantiate(option, this.transform.position, World.instance.transform.rotation);
				go.transform.parent = World.instance.transform;
				go.transform.Rotate(Vector3.up, 180.0f);
			}
		}
		

		Explosing();
		// The collider is disabled so no further triggers fire during the half second before
		// removal.
		collider.enabled = false;
		UnityEngine.Object.Destroy(this.gameObject, 0.5F);
	}
	
	
	/// <summary>
	/// In godMode, shows resist/resistInit for each labelled enemy, in rows 30 px apart up from y
	/// 770. It resets nbBloc so slots restart.
	/// </summary>
	private void OnGUI () {
		if (Game.instance.gameData.godMode == 1) {
			GUI.skin = Game.instance.mySkin;
			nbBloc = 0;
			if (type != Rocher.Type.ROCHER_3_ROCK && resistInit > 5) {
				GUI.Label(Game.MyRect(400, 770 - 30 * currentBloc, 80, 30), ((int)resist).ToString() + "/" + resistInit.ToString(), "statsRight");
			}
		}
	}
	
	
	private void Explosing() {
		// Uses the shared explodeDispose budget: each spawn adds 0.5 and none spawn above 2.0.
		// From 0, the fifth spawn reaches 2.5 and blocks more.
		if (onDeath != null && Game.explodeDispose <= 2.0F) {
			Game.explodeDispose += 0.5F;
			var instance = (GameObject)UnityEngine.Object.Instantiate(onDeath, this.transform.position, World.instance.transform.rotation);
		
			instance.transform.Rotate(90, 0, 0);
			UnityEngine.Object.Destroy(instance, 0.5F);
		}
	}
	
	
	/// <summary>
	/// The first call plays the effect and scatters the model's children. With one child or none,
	/// the object is destroyed instead. Later calls push children outward 0.2 units and spin them 5
	/// degrees each frame.
	/// </summary>
	public void Explode() {
		if (!explosing) {
			Explosing();
			explosing = true;
			if (model.transform.childCount > 1) {
				for (var i = 0; i < model.transform.childCount; ++i) {
					var transform = model.transform.GetChild(i);
					transform.transform.Translate(UnityEngine.Random.onUnitSphere);
					transform.transform.Rotate(UnityEngine.Random.onUnitSphere, UnityEngine.Random.Range(20, 340));
				}
			} else {
				UnityEngine.Object.Destroy(this.gameObject);
			}
		} else {
			if (model.transform.childCount > 1) {
				for (var i = 0; i < model.transform.childCount; ++i) {
					var transform = model.transform.GetChild(i);
					transform.transform.Translate((transform.transform.position - model.transform.position).normalized * 0.2F, Space.World);
					transform.transform.Rotate(transform.transform.forward, 5, Space.World);
				}
			}
		}
	}
}
