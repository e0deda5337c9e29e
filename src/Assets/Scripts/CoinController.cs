using UnityEngine;

public class CoinController : MonoBehaviour {

	public bool moving;

	public GameObject player;


	// Use this for initialization
	void Start () {

		player = GameObject.Find("Hitler");

	}

	void OnEnable()
	{

		// Pooled coins keep state, so homing and the collider are reset here. FireMagnetController
		// sets moving, which homes at 200 units/s.
		moving = false;
		this.GetComponent<BoxCollider2D>().enabled = true;
	}
	// Update is called once per frame
	void Update () 
	{

		if(moving)
		{
			this.transform.position = Vector3.MoveTowards(this.gameObject.transform.position,player.transform.position,200 * Time.deltaTime);
		
		}

	}


}
