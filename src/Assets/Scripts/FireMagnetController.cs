using UnityEngine;

public class FireMagnetController : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter2D(Collision2D coll)
	{

		// Every listed tag must carry a CoinController, or GetComponent returns null here.
		if(coll.gameObject.tag == "goldcoin"||coll.gameObject.tag == "speedpowerup" || coll.gameObject.tag == "fuelpowerup" || coll.gameObject.tag == "dynamitepowerup")
		{

			coll.gameObject.GetComponent<CoinController>().moving = true;
		
		}


	}
}
