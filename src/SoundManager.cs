using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the game's 2D sounds and music through AudioSources on its child objects. Clips load
/// from Resources "Sounds/" + clip name. A user sound volume of 0 plays no sound and a music
/// volume of 0 starts no music; otherwise a source's volume is the asked volume times the user's
/// volume, and follows the user's volumes when they change. A volume of 0 or less asks for full
/// volume.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;

	/// <summary>
	/// PlayRandom2D picks among clips that follow each other (fx_Bite1..3, fx_Failed1..2,
	/// fx_Frog1..2); the game music tracks are 21 + index.
	/// </summary>
	public enum eSoundClip2D
	{
		fx_Music_1 = 0,		// menu music
		fx_Bite1 = 1,
		fx_Bite2 = 2,
		fx_Bite3 = 3,
		fx_Failed1 = 4,
		fx_Failed2 = 5,
		fx_Failed3 = 6,
		fx_Frog1 = 7,
		fx_Frog2 = 8,
		fx_CoinPickup = 9,
		fx_Combo = 10,
		fx_SlowMoOn = 11,
		fx_SlowMoOut = 12,
		fx_HISS = 13,
		fx_Train = 14,
		fx_TruckHorn = 15,
		fx_Metro = 16,
		fx_CarHorn = 17,
		fx_Bunny = 18,
		fx_Dragon = 19,
		fx_Ovation = 20,
		fx_Music_Game1 = 21,
		fx_Music_Game2 = 22,
		fx_Music_Game3 = 23,
		fx_PUBG = 24,
		fx_Tap = 25
	}

	private const int eMaxSFXSources = 16;
	private const float eMusicFadeTime = 1.0f;

	private Dictionary<eSoundClip2D, AudioClip> clips = new Dictionary<eSoundClip2D, AudioClip>();
	private List<AudioSource> sfxSources = new List<AudioSource>();
	private Dictionary<eSoundClip2D, AudioSource> ownSources = new Dictionary<eSoundClip2D, AudioSource>();
	private Dictionary<eSoundClip2D, AudioSource> parallelMusics = new Dictionary<eSoundClip2D, AudioSource>();
	private AudioSource menuMusic;

	// asked volume of each source, before the user's volume
	private Dictionary<AudioSource, float> sfxVolumes = new Dictionary<AudioSource, float>();
	private Dictionary<AudioSource, float> musicVolumes = new Dictionary<AudioSource, float>();
	private float appliedSoundVol = -1;
	private float appliedMusicVol = -1;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		float sv = User.Instance.SoundVolume;
		float mv = User.Instance.MusicVolume;
		if (sv == appliedSoundVol && mv == appliedMusicVol) {
			return;
		}
		appliedSoundVol = sv;
		appliedMusicVol = mv;
		foreach (KeyValuePair<AudioSource, float> kv in sfxVolumes) {
			if (kv.Key != null) {
				kv.Key.volume = kv.Value * sv;
			}
		}
		foreach (KeyValuePair<AudioSource, float> kv in musicVolumes) {
			if (kv.Key != null) {
				kv.Key.volume = kv.Value * mv;
			}
		}
	}

	// 2D SFX
	public void Play2D(eSoundClip2D clip, float vol)
	{
		AudioSource src = getFreeSFXSource();
		if (src != null) {
			startSource(src, clip, vol, false, sfxVolumes, User.Instance.SoundVolume);
		}
	}

	/// <summary>
	/// Plays one of count clips starting at first.
	/// </summary>
	public void PlayRandom2D(eSoundClip2D first, int count, float vol = 1f)
	{
		Play2D(first + Random.Range(0, count), vol);
	}

	/// <summary>
	/// Plays the clip on a source of its own and returns it so the caller can play it again; null
	/// when sound is off.
	/// </summary>
	public AudioSource Play2DWithAudio(eSoundClip2D clip, float vol)
	{
		if (User.Instance.SoundVolume <= 0) {
			return null;
		}
		AudioSource src;
		if (!ownSources.TryGetValue(clip, out src) || src == null) {
			src = createSource("SFX_" + clip.ToString());
			ownSources[clip] = src;
		}
		startSource(src, clip, vol, false, sfxVolumes, User.Instance.SoundVolume);
		return src;
	}

	// Music
	/// <summary>
	/// Starts the looping menu music (kept playing when the same clip already plays); null when
	/// music is off.
	/// </summary>
	public AudioSource PlayMenuMusic(eSoundClip2D clip)
	{
		if (User.Instance.MusicVolume <= 0) {
			return null;
		}
		if (menuMusic == null) {
			menuMusic = createSource("MenuMusic");
		}
		if (menuMusic.isPlaying && menuMusic.clip != null && menuMusic.clip == getClip(clip)) {
			return menuMusic;
		}
		startSource(menuMusic, clip, 1f, true, musicVolumes, User.Instance.MusicVolume);
		return menuMusic;
	}

	/// <summary>
	/// Starts a looping game track on its own source, so tracks can play side by side while
	/// ChangeTrackByFade blends them; a track already playing goes on. Null when music is off.
	/// </summary>
	public AudioSource PlayMusic(eSoundClip2D clip, float vol)
	{
		if (User.Instance.MusicVolume <= 0) {
			return null;
		}
		AudioSource src;
		if (!parallelMusics.TryGetValue(clip, out src) || src == null) {
			src = createSource("Music_" + clip.ToString());
			parallelMusics[clip] = src;
		}
		if (!src.isPlaying) {
			startSource(src, clip, vol, true, musicVolumes, User.Instance.MusicVolume);
		}
		return src;
	}

	/// <summary>
	/// Fades prev out and next in over eMusicFadeTime, then stops prev. Without prev, next just
	/// plays on.
	/// </summary>
	public void ChangeTrackByFade(AudioSource prev, AudioSource next)
	{
		if (prev == null || next == null || prev == next) {
			return;
		}
		StartCoroutine(_fadeTracks(prev, next));
	}

	private IEnumerator _fadeTracks(AudioSource prev, AudioSource next)
	{
		float t = 0;
		while (t < eMusicFadeTime) {
			float f = Mathf.Clamp01(t / eMusicFadeTime);
			float mv = User.Instance.MusicVolume;
			if (prev != null) {
				prev.volume = getVolume(musicVolumes, prev) * mv * (1f - f);
			}
			if (next != null) {
				next.volume = getVolume(musicVolumes, next) * mv * f;
			}
			yield return null;
			// unscaled, so slow motion does not slow the fade
			t += Time.unscaledDeltaTime;
		}
		if (prev != null) {
			prev.Stop();
			prev.volume = getVolume(musicVolumes, prev) * User.Instance.MusicVolume;
		}
		if (next != null) {
			next.volume = getVolume(musicVolumes, next) * User.Instance.MusicVolume;
		}
	}

	/// <summary>
	/// Stops every game track and any fade between them.
	/// </summary>
	public void StopParallelMusics()
	{
		StopAllCoroutines();
		foreach (AudioSource src in parallelMusics.Values) {
			if (src != null) {
				src.Stop();
			}
		}
	}

	/// <summary>
	/// Stops the game tracks and gives them back their full volume for the next round.
	/// </summary>
	public void resetParallelMusic()
	{
		StopParallelMusics();
		foreach (AudioSource src in parallelMusics.Values) {
			if (src != null) {
				src.volume = getVolume(musicVolumes, src) * User.Instance.MusicVolume;
			}
		}
	}

	public void stopAllClips()
	{
		StopAllCoroutines();
		foreach (AudioSource src in GetComponentsInChildren<AudioSource>(true)) {
			src.Stop();
		}
	}

	// helpers
	private AudioClip getClip(eSoundClip2D clip)
	{
		AudioClip ac;
		if (!clips.TryGetValue(clip, out ac)) {
			ac = Resources.Load<AudioClip>("Sounds/" + clip.ToString());
			clips[clip] = ac;
		}
		return ac;
	}

	private AudioSource createSource(string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(transform, false);
		return go.AddComponent<AudioSource>();
	}

	/// <summary>
	/// A free pooled source; when all are busy the oldest is taken. Null when sound is off.
	/// </summary>
	private AudioSource getFreeSFXSource()
	{
		if (User.Instance.SoundVolume <= 0) {
			return null;
		}
		for (int i = 0; i < sfxSources.Count; i++) {
			if (sfxSources[i] != null && !sfxSources[i].isPlaying) {
				return sfxSources[i];
			}
		}
		if (sfxSources.Count < eMaxSFXSources) {
			AudioSource src = createSource("SFX_" + sfxSources.Count);
			sfxSources.Add(src);
			return src;
		}
		AudioSource oldest = sfxSources[0];
		sfxSources.RemoveAt(0);
		sfxSources.Add(oldest);
		return oldest;
	}

	private void startSource(AudioSource src, eSoundClip2D clip, float vol, bool loop, Dictionary<AudioSource, float> volumes, float userVol)
	{
		float v = vol > 0 ? Mathf.Min(vol, 1f) : 1f;
		volumes[src] = v;
		src.Stop();
		src.clip = getClip(clip);
		src.loop = loop;
		src.volume = v * userVol;
		src.Play();
	}

	private float getVolume(Dictionary<AudioSource, float> volumes, AudioSource src)
	{
		float v;
		return volumes.TryGetValue(src, out v) ? v : 1f;
	}
}
