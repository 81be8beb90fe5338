using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Gives each caller its own Sound: an AudioSource on a new object, under the manager, under a
/// transform it follows, or at a point. The clip is Resources "Sounds/<name>". Keeps them all to
/// pause and resume them with the game.
/// </summary>
public class MechSoundsManager : MonoBehaviour
{
    public enum mechSounds
    {
        mech_walk, mech_slide, mech_slide_wall, mech_slide_bar, mech_fall, mech_death,
        miniTV_free, bigTV_free1, bigTV_free2, bigTV_free3, bigTV_free4, bigTV_free5,
        circuit_in, circuit_out, circuit_while,
        canon_idle, canon_active, canon_shot,
        magnet_up, magnet_down, light_chain, light_chain_alt_source,
        tuto_open, tuto_close, tuto_change, welcome_world_impact,
        boss_warning, boss_warning_pop, portal_boss_active,
        boss1_walk, boss1_preboost_speed, boss1_boost_speed, boss1_pre_shock, boss1_shock, boss1_fade_in, boss1_fade_out,
        boss2_walk, boss2_missile_shot, boss2_missile_idle, boss2_missile_explosion, boss2_fade_in, boss2_fade_out,
        boss3_walk, boss3_laser_launch, boss3_laser_shot, boss3_fade_in, boss3_fade_out
    }

    static MechSoundsManager _instance = null;
    public static MechSoundsManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(MechSoundsManager)) as MechSoundsManager;
            return _instance;
        }
    }

    public class Sound
    {
        public AudioSource audioSource;

        private bool _pause = false;
        // Raised by every Play and Stop, so a fade running before them lets the sound be.
        private int fadeId = 0;

        public Sound(AudioSource source)
        {
            audioSource = source;
        }

        /// <summary>
        /// Set to pause the sound; cleared, resumes it, or starts it when it was not paused.
        /// </summary>
        public bool pause
        {
            get { return _pause; }
            set
            {
                if (value)
                    audioSource.Pause();
                else if (_pause)
                    audioSource.UnPause();
                else if (!audioSource.isPlaying)
                    audioSource.Play();
                _pause = value;
            }
        }

        public void Play()
        {
            Play(true);
        }

        /// <summary>
        /// With restart the sound starts over; without, it only starts when not playing, so a
        /// loop can be asked for every frame.
        /// </summary>
        public void Play(bool restart)
        {
            fadeId++;
            _pause = false;
            if (restart || !audioSource.isPlaying)
                audioSource.Play();
        }

        public void Stop()
        {
            fadeId++;
            _pause = false;
            audioSource.Stop();
        }

        /// <summary>
        /// Lowers the volume to nothing over duration seconds, then stops.
        /// </summary>
        public void StopFade(float duration)
        {
            Instance.StartCoroutine(Fade(duration, ++fadeId));
        }

        IEnumerator Fade(float duration, int id)
        {
            float volume = audioSource.volume;
            for (float t = 0f; t < duration && id == fadeId; t += Time.deltaTime)
            {
                audioSource.volume = volume * (1f - t / duration);
                yield return null;
            }
            if (id == fadeId)
                audioSource.Stop();
            audioSource.volume = volume;
        }
    }

    private List<Sound> sounds = new List<Sound>();
    // Sources playing when PauseAllSounds came, to resume.
    private List<AudioSource> pausedSources = new List<AudioSource>();

    public Sound AddSound(mechSounds sound, bool loop = false)
    {
        return AddSoundAt(sound, transform, loop);
    }

    /// <summary>
    /// The sound's object is a child of parent, so it follows it.
    /// </summary>
    public Sound AddSoundAt(mechSounds sound, Transform parent, bool loop = false)
    {
        Sound s = NewSound(sound, loop);
        s.audioSource.transform.parent = parent;
        s.audioSource.transform.localPosition = Vector3.zero;
        return s;
    }

    public Sound AddSoundAt(mechSounds sound, Vector3 position, bool loop = false)
    {
        Sound s = NewSound(sound, loop);
        s.audioSource.transform.position = position;
        return s;
    }

    Sound NewSound(mechSounds sound, bool loop)
    {
        AudioSource source = new GameObject("Sound " + sound).AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = Resources.Load<AudioClip>("Sounds/" + sound);
        source.loop = loop;
        Sound s = new Sound(source);
        sounds.Add(s);
        return s;
    }

    public void PauseAllSounds()
    {
        // Sounds whose object went with its parent are dropped.
        sounds.RemoveAll(x => x.audioSource == null);
        foreach (Sound s in sounds)
        {
            if (s.audioSource.isPlaying)
            {
                s.audioSource.Pause();
                pausedSources.Add(s.audioSource);
            }
        }
    }

    public void UnPauseAllSounds()
    {
        foreach (AudioSource source in pausedSources)
        {
            if (source != null)
                source.UnPause();
        }
        pausedSources.Clear();
    }
}
