/*
 * A projectile's behaviour across its lifetime. Start applies the enemy look and speed and seeds
 * per-type random offsets. Each frame, Update moves the projectile through UpdatePosition and
 * removes it once it is more than 25 units from the screen object, except for LASER. Hit reacts to
 * an impact according to the type, and the activated flag makes later hits do nothing. GetFireRate
 * and GetDamages turn an upgrade level into stats.
 */
using UnityEngine;

public class Fire : MonoBehaviour {    
	
	public float damages = 1;
	public float damagesUpgraded = 2;
	public Type type;
	public float speed;
	public Material ennemiMat;
	private float offset = 0;
	/// <summary>
	/// Countdown for the side shot's wait before it turns; offset3 holds the turn's direction and
	/// progress, and 0 means not turning yet.
	/// </summary>
	private float offset2;
	private float offset3 = 0;
	
	public enum Type
	{
		_0_FIRE_DOT,
		_1_FIRE_FIRE,
		_2_FIRE_PLASMA,
		_3_FIRE_SIDE,
		_4_FIRE_SLIME,		
		_5_FIRE_BAT,
		_6_FIRE_DISC,
		_7_FIRE_BEAM,
		_8_FIRE_MINE,
		_9_FIRE_ELECTRIC,
		_10_FIRE_STAR,
		_11_FIRE_ROCKET,
		_12_FIRE_BACK,
		/// <summary>
		/// The numbered types come before COUNT, so COUNT is 13; LASER and BOMB follow it. Hit uses
		/// a type's numeric value as an index into the spaceship's fireObjects.
		/// </summary>
		COUNT,
		LASER,
		BOMB,		
	}
	
	public float rate;
	public float rateUpgraded;
	public bool activated = false;
	public bool ennemi = false;

	// Use this for initialization
	void Start () {
		if(ennemi) {
			if(ennemiMat!=null) {
				renderer.material=ennemiMat;
			}
			speed*=0.6f;
		}
		switch(type)
		{
			case Type._11_FIRE_ROCKET:
				if(ennemi) {
					transform.LookAt(Game.instance.go_spaceship.transform,transform.up);
				}
				break;	
			case Type._8_FIRE_MINE:
				offset=Random.Range(1.7f,2.3f);
				break;	
			case Type._3_FIRE_SIDE:
				offset=Random.Range(0,1f);
				offset2=1;
				offset3=0;
				transform.localScale*=Random.Range(0.7f,1.2f);
				break;	
			default:
								offset = Random.Range(0,3.14f);
				break;		
		}
		activated=false;
	}
	
	void Update () {
		if(gameObject==null) {
			return;
		}
		UpdatePosition();
		
		if(Vector3.Distance(transform.position,Game.instance.go_ecran.transform.position)>25 && type!=Type.LASER) {
			Destroy(gameObject);
		}
	}
	
	void UpdatePosition() {
		
		// Player shots move at their plain speed. Enemy shots are scaled by Game.instance.timer.
		float speedTimer = 1;
		if(ennemi) {
			speedTimer=Game.instance.timer;
		}
		
		switch(type)
		{
			case Type._0_FIRE_DOT:
			
				if(ennemi) {
					speedTimer*=0.5f;
				}
			
				transform.Translate(Vector3.forward * Time.deltaTime * speed * speedTimer,Space.Self);				
				break;
				
			case Type._2_FIRE_PLASMA:
				// The factor sin+0.8 runs from -0.2 to 1.8, so a plasma shot surges forward and
				// briefly drifts back.
				transform.Translate(Vector3.forward * Time.deltaTime * speedTimer * (Mathf.Sin(Time.time*10f+offset)+0.8f) * speed,Space.Self);
				transform.localScale*=(1f+0.02f*Game.instance.timer);
				break;
				
				case Type._10_FIRE_STAR:
				// The sideways term is not multiplied by deltaTime, so the star wobbles up to 0.1
				// units per frame.
				transform.Translate(0.1f*Vector3.left*Mathf.Sin(Time.time*8+offset)+Vector3.forward * Time.deltaTime * speed*speedTimer,Space.Self);
				break;

			case Type._6_FIRE_DISC:				
				transform.Translate(Vector3.forward * Time.deltaTime * speed * speedTimer,Space.Self);
			break;
			
			case Type._4_FIRE_SLIME:
				// The per-frame factor stays between 0.98 and 1.02, so the slime pulses in size.
				transform.localScale*=(Mathf.Sin(Time.time*5+offset)/50f+1f);
				transform.Translate(Vector3.forward * Time.deltaTime * speed * speedTimer,Space.Self);
				break;
				
			case Type.LASER:
				renderer.material.mainTextureOffset+=Vector2.up*Time.deltaTime;
				break;

			case Type._8_FIRE_MINE:
				// The offset starts at 1.7–2.3 and drops 0.8 per second. The mine slows to a stop,
				// idles, then swells 1% a frame. Starting at 2, it moves for 2.5 s, starts to grow
				// after 15 s and is destroyed 1.25 s later.
				offset-=0.8f*Time.deltaTime;
				if(offset>0) {
					transform.Translate(offset*Vector3.forward * Time.deltaTime * speed * speedTimer,Space.Self);
				}
				if(offset<-10f) {
					if(offset<-11f) {
						Destroy(gameObject);
						return;
					}
				transform.localScale*=1.01f;
				}		
				break;
					
			case Type._5_FIRE_BAT:
				transform.Translate(Vector3.forward * Time.deltaTime * speed * speedTimer,Space.Self);
				// The bat also drifts along the spaceship's world forward while it spins at
				// 150°/s.
				transform.Translate(Game.instance.go_spaceship.transform.forward * Time.deltaTime * speed * speedTimer,Space.World);
				transform.Rotate(Vector3.up,150f*Time.deltaTime*speedTimer);
				break;

			case Type._12_FIRE_BACK:
				transform.Translate(Vector3.back * Time.deltaTime * speed * speedTimer,Space.Self);
				break;		

			case Type._9_FIRE_ELECTRIC:
				transform.renderer.material.mainTextureOffset=new Vector2(0,Random.Range(0f,1f));
				transform.Translate(Vector3.forward * Time.deltaTime * speed * speedTimer,Space.Self);
				break;	
				
			case Type._3_FIRE_SIDE:
				transform.Translate(Vector3.forward * Time.deltaTime * speed * speedTimer,Space.Self);
				// Only the x scale is overwritten, oscillating between 0.06 and 0.1. The random
				// scaling from Start survives on y and z.
				transform.localScale=new Vector3(0.08f+0.02f*Mathf.Sin(20f*(Time.time+offset)),transform.localScale.y,transform.localScale.z);
				// The shot waits about one second, then picks a random turn direction. The turn
				// adds 300°/s until |offset3| reaches 100, which is roughly a 100° turn, scaled by
				// speedTimer.
				if(offset3==0) {
					offset2-=Time.deltaTime;
					if(offset2<0) {
						if(Random.value>0.5f) {
							offset3=1f;	
						}
						else {
							offset3=-1f;	
						}
					}
				}
				else {
					if(Mathf.Abs(offset3)<100f) {
						float offsetMath = Mathf.Sign(offset3)*300f*Time.deltaTime;
						offset3+=offsetMath;
						transform.Rotate(Vector3.up,offsetMath*speedTimer);
					}
				}
			break;
				
			default:
					transform.Translate(Vector3.forward * Time.deltaTime * speed * speedTimer,Space.Self);
				break;
		}		
	}
	
	
	public void Hit(Rocher rocherScript) {
		// Destroy takes effect only at the end of the frame, so the flag stops a second collision
		// in the same frame from acting again.
		if(activated) {
			return;
		}
		switch(type)
		{		
			case Type._4_FIRE_SLIME:
				// Splits into two half-size bat shots, each deflected up to 60°, with 3 less
				// damage. For example, a damage of 5 gives two bats of 2.
				if(damages>3) {
					for(int i =0;i<2;i++) {
						Object o = Game.instance.spaceshipScript.fireObjects[(int)Type._5_FIRE_BAT];
						GameObject g = (GameObject)Instantiate(o, transform.position, World.instance.transform.rotation);
						g.transform.parent=World.instance.transform;
						g.transform.localScale=transform.localScale*0.5f;
						g.transform.Rotate(Vector3.up,Random.Range(-60f,60f));
						Fire f = (Fire)g.GetComponent(typeof(Fire));
						f.damages=damages-3;
					}
				}
				activated=true;
				Destroy(gameObject);
				break;
				
			case Type._6_FIRE_DISC:
				// A disc survives the hit. It grows 10% while under 0.2 wide and is deflected up
				// to 30°.
				if(transform.localScale.x<0.2f) {
					transform.localScale=transform.localScale*1.1f;
				}
				transform.Rotate(Vector3.up,Random.Range(-30f,30f));
				break;	
				
			case Type.LASER:
				
				break;
				
			case Type.BOMB:
				// Damage decays by 30% per hit. For example, 20 becomes 14, then 9.8, and the bomb
				// is destroyed on the second hit.
				damages*=0.7f;
				if(damages<=10) {
					activated=true;
					Destroy(gameObject);
				}
				break;		

			default:
				activated=true;
				Destroy(gameObject);
				break;
		}
	}


	public float GetFireRate(int niv_firerate) {
		// Mathf.Lerp clamps t to [0,1]. Level 1 gives t=1, which is rate, and level 10 gives t=0,
		// which is rateUpgraded. Level 4 gives t=6/9, two thirds of the way from rateUpgraded to
		// rate.
		return Mathf.Lerp(rateUpgraded,rate,(10-niv_firerate)/(10f-1));
	}
	
	public float GetDamages(int niv_damages) {
		if(niv_damages==10) {
			// Level 10 is boosted 20% beyond damagesUpgraded. With the defaults this gives 2.4,
			// while level 4 gives 1.33.
			return damagesUpgraded*1.2f;
		}
		return Mathf.Lerp(damagesUpgraded,damages,(10-niv_damages)/(10f-1));
	}

}
