/*
 * Keeps named sounds in a static Hashtable that maps each name to a Snd record owning its own
 * GameObject and AudioSource, plus a separate pool of unnamed AudioSource objects for one-shot
 * positional sounds. Process must be called once per frame, since the play and stop calls only set
 * a fade state and Process applies the volume ramp using Time.deltaTime. A fade-out that runs to
 * its end stops the source from inside Process. PlaySound and PlayMusic create a named sound on
 * first use by loading a clip from Resources, using the name as the path.
 */
using UnityEngine;
using System.Collections;

public class fwAudio : MonoBehaviour
{
	
	/// <summary>
	/// Per-name state: mState picks which ramp Process applies, mFadeVal counts seconds into the
	/// current ramp, and mVolume is the full level that both ramps scale by.
	/// </summary>
	public class Snd
	{
		public GameObject mGo;
		public int mState;
		public float mFadeVal;
		public bool mUseFadeIn;
		public bool mUseFadeOut;
		public float mFadeInLength;
		public float mFadeOutLength;
		public float mVolume;
		public Snd()
		{
			mGo = null;
			mState = SoundState_NORMAL;
			mFadeVal = 0;
			mUseFadeIn = false;
			mUseFadeOut = false;
			mFadeInLength = 2.0f;
			mFadeOutLength = 2.0f;
			mVolume = 1.0f;
		}
	}
	
	/// <summary>
	/// Keys are the names passed to CreateSound; Hashtable.Add throws on a duplicate key, so
	/// creating the same name twice fails until DestroySound removes it.
	/// </summary>
	static Hashtable mSound = new Hashtable();
		
	const int SoundState_NORMAL = 0;
	const int SoundState_FADEIN = 1;
	const int SoundState_FADEOUT = 2;
	
	/// <summary>
	/// GameObjects reused by Play3DSound; an object counts as free whenever its AudioSource is not
	/// playing.
	/// </summary>
	static ArrayList mPool = new ArrayList();
	static GameObject mRoot = new GameObject("Root_Audio");
	
	#region mandatory
	public static string GetName()
	{
		return "Audio";
	}
	
	public static string GetVersion()
	{
		return "v3.0";
	}
	
	public static string GetDate()
	{
		return "04-03-2012";
	}
	#endregion
	
	#region init
	/// <summary>
	/// Pre-fills 20 pool objects; GetFreeObjectInPool grows the pool later, up to 100.
	/// </summary>
	public static void Init()
	{
		
		for(int s = 0; s < 20; s++)
		{
			PoolAddObject();
		}
	}
	#endregion
	
	#region process
	public static void Process()
	{
		// Code reached from this loop must not add or remove table entries, since a Hashtable
		// enumerator throws once the table changes; RealStopSound only calls Stop.
		foreach(DictionaryEntry entry in mSound)
		{
			Snd snd = entry.Value as Snd;
	
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			switch(snd.mState)
			{
			case SoundState_NORMAL:
				break;
				
			case SoundState_FADEIN:
				snd.mFadeVal += Time.deltaTime;
				
				// Example: length 2, volume 0.8, after 1 s mFadeVal is 1, giving 1 / 2 * 0.8 =
				// 0.4.
				float valFadeIn = snd.mFadeVal / snd.mFadeInLength * snd.mVolume;
				
				audio.volume = valFadeIn;
				// The last step can overshoot the length, so the exact target volume is set when
				// the ramp ends.
				if(snd.mFadeVal > snd.mFadeInLength)
				{
					snd.mState = SoundState_NORMAL;
					audio.volume = snd.mVolume;
				}
				break;
				
			case SoundState_FADEOUT:
				snd.mFadeVal += Time.deltaTime;
				
				// Example: length 2, volume 1, after 0.5 s gives (1 - 0.25) * 1 = 0.75.
				float valFadeOut = (1.0f - snd.mFadeVal / snd.mFadeOutLength) * snd.mVolume;
				
				audio.volume = valFadeOut;
				
				if(snd.mFadeVal > snd.mFadeOutLength)
				{
					// Volume goes back to mVolume before stopping, so a later play without fade
					// starts at full level rather than near zero.
					snd.mState = SoundState_NORMAL;
					audio.volume = snd.mVolume;
					RealStopSound(entry.Key as string);
				}
				break;
			}
		}
	}
		
	/// <summary>
	/// Reuses the fade-in ramp: mFadeVal is seeded so the ramp starts at the current volume, e.g.
	/// volume 0.5, target 1 and length 2 give mFadeVal 1. A target under the current volume is
	/// taken at once, since the ramp only rises.
	/// </summary>
	public static void FadeTo(string name, float vol, float length)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			
			snd.mState = SoundState_FADEIN;
			snd.mFadeInLength = length;
			snd.mFadeVal = audio.volume < vol ? audio.volume / vol * length : length;
			snd.mVolume = vol;
		}
	}
	#endregion
	
	#region sound
	/// <summary>
	/// Resources.Load returns null for a missing path, and the sound is still registered with a
	/// null clip.
	/// </summary>
	public static GameObject CreateSound(string name, string file, GameObject parent)
	{
		AudioClip clip = Resources.Load(file, typeof(AudioClip)) as AudioClip;
		return CreateSound(name, clip, parent);
	}
	
	public static GameObject CreateSound(string name, string file, Vector3 pos)
	{
		AudioClip clip = Resources.Load(file, typeof(AudioClip)) as AudioClip;
		return CreateSound(name, clip, pos);
	}

	public static GameObject CreateSound(string name, AudioClip clip, GameObject parent)
	{
		// The object is made at the origin and then parented; assigning transform.parent keeps the
		// world position, so it stays at the world origin.
		GameObject go = CreateSound(name, clip, Vector3.zero);
		AttachSound(name, parent);
		
		return go;
	}
	
	public static GameObject CreateSound(string name, AudioClip clip, Vector3 pos)
	{
		Snd snd = new Snd();
		snd.mGo = new GameObject("AudioSource_" + name);
		snd.mGo.transform.position = pos;
		
		AudioSource audio = snd.mGo.AddComponent<AudioSource>();
		audio.playOnAwake = false;
		audio.clip = clip;
		audio.volume = 1.0f;
		snd.mVolume = 1.0f;
		
		// Throws if the name is already registered.
		mSound.Add(name, snd);
		
		return snd.mGo;
	}
	
	public static void AttachSound(string name, GameObject parent)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			
			GameObject go = snd.mGo;
			go.transform.parent = parent.transform;
		}
	}
	
	public static void DestroySound(string name)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			
			// Once removed, a later PlaySound with this name takes the load-and-create path again.
			Destroy(snd.mGo);
			
			mSound.Remove(name);
		}
	}
	
	// -------------- basic sound ------------------------
	public static void PlaySound(string name, bool useFade)
	{
		// A known name restarts from the beginning; with useFade the volume ramps from 0 to
		// mVolume over mFadeInLength. An unknown name loads a clip at that path, registers it and
		// recurses once, which then takes the known-name branch; if no clip loads, nothing
		// happens.
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			if(audio)
			{		
				snd.mUseFadeIn = useFade;
				
				if(snd.mUseFadeIn)
				{
					snd.mState = SoundState_FADEIN;
					snd.mFadeVal = 0.0f;
					audio.volume = 0.0f;
				}
				
				// Without fade the current volume is kept as it is.
				audio.Play();
			}
		}
		else
		{
			AudioClip clip = Resources.Load(name, typeof(AudioClip)) as AudioClip;
			
			if(clip)
			{
				CreateSound(name, clip, Vector3.zero);
				PlaySound(name, useFade);
			}
		}
	}
	
	public static void PlaySound(string name, Vector3 pos, bool useFade)
	{
		// Position is applied after playing; if the load failed there is no entry and nothing
		// moves.
		PlaySound(name, useFade);
		
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			
			GameObject go = snd.mGo;
			
			go.transform.position = pos;
		}
	}
	
	public static void PlaySound(string name, float volume, bool useFade)
	{
		PlaySound(name, useFade);
		// SetVolume also sets mVolume, so during a fade-in the next Process recomputes the ramp
		// toward the new level.
		SetVolume(name, volume);
	}
	
	public static void PlaySound(string name, Vector3 pos, float volume, bool useFade)
	{
		PlaySound(name, pos, useFade);
		SetVolume(name, volume);
	}
	
	// pause/stop
	public static void PauseSound(string name)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			audio.Pause();
		}
	}
	
	/// <summary>
	/// Fades out only when SetFadeOut enabled it and the source is playing; the ramp starts from
	/// mVolume, not from the current volume. Otherwise it stops at once.
	/// </summary>
	public static void StopSound(string name)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			
			if((snd.mUseFadeOut)&&(snd.mGo.GetComponent<AudioSource>().isPlaying))
			{
				snd.mState = SoundState_FADEOUT;
				snd.mFadeVal = 0.0f;
			}
			else
			{
				RealStopSound(name);
			}
		}
	}
	
	/// <summary>
	/// Stops at once and leaves mState unchanged.
	/// </summary>
	public static void RealStopSound(string name)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			audio.Stop();
		}
	}
	
	/// <summary>
	/// Stops every named sound at once, ignoring fade settings; pooled 3D sounds are not touched.
	/// </summary>
	public static void RealStopAllSound()
	{
		foreach(DictionaryEntry entry in mSound)
		{
			Snd snd = entry.Value as Snd;
			
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			audio.Stop();
		}
	}
	

	
	// -------------- music mode sound ------------------------
	
	public static void PlayMusic(string name, bool useFade)
	{
		// Same flow as PlaySound, but loop is switched on at every call.
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			
			if(audio)
			{
				audio.loop = true;
				
				snd.mUseFadeIn = useFade;
				
				if(snd.mUseFadeIn)
				{
					snd.mState = SoundState_FADEIN;
					snd.mFadeVal = 0.0f;
					audio.volume = 0.0f;
				}

				audio.Play();
			}
		}
		else
		{
			AudioClip clip = Resources.Load(name, typeof(AudioClip)) as AudioClip;
			
			if(clip)
			{
				CreateSound(name, clip, Vector3.zero);
				PlayMusic(name, useFade);
			}
		}
	}
	
	public static void PauseMusic(string name)
	{
		PauseSound(name);
	}
	

	public static void StopMusic(string name)
	{
		StopSound(name);
	}
	
	
	// -------------- get/set setting  ------------------------	
	
	public static void SetFadeIn(string name, bool state, float length)
	{
		// PlaySound and PlayMusic overwrite mUseFadeIn with their useFade argument, so for
		// playback only the length stored here takes effect.
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			
			snd.mUseFadeIn = state;
			snd.mFadeInLength = length;
		}
	}
	
	/// <summary>
	/// The flag stored here is the one StopSound checks.
	/// </summary>
	public static void SetFadeOut(string name, bool state, float length)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			
			snd.mUseFadeOut = state;
			snd.mFadeOutLength = length;
		}
	}
	
	/// <summary>
	/// Sets both values so later fades target the new level.
	/// </summary>
	public static void SetVolume(string name, float volume)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			audio.volume = volume;
			snd.mVolume = volume;
		}
	}
	
	public static void SetLoop(string name, bool loop)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			audio.loop = loop;
		}
	}
	
	public static void SetPitch(string name, float pitch)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			audio.pitch = pitch;
		}
	}
	
	public static void SetTime(string name, float time)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			audio.time = time;
		}
	}
	
	
	public static float GetLength(string name)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			AudioClip clip = audio.clip;
			return clip.length;
		}
		// Unknown names report a length of 0.
		return 0;
	}
	
	// -------------- dynamic object handler  ------------------------
	
	public static bool isPlaying(string name)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			return audio.isPlaying;
		}
		return false;
	}
	
	/// <summary>
	/// Returns on the first playing named sound; pooled 3D sounds are not checked.
	/// </summary>
	public static bool somethingIsPlaying()
	{
		foreach(DictionaryEntry entry in mSound)
		{
			Snd snd = entry.Value as Snd;
	
			GameObject go = snd.mGo;
			AudioSource audio = go.GetComponent<AudioSource>();
			if(audio.isPlaying)
			{
				return true;
			}
		}
		return false;
	}
	
	public static GameObject GetObject(string name)
	{
		if(mSound.Contains(name))
		{
			Snd snd = mSound[name] as Snd;
			return snd.mGo;
		}
		return null;
	}
		
	// -------------- 3D sound  ------------------------							
	public static void Play3DSound(string file, Vector3 position, float volume, float rolloff)
	{
		AudioClip clip = Resources.Load(file, typeof(AudioClip)) as AudioClip;
		Play3DSound(clip, position, volume, rolloff);
	}
	
	public static void Play3DSound(AudioClip clip, Vector3 position, float volume, float rolloff)
	{
		// When all 100 pool objects are busy the sound is dropped with a warning.
		GameObject go = GetFreeObjectInPool();
		if(go == null)
		{
			Debug.LogWarning("Play3DSound: No more Free GameObject in Pool");
			return;
		}
		
		go.transform.position = position;
		
		AudioSource audio = go.GetComponent<AudioSource>();
		audio.clip = clip;
		audio.volume = volume;
		audio.rolloffFactor = rolloff;
		
		audio.Play();
	}
	
	// -------------- private methodes  ------------------------	
	static GameObject GetFreeObjectInPool()
	{
		// Returns the first idle source, including pool objects that have never played.
		foreach(GameObject go in mPool)
		{
			AudioSource audio = go.GetComponent<AudioSource>();
			if((audio != null) && (!audio.isPlaying))
			{
				return go;
			}
		}
		// Growth stops at 100 objects.
		if(mPool.Count < 100)
		{
			return PoolAddObject();
		}
		return null;
	}
	
	static GameObject PoolAddObject()
	{
		// Names use the current count, so pool objects are numbered 0, 1, 2 and so on in order of
		// creation.
		GameObject go = new GameObject("PoolObject_" + mPool.Count);
		go.transform.parent = mRoot.transform;
	
		go.AddComponent<AudioSource>();
		mPool.Add(go);
		
		Debug.Log("cAudio: Adding new object to pool: " + go.name);
		return go;
	}
	#endregion
}
