/*
 * Drives the game's music and its pooled sound effects from one singleton object. Start builds one
 * AudioSource per music layer, a pool of twelve effect sources and three mixer-group references.
 * Each frame, Update fades or starts the standard time-of-day tune according to weather and game
 * state, then lets the blimp, cave, underwater, golden-fly and end layers start or fade on their
 * own conditions. Other code plays effects through PlayGeneralClip, and Update keeps rescaling any
 * effect tied to a transform by its distance from the camera.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MySingleton<MusicManager> {
	
	
	public AudioMixer Mixer;
	
	public AudioClip[] arrDayTunes;
	public AudioClip[] arrSunsetTunes;
	public AudioClip[] arrNightTunes;
	public AudioClip[] arrSunriseTunes;
	public AudioClip[] arrBlimpTunes;
	public AudioClip[] arrCaveTunes;
	public AudioClip[] arrUnderwaterTunes;
	public AudioClip[] arrGoldenFlyTunes;
	public AudioClip[] arrEndTunes;
	
	/// <summary>
	/// Next clip position in each time-of-day list. Start seeds each one at a random index, and
	/// every pick advances and wraps it, so tunes cycle in order from a random starting point.
	/// </summary>
	private int iDayTune;
	private int iSunriseTune;
	private int iSunsetTune;
	private int iNightTune;
	
	private AudioSource StandardTune;
	private AudioSource BlimpTune;
	private AudioSource CaveTune;
	private AudioSource UnderwaterTune;
	private AudioSource GoldenFlyTune;
	private AudioSource EndTune;
	
	public AudioMixerGroup MusicGroup;
	public AudioMixerGroup SpecialGroup;
	public AudioMixerGroup SFXGroup;
	
	private AudioSource[] AuxilliaryAudioSources;
	/// <summary>
	/// Runs parallel to the pool and holds the transform each slot follows for attenuation, or null
	/// when the slot plays at a fixed volume.
	/// </summary>
	private Transform[] AuxilliaryAudioLocations;
	
	
	void Start () {
		
		StandardTune = gameObject.AddComponent<AudioSource>();
		BlimpTune = gameObject.AddComponent<AudioSource>();
		CaveTune = gameObject.AddComponent<AudioSource>();
		UnderwaterTune = gameObject.AddComponent<AudioSource>();
		GoldenFlyTune = gameObject.AddComponent<AudioSource>();
		EndTune = gameObject.AddComponent<AudioSource>();
		
		const int iAuxillarySources = 12;
		AuxilliaryAudioSources = new AudioSource[iAuxillarySources];
		AuxilliaryAudioLocations = new Transform[iAuxillarySources];
		
		for(int iSource = 0; iSource < iAuxillarySources; iSource++)
		{
			AuxilliaryAudioSources[iSource] = gameObject.AddComponent<AudioSource>();
			AuxilliaryAudioSources[iSource].loop = false;
			AuxilliaryAudioSources[iSource].playOnAwake = false;
			AuxilliaryAudioLocations[iSource] = null;
		}
		
		StandardTune.loop = false;
		BlimpTune.loop = false;
		CaveTune.loop = false;
		UnderwaterTune.loop = false;
		GoldenFlyTune.loop = false;
		EndTune.loop = false;
		
		StandardTune.playOnAwake = false;
		BlimpTune.playOnAwake = false;
		CaveTune.playOnAwake = false;
		UnderwaterTune.playOnAwake = false;
		GoldenFlyTune.playOnAwake = false;
		EndTune.playOnAwake = false;
		
		StandardTune.volume = 0;
		BlimpTune.volume = 0;
		CaveTune.volume = 0;
		UnderwaterTune.volume = 0;
		GoldenFlyTune.volume = 0;
		EndTune.volume = 0;
		
		// Each lookup takes the first matching group, so the mixer must contain at least one match
		// for each name or the indexing fails.
		MusicGroup = Mixer.FindMatchingGroups("Music")[0];
		SpecialGroup = Mixer.FindMatchingGroups("SpecialTunes")[0];
		SFXGroup = Mixer.FindMatchingGroups("SFX")[0];
		
		iDayTune = Random.Range(0, arrDayTunes.Length);
		iNightTune = Random.Range(0, arrNightTunes.Length);
		iSunriseTune = Random.Range(0, arrSunriseTunes.Length);
		iSunsetTune = Random.Range(0, arrSunsetTunes.Length);
		
	}
	
	/// <summary>
	/// Switches between two mixer snapshots over half a second and leaves the sources alone, so
	/// each tune keeps its own volume underneath.
	/// </summary>
	public void SetBackgrounMusic(bool bOn)
	{
		if(bOn)
		{
			Mixer.FindSnapshot("Standard").TransitionTo(0.5f);
		}
		else
		{
			Mixer.FindSnapshot("NoBGM").TransitionTo(0.5f);
		}
	}
	
	/// <summary>
	/// Starts a standard tune at once, without waiting for Update's time windows, when nothing is
	/// playing and both cloud amount and rain trend are under 0.5. The time of day falls into
	/// bands: above 3.5 or below 0.5 is sunrise, above 2.5 is night, above 1.5 is sunset, and
	/// anything else is day. For example, 2.7 plays the current night tune.
	/// </summary>
	public void ForceStartMusic()
	{
		if(!StandardTune.isPlaying && RainManager.instance.GetCloudAmount() < 0.5f && RainManager.instance.GetRainTrend() < 0.5f)
		{
			if(TimeOfDayManager.instance.CurTimeOfDay > 3.5f || TimeOfDayManager.instance.CurTimeOfDay < 0.5f)
			{
				StandardTune.clip = (arrSunriseTunes[iSunriseTune]);
				iSunriseTune++;
			}
			else if(TimeOfDayManager.instance.CurTimeOfDay > 2.5f)
			{
				StandardTune.clip = (arrNightTunes[iNightTune]);
				iNightTune++;
			}
			else if(TimeOfDayManager.instance.CurTimeOfDay > 1.5f)
			{
				StandardTune.clip = (arrSunsetTunes[iSunsetTune]);
				iSunsetTune++;
			}
			else
			{
				StandardTune.clip = (arrDayTunes[iDayTune]);
				iDayTune++;
			}		
			
			iDayTune %= arrDayTunes.Length;
			iNightTune %= arrNightTunes.Length;
			iSunriseTune %= arrSunriseTunes.Length;
			iSunsetTune %= arrSunsetTunes.Length;
			
			StandardTune.volume = 1;
			
			if(StandardTune.clip != null)
			{
				
				StandardTune.outputAudioMixerGroup = MusicGroup;
				StandardTune.Play();
				StandardTune.loop = false;
			}
			
		}
	}
	
	void Update () {
		
		// attenuation of the inworld sounds
		for(int iSource = 0; iSource < AuxilliaryAudioLocations.Length; iSource++)
		{
			if(AuxilliaryAudioSources[iSource].isPlaying && AuxilliaryAudioLocations[iSource] != null)
			{
				AuxilliaryAudioSources[iSource].volume = CalcAttenuation(AuxilliaryAudioLocations[iSource].position);
			}
			else
			{
				AuxilliaryAudioLocations[iSource] = null;
			}
		}
		
		
		// Standard music yields to death, menus, the start screen, any special layer or an
		// imminent blimp chase. It fades at 2 per second of unscaled time, so a full tune goes
		// silent in half a second even while the game is paused.
		if(Frog.instance.IsDead() ||
		   Frog.instance.GameState == Frog.GameStatus.Dead_Or_In_Menu ||
		   Frog.instance.GameState == Frog.GameStatus.InStartScreen	||
		   BlimpTune.isPlaying || CaveTune.isPlaying ||
		   UnderwaterTune.isPlaying || GoldenFlyTune.isPlaying ||
		   Blimp.instance.IsAboutToChase()
		  )
		{
			
			// only if standard is playing...
			
			if(StandardTune.isPlaying)
			{
				
				StandardTune.volume = Mathf.Clamp01(StandardTune.volume - Time.unscaledDeltaTime * 2);
				if (StandardTune.volume < Mathf.Epsilon)
				{
					StandardTune.Stop();
				}
			}
			
		}else if(!StandardTune.isPlaying && Frog.instance.HadFirstLand())
		{
			
			// A new tune starts only under clear skies and only inside four short time-of-day
			// windows, and the window decides the list. For example, 1.6 lies in 1.5–1.75 and
			// takes a sunset tune, while 0.9 lies in 0.85–1 and takes a day tune.
			if(RainManager.instance.GetCloudAmount() < 0.5f && RainManager.instance.GetRainTrend() < 0.5f)
			{
				if(	(TimeOfDayManager.instance.CurTimeOfDay > 0.85f && TimeOfDayManager.instance.CurTimeOfDay < 1f) ||
					(TimeOfDayManager.instance.CurTimeOfDay > 1.5f && TimeOfDayManager.instance.CurTimeOfDay < 1.75f) ||
					(TimeOfDayManager.instance.CurTimeOfDay > 2.85f && TimeOfDayManager.instance.CurTimeOfDay < 3f) ||
					(TimeOfDayManager.instance.CurTimeOfDay > 3.5f && TimeOfDayManager.instance.CurTimeOfDay < 3.75f)
				)
				{
					if(TimeOfDayManager.instance.CurTimeOfDay > 3.5f)
					{
						StandardTune.clip = (arrSunriseTunes[iSunriseTune]);
						iSunriseTune++;
					}
					else if(TimeOfDayManager.instance.CurTimeOfDay > 2.85f)
					{
						StandardTune.clip = (arrNightTunes[iNightTune]);
						iNightTune++;
					}
					else if(TimeOfDayManager.instance.CurTimeOfDay > 1.5f)
					{
						StandardTune.clip = (arrSunsetTunes[iSunsetTune]);
						iSunsetTune++;
					}
					else
					{
						StandardTune.clip = (arrDayTunes[iDayTune]);
						iDayTune++;
					}		
					
					iDayTune %= arrDayTunes.Length;
					iNightTune %= arrNightTunes.Length;
					iSunriseTune %= arrSunriseTunes.Length;
					iSunsetTune %= arrSunsetTunes.Length;
					
					StandardTune.volume = 1;
					
					if(StandardTune.clip != null)
					{
						
						StandardTune.outputAudioMixerGroup = MusicGroup;
						StandardTune.Play();
						StandardTune.loop = false;
					}
				}
			}
		}
		else
		{
			
			// Thunder fades a playing tune at 2 per second and heavy rain fades it at 0.5.
			// Otherwise a tune below half volume keeps falling, while one at half or above rises
			// at 0.5 per second, so a tune pushed under 0.5 does not recover.
			if(RainManager.instance.GetTimeInThunder() > 0)
			{
				StandardTune.volume -= Time.unscaledDeltaTime * 2;
			} else if(RainManager.instance.GetRainAmount() > 0.5f)
			{
				StandardTune.volume -= Time.unscaledDeltaTime * 0.5f;
			} else if(StandardTune.volume < 0.5f)
			{
				StandardTune.volume -= Time.unscaledDeltaTime * 0.5f;
			}else
			{
				StandardTune.volume += Time.unscaledDeltaTime * 0.5f;
			}
			
			if(StandardTune.volume <= 0)
			{
				StandardTune.Stop();
			}
			
		}
		
		// The special layers update every frame whichever branch ran above, and their isPlaying
		// states feed the yield test at the top of the next frame.
		PlayConditionalTune(BlimpTune, arrBlimpTunes, Blimp.instance.IsAcivelyChasing() && !Frog.instance.IsDead());
		PlayConditionalTune(CaveTune, arrCaveTunes, Frog.instance.m_InCave );
		PlayConditionalTune(UnderwaterTune, arrUnderwaterTunes, Frog.instance.m_InUnderWater );
		
		PlayGoldenFlySection(Frog.instance.m_GoldenWings);
		
		PlayEndTune();
	}
	
	/// <summary>
	/// A null clip means no end tune has started, so each death plays one random tune once. Once
	/// the frog is alive again, the tune fades at 2 per second and its clip is cleared, ready for
	/// the next death.
	/// </summary>
	private void PlayEndTune()
	{
		
		if(Frog.instance.IsDead())
		{
			
			if(EndTune.clip == null)
			{
				
				EndTune.clip = PickRandomFromArray(arrEndTunes);
				
				EndTune.outputAudioMixerGroup = SpecialGroup;
				EndTune.volume = 1;
				
				EndTune.Play();
				EndTune.loop = false;
			}
			
		}else if(!Frog.instance.IsDead())
		{
			EndTune.volume = Mathf.Max(EndTune.volume - Time.unscaledDeltaTime*2, 0);
			if(EndTune.volume <= Mathf.Epsilon)
			{
				EndTune.Stop();
				EndTune.clip = null;
			}
		}
	}
	
	/// <summary>
	/// Plays the first golden-fly clip once, then switches to the second clip on loop when the
	/// first ends. Leaving the section fades the volume at 0.25 per second, about four seconds from
	/// full. Below 0.01 the clip is cleared, so the next entry starts again from the first clip.
	/// </summary>
	private void PlayGoldenFlySection(bool bInSection)
	{
		
		float fVol;
		if(bInSection)
		{
			fVol = 1;
		}
		else
		{
			fVol = Mathf.Clamp01(GoldenFlyTune.volume - Time.unscaledDeltaTime*0.25f);
		}
		
		if(fVol < 0.01f)
		{
			GoldenFlyTune.Stop();
			GoldenFlyTune.clip = null;
			return;
		}
		
		GoldenFlyTune.volume = fVol;
		GoldenFlyTune.outputAudioMixerGroup = SpecialGroup;
		
		if(!GoldenFlyTune.isPlaying)
		{
			if(GoldenFlyTune.clip == null)
			{
				GoldenFlyTune.clip = arrGoldenFlyTunes[0];
				GoldenFlyTune.pitch = 1;
				GoldenFlyTune.volume = fVol;
				GoldenFlyTune.loop = false;
				GoldenFlyTune.Play();
			}
			else
			{
				GoldenFlyTune.clip = arrGoldenFlyTunes[1];
				GoldenFlyTune.pitch = 1;
				GoldenFlyTune.volume = fVol;
				GoldenFlyTune.loop = true;
				GoldenFlyTune.Play();
			}
		}
	}
	
	/// <summary>
	/// While the condition holds, the layer sits at full volume and draws a new random clip each
	/// time the previous one ends. When the condition fails, the layer fades at 0.25 per second and
	/// stops below 0.01.
	/// </summary>
	private void PlayConditionalTune(AudioSource Tune, AudioClip[] arrTunes, bool bCondition)
	{
		
		if(bCondition)
		{
			Tune.volume = 1;
			if(!Tune.isPlaying)
			{
				
				Tune.clip = PickRandomFromArray(arrTunes);
				
				if(Tune.clip != null)
				{
					
					Tune.outputAudioMixerGroup = SpecialGroup;
					Tune.volume = 1;
					
					Tune.Play();
					Tune.loop = false;
				}
			}
		}else
		{
			Tune.volume = Mathf.Clamp01(Tune.volume - Time.unscaledDeltaTime * 0.25f);
			if (Tune.volume < 0.01f)
			{
				Tune.Stop();
			}
		}
	}
	
	/// <summary>
	/// Only the x distance counts. With orthographic size 5 and aspect 2, the half-width is 10. A
	/// source within 7.5 units of the camera gets full volume, one 12.5 units off gets 1 − (12.5 −
	/// 7.5)/10 = 0.5, and one at 17.5 or more gets 0.
	/// </summary>
	public float CalcAttenuation(Vector3 position)
	{
		float fCamPosX = FrogCamera.instance.m_Transform.position.x;
		float fCamWidth = FrogCamera.instance.m_Camera.orthographicSize;
		fCamWidth *= FrogCamera.instance.m_Camera.aspect;
		float fCamHalf = fCamWidth * 0.75f;	// out of half
		float fCamLeftRightRange = 1f / (fCamWidth * 1.0f);
		float fAttenuationX = (Mathf.Abs(position.x - fCamPosX) - fCamHalf) * fCamLeftRightRange;
		return (1 - Mathf.Clamp01(fAttenuationX));
	}
	
		
	/// <summary>
	/// Claims the first idle pool source and plays a random clip from the array on the SFX group.
	/// It returns that source, or null when every source is busy or Start has not yet built the
	/// pool. A transform replaces the given volume with the camera attenuation.
	/// </summary>
	public AudioSource PlayGeneralClip(AudioClip[] playClip, float fVolume = 1, Transform emitLocation = null, float fDelay = 0 )
	{
		if(AuxilliaryAudioSources == null)
			return null;
		
		for(int iSource = 0; iSource < AuxilliaryAudioSources.Length; iSource++)
		{
			if(!AuxilliaryAudioSources[iSource].isPlaying)
			{
				
				// do location sound attenuation ?
				if(emitLocation != null)
				{
					AuxilliaryAudioLocations[iSource] = emitLocation;
					fVolume = CalcAttenuation(AuxilliaryAudioLocations[iSource].position);
				}
				
				AuxilliaryAudioSources[iSource].volume = fVolume;
				AuxilliaryAudioSources[iSource].outputAudioMixerGroup = SFXGroup;
				
				AuxilliaryAudioSources[iSource].clip = PickRandomFromArray(playClip);
				
				if(fDelay > Mathf.Epsilon)
				{
					AuxilliaryAudioSources[iSource].PlayDelayed(fDelay);
				}else
				{
					AuxilliaryAudioSources[iSource].Play();
				}
				
				return AuxilliaryAudioSources[iSource];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Single-clip form of the pool claim. Because a transform replaces the volume with
	/// attenuation, a requested volume below 1 is dropped and only reported as an error.
	/// </summary>
	public AudioSource PlayGeneralClip(AudioClip playClip, float fVolume = 1, Transform emitLocation = null, float fDelay = 0 )
	{
		for(int iSource = 0; iSource < AuxilliaryAudioSources.Length; iSource++)
		{
			if(!AuxilliaryAudioSources[iSource].isPlaying)
			{
				
				
				// do location sound attenuation ?
				if(emitLocation != null)
				{
					if(fVolume < 1.0f)
					{
						Debug.LogError("Attenuation of sounds with volume less than 1f is not supported!");		
					}
					AuxilliaryAudioLocations[iSource] = emitLocation;
					fVolume = CalcAttenuation(AuxilliaryAudioLocations[iSource].position);
				}
				
				AuxilliaryAudioSources[iSource].volume = fVolume;
				AuxilliaryAudioSources[iSource].outputAudioMixerGroup = SFXGroup;
				
				AuxilliaryAudioSources[iSource].clip = playClip;
				
				if(fDelay > Mathf.Epsilon)
				{
					AuxilliaryAudioSources[iSource].PlayDelayed(fDelay);
				}else
				{
					AuxilliaryAudioSources[iSource].Play();
				}
				
				return AuxilliaryAudioSources[iSource];
			}
		}
		
		// With every source busy, logs what each one is playing, then pauses the editor through
		// Debug.Break before returning null.
		Debug.LogError("Out of sound sources to use for effect " + playClip.name);
		for(int iDebugPrint = 0; iDebugPrint < AuxilliaryAudioSources.Length; iDebugPrint++)
		{
			if(AuxilliaryAudioSources[iDebugPrint].isPlaying)
			{
				if(AuxilliaryAudioSources[iDebugPrint].clip != null)
				{
					Debug.LogWarning (" --- Source #" + iDebugPrint + " is playing " + AuxilliaryAudioSources[iDebugPrint].clip.name);
				} else 
				{
					Debug.LogWarning (" --- Source #" + iDebugPrint + " is playing but has not clip?!?!?");
				}
			}
				
		}
		
		// haven't returned, let's break potentially.
		Debug.Break();
		
		return null;
	}
	
	/// <summary>
	/// Avoids repeating last_pick when there is more than one clip by stepping forward and
	/// wrapping. For example, with three clips and last_pick 2, a roll of 2 becomes 0. The chosen
	/// index is written back for the next call.
	/// </summary>
	public static AudioClip PickRandomFromArray(AudioClip[] array, ref int last_pick)
	{
		if(array == null || array.Length == 0)
		{
			return null;
		}
		
		int iRandom = Random.Range(0,array.Length);
		while(iRandom == last_pick && array.Length > 1)
		{
			iRandom++;
			iRandom %= array.Length;
		}
		last_pick = iRandom;
		
		return array[iRandom];
	}
	
	public static AudioClip PickRandomFromArray(AudioClip[] array)
	{
		if(array == null || array.Length == 0)
		{
			return null;
		}
		
		int iRandom = Random.Range(0,array.Length);
		return array[iRandom];
	}
	
	/// <summary>
	/// Acts only on an idle source, so repeated calls never cut a playing clip. Without a group, it
	/// routes to the singleton's SFX group.
	/// </summary>
	public static void PlayRandomClip(AudioSource Tune, AudioClip[] arrTunes, AudioMixerGroup mixerGroup = null, float fVolume = 1f)
	{
		if(!Tune.isPlaying)
		{
			
			Tune.clip = PickRandomFromArray(arrTunes);
			
			if(Tune.clip != null)
			{
				
				if(mixerGroup != null)
				{
					Tune.outputAudioMixerGroup = mixerGroup;
				}else
				{
					Tune.outputAudioMixerGroup = MusicManager.instance.SFXGroup;
				}
				
				Tune.volume = fVolume;
				
				Tune.Play();
				Tune.loop = false;
			}
		}
	}
	
}
