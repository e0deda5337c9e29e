/*
 * Moves the object down at fallingSpeed scaled by the manager's gameSpeed, and returns it to the
 * pool once it drops below y -260.
 */
using UnityEngine;

public class FallingObjectController : MonoBehaviour {

	private Main gameManager;
	public float fallingSpeed = 40;
	private Vector3 originalPosition;
	// Use this for initialization
	void Start () {
	
		gameManager = GameObject.Find("GameManager").GetComponent<Main>();
		originalPosition = transform.position;


	}
	
	// Update is called once per frame
	void Update () {
		
		transform.Translate(Vector3.down * gameManager.gameSpeed *  fallingSpeed * Time.deltaTime);
		
		if(transform.position.y < -260)
		{
			this.gameObject.DestroyAPS();
		
		}
		
	}
}
