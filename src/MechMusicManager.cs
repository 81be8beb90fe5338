/*
 * Keeps one music player that lives across scene loads and cross-fades looping tracks, with one
 * child AudioSource per mechMusic value loaded from Resources/Music by enum name. Instance finds
 * or spawns the manager, and Awake drops duplicates, loads the MusicConfigHolder and subscribes to
 * FrontMenu.musicCallBack. Transition is the main path: it reuses or creates a track source
 * through PlayMusicSilent, silences the others, fades the old one out and the new one in, then
 * moves currentAudioSource and currentMusic. Target volumes come from musicConfig.Items indexed by
 * enum order, and the saved musicEnabled flag gates playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class MechMusicManager : MonoBehaviour 
{
	/// <summary>
	/// Set once the registered instance is destroyed; after that the Instance getter neither
	/// searches for nor spawns a manager and returns the destroyed reference as it is.
	/// </summary>
	private static bool hasQuit=false;

    private static UnityEngine.AudioSource _bossAudioSource;

    public MusicConfigHolder musicConfig;

    static MechMusicManager _instance = null;
    /// <summary>
    /// Resolves lazily: an existing scene object comes first, otherwise a copy of the MusicManager
    /// prefab from Resources is spawned and kept across scene loads.
    /// </summary>
    public static MechMusicManager Instance
    {
        get
        {
			if (!hasQuit && _instance == null)
			{
                _instance = FindObjectOfType(typeof(MechMusicManager)) as MechMusicManager;
                if (_instance == null)
                {
                    _instance = Instantiate(Resources.Load<GameObject>("MusicManager")).GetComponent<MechMusicManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            return _instance;
        }
    }

    private static UnityEngine.AudioSource bossAudioSource
    {
        get
        {
            if (_bossAudioSource == null)
            {
                UnityEngine.GameObject audioObj = new UnityEngine.GameObject("fadeAudioSource");
                audioObj.transform.parent = Instance.transform;
                audioObj.transform.localPosition = Vector3.zero;
                _bossAudioSource = audioObj.AddComponent<UnityEngine.AudioSource>();
                _bossAudioSource.loop = true;
            }
            return _bossAudioSource;
        }
    }


    public enum mechMusic { main_menu, selection_menu, music_W1, music_W2, music_W3, music_W4}
    public bool bossMusic;
	[System.Serializable]
	public class musicPlayed
	{
		public AudioSource source;
		public mechMusic music;
        AudioLowPassFilter m_lowPassFilter;

        public musicPlayed(UnityEngine.AudioSource s, mechMusic m)
		{
			source = s;
			music = m;
        }

        /// <summary>
        /// Gets or adds the filter on the source's own object; a newly added one starts at a 22000
        /// Hz cutoff and disabled, so the track sounds unchanged until LowPassOn enables and sweeps
        /// it.
        /// </summary>
        public AudioLowPassFilter lowPassFilter
        {
            get
            {
                if (m_lowPassFilter == null)
                {
                    // Comparing with false uses Unity's Object-to-bool conversion, which is false
                    // when GetComponent found nothing.
                    if ((m_lowPassFilter = source.gameObject.GetComponent<UnityEngine.AudioLowPassFilter>()) == false)
                    {
                        m_lowPassFilter = source.gameObject.AddComponent<UnityEngine.AudioLowPassFilter>();
                        m_lowPassFilter.cutoffFrequency = 22000;
                        m_lowPassFilter.enabled = false;
                    }
                }
                return m_lowPassFilter;
            }
        }
	}
	/// <summary>
	/// The track currently faded in; it stays null until a Transition runs with music enabled, so
	/// StopMusicFade and the low-pass coroutines check it first.
	/// </summary>
	[System.NonSerialized]
	public musicPlayed currentAudioSource;
    /// <summary>
    /// Recorded even while music is disabled, so it names the track OnMusicOptionEvent brings back
    /// when music is switched on again.
    /// </summary>
    public mechMusic currentMusic;
    /// <summary>
    /// Wanted muffle state, kept across Transitions so each new current track gets the same filter
    /// sweep.
    /// </summary>
    public bool lowPass;
    AudioLowPassFilter m_lowPassFilter;




    /// <summary>
    /// One entry per created track source; lookups by music keep PlayMusicSilent from making a
    /// second source for a track already present.
    /// </summary>
    [SerializeField]
    public List<musicPlayed> sources = new List<musicPlayed>();


    AudioLowPassFilter lowPassFilter
    {
        get
        {
            if (m_lowPassFilter == null)
            {
                if ((m_lowPassFilter = GetComponent<AudioLowPassFilter>()) == false)
                {
                    m_lowPassFilter = gameObject.AddComponent<AudioLowPassFilter>();
                    m_lowPassFilter.cutoffFrequency = 22000;
                    m_lowPassFilter.enabled = false;
                }
            }

            return m_lowPassFilter;
        }
    }

    void Awake()
	{
		// A second manager, such as a prefab copy in a newly loaded scene, destroys itself so only
		// the first keeps playing.
		if (_instance!= null && _instance!=this)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance=this;
			// Loading the config here is needed before any fade, because every target volume reads
			// musicConfig.
			InitAllMusics(false);
			FrontMenu.musicCallBack += OnMusicOptionEvent;
			DontDestroyOnLoad(gameObject);
		}


	}

 
	/// <summary>
	/// Repeats the duplicate check after each scene load.
	/// </summary>
	void OnLevelWasLoaded()
	{
		if (_instance!= null && _instance!=this)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance=this;
			DontDestroyOnLoad(gameObject);
		}

	}

	void OnDestroy()
	{
		// Runs on duplicates too; removing a handler that was never added leaves the event
		// unchanged.
		FrontMenu.musicCallBack-=OnMusicOptionEvent;
		if (_instance==this)
		{
			hasQuit=true;
		}
	}
	

	public musicPlayed PlayMusicSilent(mechMusic music)
	{

        // Returns null when music is disabled, so callers must handle a missing source.
        if (!SavesLoader.data.musicEnabled)
        {
            return null;
        }
		// An existing entry for this track is returned untouched, with its volume and playback
		// position as they are.
		musicPlayed containedMusic = sources.FirstOrDefault(s => s.music == music);
		if (containedMusic != null)
		{
			return containedMusic;
		}
		GameObject musicObj = new GameObject(music+" source");
		AudioSource source = musicObj.AddComponent<AudioSource>();
		containedMusic = new musicPlayed(source, music);
		musicObj.transform.parent = this.transform;
		source.clip = Resources.Load<AudioClip>("Music/"+Enum.GetName(typeof(mechMusic), music));
		// The clip plays at volume 0, so a later fadeInMusic makes it audible without restarting
		// it.
		source.volume = 0;
		source.loop = true;
		source.Play();
		RefreshMusicPlayed();
		sources.Add(containedMusic);



		return containedMusic;
	}

	public void Transition(mechMusic nextMusic, float duration, bool forceReplay = false)
	{
		// Only records the wanted track, so nothing plays until music is enabled again.
		if (!SavesLoader.data.musicEnabled)
        {
            currentMusic = nextMusic;
            return;
        }
		// First call with music on: there is no old track to fade out, so a source is built and
		// faded in directly.
		if (currentAudioSource==null)
		{
			GameObject musicObj = new GameObject(nextMusic+" source");
			currentAudioSource = new musicPlayed(musicObj.AddComponent<AudioSource>(), nextMusic);
			musicObj.transform.parent = this.transform;
			currentAudioSource.source.clip = Resources.Load<AudioClip>("Music/"+Enum.GetName(typeof(mechMusic), nextMusic));
			currentAudioSource.source.volume = 0;
			currentAudioSource.source.loop = true;
            currentAudioSource.source.Play();
            currentMusic = nextMusic;
            this.sources.Add(currentAudioSource);
            // Target volume is 4 / musicVolumeFactor times the track's config volume; with a
            // factor of 4 and a volume of 0.5 it fades to 0.5.
            StartCoroutine(fadeInMusic(currentAudioSource.source, ((4f / musicConfig.musicVolumeFactor) * musicConfig.Items[(int)nextMusic].volume), duration));
            return;
		}
		// Asking for the track already current is a no-op unless forceReplay is set.
		if (currentMusic==nextMusic &&!forceReplay)
		{
			return;
		}
		musicPlayed containedMusic = sources.FirstOrDefault(s => s.music == nextMusic);
		if (containedMusic==null)
		{
			// Music is known to be enabled here, so PlayMusicSilent returns a source rather than
			// null.
			containedMusic = PlayMusicSilent(nextMusic);
		}
		// Stopping running fades before silencing everything but the current source prevents an
		// earlier fade from pushing volume back up; a low-pass sweep stopped here starts again below.
		StopAllCoroutines();
		sources.ForEach(s=>{
            if (s != null && s.source != null)
            {
                if (s != currentAudioSource)
                {
                    s.source.volume = 0;
                }
            }
        });
        // A forced replay of the current music only fades it in again.
        if (containedMusic != currentAudioSource)
        {
            StartCoroutine(fadeOutMusic(currentAudioSource.source, duration));
        }
        StartCoroutine(fadeInMusic(containedMusic.source, (4f / musicConfig.musicVolumeFactor) * musicConfig.Items[(int)nextMusic].volume, duration));
		currentMusic = nextMusic;
		// currentAudioSource moves only after the fade-out was started on the old one.
		currentAudioSource = containedMusic;
		// The new music takes the low-pass state; a filter left on it by an earlier muffle is swept
		// back off.
		StartCoroutine(lowPass ? "LowPassOn" : "LowPassOff");
	}

    /// <summary>
    /// Ignored while music is disabled, and also when the state doesn't change, so a running sweep
    /// isn't restarted.
    /// </summary>
    public void LowPass(bool enabled)
    {
		if (!SavesLoader.data.musicEnabled)
        {
            return;
        }
        else
        {


            if (lowPass != enabled)
            {
                lowPass = enabled;
                // These string-based stops only reach coroutines started by name, which is why
                // both sweeps are always started with a string.
                StopCoroutine("LowPassOn");
                StopCoroutine("LowPassOff");
                if (lowPass)
                {
                    StartCoroutine("LowPassOn");
                }
                else
                {
                    StartCoroutine("LowPassOff");
                }
            }
        }

    }

    /// <summary>
    /// Enables the filter, then sweeps the cutoff from its current value down to 1000 Hz over half
    /// a second; from 22000 Hz the cutoff is 11500 Hz after 0.25 s.
    /// </summary>
    IEnumerator LowPassOn()
    {
        if (currentAudioSource != null)
        {
            if (!currentAudioSource.lowPassFilter.enabled)
            {
                currentAudioSource.lowPassFilter.enabled = true;
            }
            float currentTime = 0f;
            float beginFreq = currentAudioSource.lowPassFilter.cutoffFrequency;

            float targetFreq = 1000;

            // The loop can end just short of 1000 Hz, since no final value is written after it.
            while (currentTime < 0.5f)
            {
                currentAudioSource.lowPassFilter.cutoffFrequency = Mathf.Lerp(beginFreq, targetFreq, currentTime / 0.5f);
                yield return null;
                currentTime += Time.deltaTime;
            }
        }
    }
    /// <summary>
    /// Sweeps the cutoff back up to 22000 Hz over half a second and only then disables the filter,
    /// so the muffle fades out instead of cutting off.
    /// </summary>
    IEnumerator LowPassOff()
    {
        if (currentAudioSource == null)
        {
            yield break;
        }
        float currentTime = 0f;
        float beginFreq = currentAudioSource.lowPassFilter.cutoffFrequency;

        float targetFreq = 22000;

        while (currentTime < 0.5f)
        {
            currentAudioSource.lowPassFilter.cutoffFrequency = Mathf.Lerp(beginFreq, targetFreq, currentTime / 0.5f);
            yield return null;
            currentTime += Time.deltaTime;
        }
        currentAudioSource.lowPassFilter.enabled = false;

    }
    /// <summary>
    /// Handles a change of the saved music option: turning music off fades every source out in 0.1
    /// s, while turning it on fades the currentMusic source back in and makes it current.
    /// </summary>
    void OnMusicOptionEvent()
    {
        if (!SavesLoader.data.musicEnabled)
        {
			sources.ForEach(s=> {
                StartCoroutine(fadeOutMusic(s.source, 0.1f));

            });
        }

        else
        {
			// Stays false when music was disabled from the start and no source was ever created.
			bool music_found = false;
			if (sources.Count > 0) {
				sources.ForEach(s=> {
					if (s.music == currentMusic) {
						StartCoroutine (fadeInMusic (s.source, ((4f / musicConfig.musicVolumeFactor) * musicConfig.Items [(int)currentMusic].volume), 0.1f));
						currentAudioSource = s;
						music_found = true;
					}
                });
			}

			if (!music_found)
			{
				// forceReplay gets past the same-track check, because currentMusic already equals
				// the requested track.
				Transition (currentMusic, 0.5f, true);
				Debug.Log ("Music Not found");
			}
        }
    }
    void RefreshMusicPlayed()
    {
        AudioSource[] sources = GetComponents<AudioSource>();
        for (int i = 0; i < sources.Length; ++i)
        {
            if (sources[i].clip == null)
            {
                Destroy(sources[i].gameObject);
            }
        }
    }

    public void StopMusic(mechMusic music)
    {
        // Decrementing i after RemoveAt makes the loop check the entry that moved into the freed
        // slot.
        for (int i = 0; i < sources.Count; i++)
        {
            if (sources[i].music == music)
            {
                Destroy(sources[i].source.gameObject);
                sources.RemoveAt(i);
                i--;
            }
        }
    }

    public void StopMusicFade(float fadeDuration)
    {
        // With music off from the start no music was ever made current.
        if (currentAudioSource != null)
        {
            StartCoroutine(fadeOutMusic(currentAudioSource.source, fadeDuration));
        }
    }

    /// <summary>
    /// Worlds are paired to tracks: 0 and 1 play music_W1, 2 and 3 music_W2, 4 and 5 music_W3, 6
    /// and 7 music_W4, and any other value leaves the music alone.
    /// </summary>
    public void PlayInGameMusic(int world)
    {
        switch (world)
        {
            case 0:
                if (currentMusic != mechMusic.music_W1)
                {
                    Transition(mechMusic.music_W1, 0.5f);
                }
                break;
            case 1:
                if (currentMusic != mechMusic.music_W1)
                {
                    Transition(mechMusic.music_W1, 0.5f);
                }
                break;
            case 2:
                if (currentMusic != mechMusic.music_W2)
                {
                    Transition(mechMusic.music_W2, 0.5f);
                }
                break;
            case 3:
                if (currentMusic != mechMusic.music_W2)
                {
                    Transition(mechMusic.music_W2, 0.5f);
                }
                break;
            case 4:
                if (currentMusic != mechMusic.music_W3)
                {
                    Transition(mechMusic.music_W3, 0.5f);
                }
                break;
            case 5:
                if (currentMusic != mechMusic.music_W3)
                {
                    Transition(mechMusic.music_W3, 0.5f);
                }
                break;
            case 6:
                if (currentMusic != mechMusic.music_W4)
                {
                    Transition(mechMusic.music_W4, 0.5f);
                }
                break;
            case 7:
                if (currentMusic != mechMusic.music_W4)
                {
                    Transition(mechMusic.music_W4, 0.5f);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Loads the MusicConfigHolder; with debug set it logs each config item that has no clip, named
    /// by the mechMusic value at the same index.
    /// </summary>
    public void InitAllMusics(bool debug)
    {

        musicConfig = Resources.Load("Assets/Sounds/MusicConfig") as MusicConfigHolder; 
        for (int i =0; i< musicConfig.Items.Count;i++)
        {
            if (musicConfig.Items[i].clip == null)
            {
                if (debug)
                {
                    Debug.Log(string.Empty + Enum.GetName(typeof(mechMusic), i) + " is Missing !");
                }

            }
        }
    }

    /// <summary>
    /// Only writes and saves the flag; fading happens in OnMusicOptionEvent through
    /// FrontMenu.musicCallBack.
    /// </summary>
    public void EnableMusic()
    {
        SavesLoader.data.musicEnabled = true;
        SavesLoader.Save();
    }
    public void DisableMusic()
    {
        SavesLoader.data.musicEnabled = false;
        SavesLoader.Save();
    }

    /// <summary>
    /// Fades linearly from the volume the source has when the fade starts; from 0.8 over 1 s it
    /// reaches 0.6 at 0.25 s, then ends at exactly 0.
    /// </summary>
    IEnumerator fadeOutMusic(AudioSource source, float duration)
    {

        float currentTime = 0;
        if (source == null)
        {
            yield break;
        }

        float volumeBase = source.volume;
        while (currentTime < duration)
        {
            // The source can be destroyed mid-fade, for example by StopMusic, and Unity's null
            // check then ends the coroutine.
            if (source == null)
            {
                yield break;
            }
            source.volume = volumeBase - volumeBase * (currentTime / duration);
            yield return null;
            currentTime += Time.deltaTime;

        }
        if (source == null)
        {
            yield break;
        }
        source.volume = 0;
    }
    /// <summary>
    /// Fades linearly from 0 to targetVolume; with a target of 0.5 over 0.5 s the volume is 0.25 at
    /// 0.25 s.
    /// </summary>
    IEnumerator fadeInMusic(AudioSource source, float targetVolume, float duration)
    {
        float currentTime = 0;
        while (currentTime < duration)
        {
            if (source == null)
            {
                yield break;
            }
            // Starts from zero regardless of the current volume; the target is set once the time
            // is up.
            source.volume = targetVolume * (currentTime / duration);
            yield return null;
            currentTime += Time.deltaTime;
        }
        if (source != null)
        {
            source.volume = targetVolume;
        }
    }
}
