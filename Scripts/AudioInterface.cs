/*
 * Central sound player. Clips assigned in the scene are played through four AudioSource components
 * taken from the camera: one for music and three effect channels. Other scripts reach it through
 * the static instance and call PlayMusique or PlayFX with an enum value. Each Stop method silences
 * one channel. The audio flag gates both play methods, so turning it off blocks new sounds but
 * leaves sounds that are already playing. Start must run before any play or stop call, since the
 * channels are only assigned there.
 */
using UnityEngine;

public class AudioInterface : MonoBehaviour {

	// Audio Clip declarations
	public  AudioClip musiqueMenu;
	public  AudioClip musiqueGame;
	public  AudioClip bossloop1;
	public  AudioClip bossloop2;
	public  AudioClip bullet1;
	public  AudioClip bullet2;
	public  AudioClip combustionVaisseauIN;
	public  AudioClip deplacementGrosVaisseauEnemi;
	public  AudioClip deplacement_enemi_1;
	public  AudioClip explosionDeBase;
	public  AudioClip explosionboss;
	public  AudioClip gongratZ;
	public  AudioClip laser_enemi_slow;
	public  AudioClip laser1;
	public  AudioClip level1music;
	public  AudioClip malus_1;
	public  AudioClip petitbullet1;
	public  AudioClip petitbullet1Seq;
	public  AudioClip petitbullet2;
	public  AudioClip petitbullet2Seq;
	public  Camera camera; 
	public 	bool audio = true;
		
	// Audio Source creation
	private AudioSource audioSourceMusique;
	private AudioSource audioSourceFX1;
	private AudioSource audioSourceFX2;
	private AudioSource audioSourceFX3;
	
	public enum FX {
		OFF,
		BOSSLOOP1,
		BOSSLOOP2,
		BULLET1,
		BULLET2,
		COMBUSTIONVAISSEAUIN,
		DEPLACEMENTGROSVAISSEAUENEMI,
		DEPLACEMENT_ENEMI_1,
		EXPLOSIONDEBASE,
		EXPLOSIONBOSS,
		GONGRATZ,
		LASER_ENEMI_SLOW,
		LASER1,
		LEVEL1MUSIC,
		MALUS_1,
		PETITBULLET1,
		PETITBULLET1SEQ,
		PETITBULLET2,
		PETITBULLET2SEQ,		
	}
	
	public enum Musique {
		OFF,
        MENU,
        GAME
	}
	
	private FX currentPlayingFX;
	private Musique currentPlayingMusique;
	
	public static AudioInterface instance = null;
	
    void Awake() 
    {
        // A second instance logs an error but still replaces the first as the static instance.
        if (instance != null)
        {
            Debug.LogError("Cannot instantiate singleton twice!");
        }

        instance = this;
    }
	
	void Start () 
	{
		AudioSource[] sources =  camera.GetComponents<AudioSource>();
		// The camera needs exactly four AudioSource components, in the order music, then effect
		// channels 1 to 3; with any other count, all four channels stay unassigned.
		if (sources.Length == 4)
		{
			audioSourceMusique = sources[0];
			audioSourceFX1 = sources[1];
			audioSourceFX2 = sources[2];
			audioSourceFX3 = sources[3];
		}
	}
	
	
	public void StopMusique()
	{
		currentPlayingMusique = Musique.OFF;
		audioSourceMusique.Stop();
	}
	/// <summary>
	/// All three effect Stop methods reset the same current-effect marker, as well as stopping
	/// their own channel.
	/// </summary>
	public void StopFX1()
	{
		currentPlayingFX = FX.OFF;
		audioSourceFX1.Stop();
	}
	public void StopFX2()
	{
		currentPlayingFX = FX.OFF;
		audioSourceFX2.Stop();
	}
	public void StopFX3()
	{
		currentPlayingFX = FX.OFF;
		audioSourceFX3.Stop();
	}
		
	public void PlayMusique(Musique musique)
	{
		if (!audio)
			return;
		// Asking for the music that is already playing returns early, so calling PlayMusique(MENU)
		// every frame does not restart the track.
		if (currentPlayingMusique == musique && audioSourceMusique.isPlaying)
			return;
		
		AudioClip sound = null;
		switch(musique)
		{
			case Musique.MENU:
				sound = musiqueMenu;
				break;
			case Musique.GAME:
				sound = musiqueGame;
				break;
		}
		
		// OFF, or a slot with no clip assigned, leaves sound null, so the music channel is stopped
		// instead.
		if (sound == null)
		{
			currentPlayingMusique = Musique.OFF;
			audioSourceMusique.Stop();
			return;
		}
		
		audioSourceMusique.clip = sound;
		audioSourceMusique.Play();			
		currentPlayingMusique = musique;	
	}
	
	public void PlayFX(FX fx)
	{
		if (!audio)
			return;
		if (currentPlayingFX == fx && audioSourceFX1.isPlaying)
		{
			audioSourceFX1.Play();			
			return;
		}
		
		AudioClip sound = null;
		// Channel routing: BOSSLOOP, BULLET, EXPLOSIONDEBASE, GONGRATZ, LEVEL1MUSIC and
		// PETITBULLET values go to FX1; the movement, EXPLOSIONBOSS, laser and MALUS_1 values go
		// to FX2; COMBUSTIONVAISSEAUIN alone goes to FX3. PlayOneShot lets several sounds on one
		// channel overlap instead of replacing its clip.
		switch(fx)
		{

		case FX.BOSSLOOP1:
			audioSourceFX1.PlayOneShot(bossloop1);
			break;
		case FX.BOSSLOOP2:
			audioSourceFX1.PlayOneShot(bossloop2);
			break;
		case FX.BULLET1:
			audioSourceFX1.PlayOneShot(bullet1);
			break;
		case FX.BULLET2:
			audioSourceFX1.PlayOneShot(bullet2);
			break;
		case FX.COMBUSTIONVAISSEAUIN:
			audioSourceFX3.PlayOneShot(combustionVaisseauIN);
			break;
		case FX.DEPLACEMENTGROSVAISSEAUENEMI:
			audioSourceFX2.PlayOneShot(deplacementGrosVaisseauEnemi);
			break;
		case FX.DEPLACEMENT_ENEMI_1:
			audioSourceFX2.PlayOneShot(deplacement_enemi_1);
			break;
		case FX.EXPLOSIONDEBASE:
			audioSourceFX1.PlayOneShot(explosionDeBase);
			break;
		case FX.EXPLOSIONBOSS:
			audioSourceFX2.PlayOneShot(explosionboss);
			break;
		case FX.GONGRATZ:
			audioSourceFX1.PlayOneShot(gongratZ);
			break;
		case FX.LASER_ENEMI_SLOW:
			audioSourceFX2.PlayOneShot(laser_enemi_slow);
			break;
		case FX.LASER1:
			audioSourceFX2.PlayOneShot(laser1);
			break;
		case FX.LEVEL1MUSIC:
			audioSourceFX1.PlayOneShot(level1music);
			break;
		case FX.MALUS_1:
			audioSourceFX2.PlayOneShot(malus_1);
			break;
		case FX.PETITBULLET1:
			audioSourceFX1.PlayOneShot(petitbullet1);
			break;	
		case FX.PETITBULLET1SEQ:
			audioSourceFX1.PlayOneShot(petitbullet1Seq);
			break;	
		case FX.PETITBULLET2:
			audioSourceFX1.PlayOneShot(petitbullet2);
			break;	
		case FX.PETITBULLET2SEQ:
			audioSourceFX1.PlayOneShot(petitbullet2Seq);
			break;	
		}
		
		if (sound == null)
		{
			currentPlayingFX = FX.OFF;
			return;
		}
		currentPlayingFX = fx;
	}
	
}
