/*
 * Slides a wall along x toward the target position xPosition, which the public methods move. The
 * expanding flag sets the direction: toward leftDirection's side when shrinking, the other way
 * when expanding. Movement stops only once the wall reaches or passes the target, so it can
 * overshoot by up to one frame's step.
 */
using UnityEngine;

public class WallController : MonoBehaviour {
	public int wallSpeed = 15;
	public int wallShrinkDistance = 10;
	public bool leftDirection;
	public float xPosition;
	public ParticleSystem crumbleParticles;
	private bool expanding;

	// Use this for initialization
	void Start () {
		// The starting x becomes the first target, so the wall stays still until a method moves
		// it.
		xPosition = transform.position.x;
	
	}
	
	// Update is called once per frame
	void Update () {
		if (!expanding)
		{
		    if (leftDirection)
		    {
			
				    if (transform.position.x > xPosition) {
					    transform.Translate (Vector3.left * Time.deltaTime * wallSpeed);
				    }
		    }
		    else
		    {
			
				    if (transform.position.x < xPosition) {
					    transform.Translate (Vector3.right * Time.deltaTime * wallSpeed);
				    }
		    }
		}
		else
		{
			if (leftDirection){
				if (transform.position.x < xPosition) {
					transform.Translate (Vector3.right * Time.deltaTime * wallSpeed);
				}
			}
			else{
				if (transform.position.x > xPosition) {
					transform.Translate (Vector3.left * Time.deltaTime * wallSpeed);
				}
			}
		}
	}

	public void ShrinkWall()
	{
		wallSpeed = 15;
		crumbleParticles.Play ();
		expanding = false;
		if (leftDirection) {
			// Example: a left wall with target 145 gets target 135 and slides left at 15 per
			// second until x is at or below 135.
			xPosition = xPosition - wallShrinkDistance;
		} else {
			xPosition = xPosition + wallShrinkDistance;
		}



	}

	public void ExpandWall()
	{
		wallSpeed = 15;
		crumbleParticles.Play ();
		expanding = true;
		if (leftDirection) {
			xPosition = xPosition + wallShrinkDistance;
		} else {
			xPosition = xPosition - wallShrinkDistance;
		}
	}

	public void ExpandWallToOriginal()
	{
		wallSpeed = 35;
		crumbleParticles.Play ();
		expanding = true;
		if (leftDirection) {
			// Fixed resting targets of 145 and -145, reached faster at speed 35.
			xPosition = 145;
		} else {
			xPosition = -145;
		}
	}
}
