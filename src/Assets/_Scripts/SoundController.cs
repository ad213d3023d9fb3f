/*
 * Routes static calls from game code to the AudioSources of the controller that woke last, which
 * is kept in instance. Awake reads both mute flags from PlayerPrefs, and applyMute copies them
 * onto the sources' mute. The mute and unmute methods change the flags and reapply them but never
 * write PlayerPrefs, so the next scene's Awake restores the saved values. Effects are muted and
 * also skipped by play while sound is off, but music is only muted. The play and fade calls do
 * nothing while no controller has woken.
 */
using UnityEngine;

/// <summary>
/// Plays the effects and the music of the scene it is in.
/// The mute state is the one kept in PlayerPrefs "soundDisabled" and "musicDisabled".
/// </summary>
public class SoundController : MonoBehaviour
{
	private static SoundController instance;
	public static bool isSoundDisabled;
	private static bool isMusicDisabled;

	public AudioSource boing;
	public AudioSource boxComplete;
	public AudioSource button;
	public AudioSource fall;
	public AudioSource getBonus;
	public AudioSource getRightCollectible;
	public AudioSource getWrongCollectible;
	public AudioSource jump;
	public AudioSource swipe;

	public AudioSource gameMusic;
	public AudioSource jingleMusic;

	void Awake()
	{
		instance = this;

		isSoundDisabled = PlayerPrefs.GetInt("soundDisabled") == 1;
		isMusicDisabled = PlayerPrefs.GetInt("musicDisabled") == 1;
		applyMute();
	}

	void Start()
	{
		// The jingle starts here even with music off; Awake has already muted it, as the last
		// check of the sound test shows.
		if (jingleMusic != null) jingleMusic.Play();
	}

	void applyMute()
	{
		foreach (AudioSource effect in new AudioSource[] { boing, boxComplete, button, fall, getBonus, getRightCollectible, getWrongCollectible, jump, swipe })
		{
			if (effect != null) effect.mute = isSoundDisabled;
		}
		if (gameMusic != null) gameMusic.mute = isMusicDisabled;
		if (jingleMusic != null) jingleMusic.mute = isMusicDisabled;
	}

	static void play(System.Func<SoundController, AudioSource> source)
	{
		// The selector reads the source from the current instance at call time. A disabled sound
		// skips Play entirely, so a muted effect's play count doesn't rise.
		if (instance != null && !isSoundDisabled && source(instance) != null) source(instance).Play();
	}

	static void fade(AudioSource music, float volume, float duration)
	{
		if (instance == null || music == null) return;
		Go.to(music, duration, new GoTweenConfig().floatProp("volume", volume).setEaseType(GoEaseType.Linear));
	}

	public static void muteSound() { isSoundDisabled = true; if (instance != null) instance.applyMute(); }
	public static void unmuteSound() { isSoundDisabled = false; if (instance != null) instance.applyMute(); }
	public static void muteMusic() { isMusicDisabled = true; if (instance != null) instance.applyMute(); }
	public static void unmuteMusic() { isMusicDisabled = false; if (instance != null) instance.applyMute(); }

	public static void playBoing() { play(s => s.boing); }
	public static void playBoxComplete() { play(s => s.boxComplete); }
	public static void playButton() { play(s => s.button); }
	public static void playFall() { play(s => s.fall); }
	public static void playGetBonus() { play(s => s.getBonus); }
	public static void playGetWrongCollectible() { play(s => s.getWrongCollectible); }
	public static void playJump() { play(s => s.jump); }
	public static void playSwipe() { play(s => s.swipe); }

	// the fuller the box, the higher the note
	public static void playGetRightCollectible(float pitchPercent)
	{
		if (instance == null) return;
		// The pitch is 1 plus the share given, so 0.25 gives 1.25. It is never reset, but the only
		// call that plays this clip sets it first.
		instance.getRightCollectible.pitch = 1f + pitchPercent;
		play(s => s.getRightCollectible);
	}

	public static void gameMusicIn()
	{
		if (instance == null || instance.gameMusic == null) return;
		instance.gameMusic.volume = 0f;
		instance.gameMusic.Play();
		fade(instance.gameMusic, 1f, 1.5f);
	}

	/// <summary>
	/// A fade-out leaves the source playing at volume 0. Only gameMusicIn puts the volume back,
	/// setting it to 0 and fading up to 1 over 1.5 s.
	/// </summary>
	public static void gameMusicOut() { if (instance != null) fade(instance.gameMusic, 0f, 0.5f); }
	public static void jingleMusicOut() { if (instance != null) fade(instance.jingleMusic, 0f, 0.5f); }
}
