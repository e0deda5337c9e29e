/*
 * Plays the particle system and the wall-burst sound the first frame the object rises above
 * burstOutYPosition. OnEnable clears the flag, so a pooled object that is enabled again can fire
 * once more.
 */
using UnityEngine;

public class BurstOutParticleScript : MonoBehaviour {
	public float burstOutYPosition = -80;
	private bool playedParticleSystem = false;
	public AudioController audioContoller;
	// Use this for initialization
	void Start () {

		audioContoller = GameObject.Find("Sounds").gameObject.transform.FindChild("AudioManager").GetComponent<AudioController>() as AudioController;
	}

	void OnEnable()
	{

		playedParticleSystem = false;
	}
	
	// Update is called once per frame
	void Update () {


		if(this.gameObject.transform.position.y > burstOutYPosition)
		{

			if(!playedParticleSystem)
			{
				playedParticleSystem = true;
				this.gameObject.GetComponent<ParticleSystem>().Play();
				audioContoller.playWallBurstSound();
			}
		}
	}
}
