/*
 * Keeps the world's ambient sound going. A main loop crossfades between swamp, cave and underwater
 * clips depending on where the frog is, a rain loop follows the rain amount, and a sky loop rises
 * with the frog's height. A coroutine plays random one-shot swamp flavours in between. Start must
 * build the sources and groups before Update or the coroutine run, and all fades here use scaled
 * time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;

public class SwampAmbientSounds : MySingleton<SwampAmbientSounds> {

	public AudioMixer Mixer;
	
	public AudioClip SwampAmbientClip;
	public AudioClip RainClip;
	public AudioClip[] arrSwampFlavours; 
	public AudioClip CaveAmbience;
	public AudioClip SkyAmbience;
	public AudioClip UnderwaterAmbience;
	
	private AudioSource SwampAmbientLoop;
	private AudioSource RainLoop;
	private AudioSource SwampFlavour;
	private AudioSource AirAmbientLoop;
	
	private AudioMixerGroup AmbientLoopGroup;
	private AudioMixerGroup FlavourGroup;
	
	void Start () {
	
		SwampAmbientLoop = gameObject.AddComponent<AudioSource>();
		RainLoop = gameObject.AddComponent<AudioSource>();
		SwampFlavour = gameObject.AddComponent<AudioSource>();
		AirAmbientLoop = gameObject.AddComponent<AudioSource>();
		
		AirAmbientLoop.loop = true;
		SwampAmbientLoop.loop = true;
		RainLoop.loop = true;
		SwampFlavour.loop = false;
		
		AirAmbientLoop.playOnAwake = false;
		SwampAmbientLoop.playOnAwake = false;
		RainLoop.playOnAwake = false;
		SwampFlavour.playOnAwake = false;
		
		// Each lookup takes the first matching group, so the mixer needs at least one match for
		// each name.
		AmbientLoopGroup = Mixer.FindMatchingGroups("Ambient")[0];
		FlavourGroup = Mixer.FindMatchingGroups("Flavour")[0];
		
		SwampAmbientLoop.clip = SwampAmbientClip;
		SwampAmbientLoop.outputAudioMixerGroup = AmbientLoopGroup;
		SwampAmbientLoop.volume = 1;
		SwampAmbientLoop.Play();
		
		RainLoop.clip = RainClip;
		RainLoop.outputAudioMixerGroup = AmbientLoopGroup;
		
		AirAmbientLoop.outputAudioMixerGroup = AmbientLoopGroup;
		
		SwampFlavour.outputAudioMixerGroup = FlavourGroup;
		
		// The coroutine is started by name, so the method must stay named DoSwampAmbientSounds.
		StartCoroutine("DoSwampAmbientSounds");
		
	}
	
	void Update()
	{
		
		// set rain volume to rain amount
		RainLoop.volume = RainManager.instance.GetRainAmount();
		// Rain volume copies the rain amount each frame, and the loop runs only while that value
		// is above Mathf.Epsilon.
		if(RainLoop.volume < Mathf.Epsilon && RainLoop.isPlaying)
		{
			RainLoop.Stop();
		}
		if(RainLoop.volume > Mathf.Epsilon && !RainLoop.isPlaying)
		{
			RainLoop.Play();
		}
		
		bool bAmbientAllowed = true;
		
		// A change of location fades the main loop out at 3 per second, about a third of a second
		// from full. The clip is then swapped and restarted at zero, and later frames fade it back
		// in at the same rate.
		if(Frog.instance.m_InCave )
		{
			
			bAmbientAllowed = false;
			
			if(SwampAmbientLoop.clip != CaveAmbience)
			{
				float fVol = SwampAmbientLoop.volume - (Time.deltaTime*3);
				if(fVol <= 0)
				{
					SwampAmbientLoop.Stop();
					SwampAmbientLoop.clip = CaveAmbience;
					SwampAmbientLoop.volume = 0;
					SwampAmbientLoop.loop = true;
					SwampAmbientLoop.Play();
				}
				else
				{
					SwampAmbientLoop.volume = fVol;
				}
			}
			else
			{
				float fVol = SwampAmbientLoop.volume + (Time.deltaTime*3);
				fVol = Mathf.Clamp01(fVol);
				SwampAmbientLoop.volume = fVol;
			}
		}else
		if(Frog.instance.m_InUnderWater )
		{
			
			bAmbientAllowed = false;
			
			if(SwampAmbientLoop.clip != UnderwaterAmbience)
			{
				float fVol = SwampAmbientLoop.volume - (Time.deltaTime*3);
				if(fVol <= 0)
				{
					SwampAmbientLoop.Stop();
					SwampAmbientLoop.clip = UnderwaterAmbience;
					SwampAmbientLoop.volume = 0;
					SwampAmbientLoop.loop = true;
					SwampAmbientLoop.Play();
				}
				else
				{
					SwampAmbientLoop.volume = fVol;
				}
			}
			else
			{
				float fVol = SwampAmbientLoop.volume + (Time.deltaTime*3);
				fVol = Mathf.Clamp01(fVol);
				SwampAmbientLoop.volume = fVol;
			}
		}
		else if(SwampAmbientLoop.clip != SwampAmbientClip)
		{
			float fVol = SwampAmbientLoop.volume - (Time.deltaTime*3); 
			if(fVol <= 0)
			{
				SwampAmbientLoop.Stop();
				SwampAmbientLoop.clip = SwampAmbientClip;
				SwampAmbientLoop.volume = 0;
				SwampAmbientLoop.loop = true;
				SwampAmbientLoop.Play();
			} else
			{
				SwampAmbientLoop.volume = fVol;
			}
		}else
		{
			float fVol = SwampAmbientLoop.volume + (Time.deltaTime*3); 
			// Rain caps the swamp bed at 1 minus half the rain volume. For example, rain at 0.6
			// leaves at most 0.7.
			fVol = Mathf.Clamp(fVol, 0, 1f - (RainLoop.volume*0.5f));
			SwampAmbientLoop.volume = fVol;
		}
		
		float fAirVolumeChangeSpeed = 0.5f;

		
		// The sky loop is allowed only outside caves and water, after four seconds of play and
		// while the frog is alive.
		if(bAmbientAllowed && Frog.instance.GetTimeSinceStartOfGame() > 4.0f && !Frog.instance.IsDead())
		{
			// The target rises with height: y of 5 or lower gives 0, y of 17.5 gives 0.5, and y of
			// 30 or higher gives 1.
			float fAirVol = Mathf.Clamp01((Frog.instance.m_Transform.position.y-5)/25.0f);
			
			
			if(fAirVol > 0)
			{
				if(!AirAmbientLoop.isPlaying)
				{
					AirAmbientLoop.clip = SkyAmbience;
					AirAmbientLoop.volume = 0;
					AirAmbientLoop.loop = true;
					AirAmbientLoop.Play();
				}
				
				if(Mathf.Abs(fAirVol - AirAmbientLoop.volume) > Mathf.Epsilon)
				{
					// Volume steps toward the target at 0.5 per second in whichever direction
					// closes the gap.
					float dir = Mathf.Sign(fAirVol - AirAmbientLoop.volume);
					float fNewAudioVolume = AirAmbientLoop.volume + Time.deltaTime*dir*fAirVolumeChangeSpeed; 
					AirAmbientLoop.volume = Mathf.Clamp(fNewAudioVolume, 0, 1);
				}
				
			}else
			{
				float fVol = AirAmbientLoop.volume - Time.deltaTime*fAirVolumeChangeSpeed; 
				if(fVol <= 0)
				{
					AirAmbientLoop.Stop();
				} else
				{
					AirAmbientLoop.volume = Mathf.Clamp(fVol, 0, 1);
				}
			}
			
		}else if(AirAmbientLoop.isPlaying)
		{
			// When the sky loop is not allowed, a playing one fades at the same rate and stops at
			// zero.
			float fVol = AirAmbientLoop.volume - Time.deltaTime*fAirVolumeChangeSpeed; 
			if(fVol <= 0)
			{
				AirAmbientLoop.Stop();
			} else
			{
				AirAmbientLoop.volume = Mathf.Clamp(fVol, 0, 1);
			}
		}
	}
	
	/// <summary>
	/// Runs forever: waits a random 0 to 10 seconds, plays one random flavour clip on the flavour
	/// group, waits until that clip ends, then repeats.
	/// </summary>
	IEnumerator DoSwampAmbientSounds () {
		
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(0f,10f));
			
			MusicManager.PlayRandomClip(SwampFlavour, arrSwampFlavours, FlavourGroup);
			
			while(SwampFlavour.isPlaying)
			{
				yield return null;
			}
		}
	}
}
