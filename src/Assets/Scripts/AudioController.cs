/*
 * Holds one AudioSource per sound, each with its own play method. The loop methods take a flag
 * that both sets looping and starts or stops the source, while the single-sound methods only start
 * playback and never touch loop.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	//loops
	public AudioSource ambientLoops;
	public AudioSource boostSound;
	public AudioSource burnSound;
	public AudioSource fallingSound;
	public AudioSource gamePlayMusic;
	public AudioSource highScoreCount;
	public AudioSource mainMenuMusic;

	//single sounds
	public AudioSource demonSound;
	public AudioSource demonDeathSound;
	public AudioSource explosionSound;
	public AudioSource fartSound;
	public AudioSource fireSound;
	public AudioSource highScoreAchievedSound;
	public AudioSource hitlerGrunts;
	public AudioSource hitlerLaughter;
	public AudioSource menuEquip;
	public AudioSource pickUpPowerUpSound;
	public AudioSource powerUpEndSound;
	public AudioSource selectionSound;
	public AudioSource showHighScoresSound;
	public AudioSource wallBurstSound;
	public AudioSource wallCrumbleSound;

	public void playAmbientLoops(bool play) { playLoop(ambientLoops, play); }
	public void playBoostSound(bool play) { playLoop(boostSound, play); }
	public void playBurnSound(bool play) { playLoop(burnSound, play); }
	public void playFallingSound(bool play) { playLoop(fallingSound, play); }
	public void playGamePlayMusic(bool play) { playLoop(gamePlayMusic, play); }
	public void playHighScoreCount(bool play) { playLoop(highScoreCount, play); }
	public void playMainMenuMusic(bool play) { playLoop(mainMenuMusic, play); }

	public void playDemonVoice() { demonSound.Play(); }
	public void playDemonDeathSound() { demonDeathSound.Play(); }
	public void playExplosionSound() { explosionSound.Play(); }
	public void playFartSound() { fartSound.Play(); }
	public void playFireSound() { fireSound.Play(); }
	public void playHighScoreAchievedSound() { highScoreAchievedSound.Play(); }
	public void playHitlerGrunts() { hitlerGrunts.Play(); }
	public void playHitlerLaughter() { hitlerLaughter.Play(); }
	public void playMenuEquip() { menuEquip.Play(); }
	public void playPickUpPowerUpSounds() { pickUpPowerUpSound.Play(); }
	public void playPowerUpEndSound() { powerUpEndSound.Play(); }
	public void playSelectionSound() { selectionSound.Play(); }
	public void playShowHighScoresSound() { showHighScoresSound.Play(); }
	public void playWallBurstSound() { wallBurstSound.Play(); }
	public void playWallCrumbleSound() { wallCrumbleSound.Play(); }

	/// <summary>
	/// Setting loop before acting means false stops the source and leaves it non-looping. Calling
	/// it with true while the source already plays calls Play again.
	/// </summary>
	void playLoop(AudioSource source, bool play) {
		source.loop = play;
		if (play) {
			source.Play();
		} else {
			source.Stop();
		}
	}
}
