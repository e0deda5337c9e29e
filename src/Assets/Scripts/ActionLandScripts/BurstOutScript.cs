/*
 * Once the object rises above burstOutYPosition, slides it sideways toward finalPosition at
 * burstOutSpeed per second. It moves right when leftHand is set and left otherwise, and stops once
 * it reaches or passes that x.
 */
using UnityEngine;

public class BurstOutScript : MonoBehaviour {

	public float finalPosition = -52;

	public bool leftHand = true;

	public float burstOutSpeed = 1;

	public float burstOutYPosition = -80;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(this.gameObject.transform.position.y > burstOutYPosition)
		{
			
				if(leftHand)
				{
				if(transform.position.x < finalPosition)
				{
					
					transform.Translate(Vector3.right * burstOutSpeed * Time.deltaTime);
				
				}
						
			} else {
				if(transform.position.x > finalPosition)
				{
				
					transform.Translate(Vector3.left * burstOutSpeed * Time.deltaTime);
				
			
				}
			}

		}

	}
}
