using UnityEngine;


public class SmokeController : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Plays the sound each time the object is enabled, including when an instance is reused.
	/// </summary>
	void OnEnable() {
		GetComponent<AudioSource>().Play ();
	
	}

	public void DestorySmokeParticle()
	{
		gameObject.DestroyAPS();
	}
}
