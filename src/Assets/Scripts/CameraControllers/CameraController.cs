/*
 * Eases the camera's orthographic size toward the target cameraSize at shrinkSpeed units per
 * second. shrinkCamera, expandCamera and the reset methods only change the target and speed, and
 * Update does the animating. expandCamera first snaps the size to 160, so its growth starts from
 * there.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public Main gameManager;

	public float cameraSize;
	
	public float shrinkSpeed = 0.5f;
	
	private Camera camera;

	public AudioController audioController;

	private Animator animator;

	public GameObject rightCrumblingParticles;
	public GameObject leftCrumblingParticles;

	// Use this for initialization
	void Start () {

		animator = this.gameObject.GetComponent<Animator>();
		camera = this.gameObject.GetComponent<Camera>();
		// The starting size becomes the first target, so the zoom stays still until a method
		// changes cameraSize.
		cameraSize = camera.orthographicSize;

	}
	
	// Update is called once per frame
	void Update () {

		if(camera.orthographicSize > cameraSize)
		{
			camera.orthographicSize -= shrinkSpeed * Time.deltaTime;
		}

		if(camera.orthographicSize < cameraSize)
		{
			camera.orthographicSize += shrinkSpeed * Time.deltaTime;
		}
	}


	public void shrinkCamera(float amount)
	{

		audioController.playWallCrumbleSound();

		shrinkSpeed = 10;


		cameraSize -= amount;
	}

	public void expandCamera(float amount)
	{
		camera.orthographicSize = 160;

		shrinkSpeed = 200;

		audioController.playWallCrumbleSound();

		cameraSize += amount;
	}

	public void resetToMax()
	{
		this.gameObject.transform.rotation = Quaternion.identity;

		cameraSize = 220;

		shrinkSpeed = 50;

	}

	public void resetZoom()
	{
		this.gameObject.transform.rotation = Quaternion.identity;

		cameraSize = 200;

		shrinkSpeed = 50;
	}

	public void startCameraAnimation(string animationTrigger)
	{
		animator.SetTrigger(animationTrigger);
	}

}
