using UnityEngine;

public class HandColliderScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnCollisionEnter2D(Collision2D coll)
	{

		if(coll.gameObject.tag == "hitler")
		{

			// Turns off only this collider after the first touch with the player; nothing here
			// re-enables it.
			this.GetComponent<BoxCollider2D>().enabled = false;
		}

	}
}
