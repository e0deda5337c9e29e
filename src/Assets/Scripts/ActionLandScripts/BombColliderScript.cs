/*
 * Expands a bomb's collision area through the animator's "expandCollider" trigger. Any left or
 * right hand it touches is returned to the pool with destruction particles. A demon it touches
 * also increments the "bomb-demons" achievement count and spawns demon particles.
 */
using UnityEngine;

public class BombColliderScript : MonoBehaviour {



	// Use this for initialization
	void Start () {
	}
	
	public void startColliderAnimation()
	{

		this.GetComponent<Animator>().SetTrigger("expandCollider");



	}

	void OnCollisionEnter2D(Collision2D coll)
	{

		if (coll.gameObject.tag == "lefthand")
		{
			PoolingSystem.Instance.InstantiateAPS("DestructionParticles", coll.transform.position, Quaternion.identity);

			coll.gameObject.DestroyAPS();
		}
		if (coll.gameObject.tag == "righthand")
		{
			PoolingSystem.Instance.InstantiateAPS("DestructionParticles", coll.transform.position, Quaternion.identity);

			coll.gameObject.DestroyAPS();
		}

		if (coll.gameObject.tag == "demon")
		{
			AchievementSynchroniser.Instance.IncrementSlug("bomb-demons", 1);
			PoolingSystem.Instance.InstantiateAPS("DemonParticles", coll.transform.position, Quaternion.identity);
			coll.gameObject.DestroyAPS();
		}
	

	}

	
	

}
