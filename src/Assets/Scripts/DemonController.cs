/*
 * Moves a pooled demon each frame: up with gameSpeed while the player is in a power-up and down
 * otherwise, and sideways toward the player's x at horizontalSpeed. It plays a pitch-varied voice
 * every 3 seconds. Touching the player sets escaping, which pins the demon above the player. Hands
 * or a rock kill it through destroyDemon, and above y 200 eraseDemon quietly returns it to the
 * pool.
 */
using UnityEngine;

public class DemonController : MonoBehaviour {

	public Main gameManager;

	public HitlerController player;

	/// <summary>
	/// Hides the inherited Component.transform; Awake fills it so Update works on the cached
	/// reference.
	/// </summary>
	private Transform transform;

	public int horizontalSpeed =  40;

	public bool escaping = false;

	private Animator animator;

	public float demonSoundsTime = 3;

	private AudioController audioContoller;
	// Use this for initialization
	void Start () {

		gameManager = GameObject.Find("GameManager").GetComponent<Main>() as Main;

	}
	
	/// <summary>
	/// References are taken here rather than in Start because OnEnable uses the animator, and Unity
	/// runs OnEnable before Start.
	/// </summary>
	void Awake()
	{
		transform = this.GetComponent<Transform>();

		animator = this.GetComponent<Animator>();

		audioContoller = GameObject.Find("Sounds").gameObject.transform.FindChild("AudioManager").GetComponent<AudioController>() as AudioController;

		player =GameObject.Find("Hitler").GetComponent<HitlerController>();
	}
	// Update is called once per frame
	void Update () {

		// The timer counts down by frame time. At zero it resets to 3, and the voice plays with a
		// random pitch between 0.9 and 1.1.
		if(demonSoundsTime <=0)
		{
			demonSoundsTime = 3;
			audioContoller.demonSound.pitch = Random.Range(0.9f,1.1f);
			audioContoller.playDemonVoice();
		}

		if(demonSoundsTime >0)
		{
			demonSoundsTime -= Time.deltaTime;
		}

       

        if(player.inPowerUp)
        {
            transform.Translate(Vector3.up * Time.deltaTime * gameManager.gameSpeed * 3);
        } else {
            transform.Translate(Vector3.down * Time.deltaTime * gameManager.gameSpeed * 3);
        }

		if(player.transform.position.x > transform.position.x)
		{

			transform.Translate(Vector3.right * Time.deltaTime * horizontalSpeed);
		}

		if(player.transform.position.x < transform.position.x)
		{
		
			transform.Translate(Vector3.left * Time.deltaTime * horizontalSpeed);
		}


		if(escaping)
		{
			// The demon is placed at the player and then raised by three quarters of the player's
			// rendered height, e.g. 30 units above for a player 40 units tall.
			this.transform.position = player.transform.position;
			this.transform.Translate(new Vector3(0, player.gameObject.GetComponent<Renderer>().bounds.size.y * 0.75f, 0));
		}

		if(transform.position.y > 200f)
		{
			eraseDemon();
		}
		

	}
	
	void OnEnable()
	{
		this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
		escaping = false;
		this.animator.SetBool("escaping",false);
	}

	public void eraseDemon()
	{
		Debug.Log("destroyed demon");
		escaping = false;
		animator.SetBool("escaping",false); 
		this.gameObject.DestroyAPS();
	}
	public void destroyDemon()
	{
		AchievementSynchroniser.Instance.IncrementSlug("demons", 1);
		escaping = false;
		animator.SetBool("escaping",false); 
		PoolingSystem.Instance.InstantiateAPS("DemonParticles", this.gameObject.transform.position, Quaternion.identity);
		audioContoller.playDemonDeathSound();
		this.gameObject.DestroyAPS();
			
	}

	void OnCollisionEnter2D(Collision2D coll) {


        // Demons above y 170, close to the erase line at 200, ignore every collision.
        if (transform.position.y > 170)
        {

        } else {
            if (coll.gameObject.tag == "hitler")
            {
              

                escaping = true;

                animator.SetBool("escaping", true);

            }

            if (coll.gameObject.tag == "lefthand" || coll.gameObject.tag == "righthand")
            {
                destroyDemon();

            }

            if (coll.gameObject.tag == "rock")
            {

                destroyDemon();
				AchievementSynchroniser.Instance.IncrementSlug("extralife-demon", 1);
            }
        }
}


}
