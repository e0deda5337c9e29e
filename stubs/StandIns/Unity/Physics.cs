// Stand-in for Unity's 2D physics: box colliders, bodies moved by velocity and force, collision
// callbacks when two enabled colliders begin to overlap, and a raycast at a point.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		internal bool Overlaps(Collider2D other)
		{
			return System.Math.Abs(Center.x - other.Center.x) * 2 < Extent.x + other.Extent.x
				&& System.Math.Abs(Center.y - other.Center.y) * 2 < Extent.y + other.Extent.y;
		}

		internal bool Contains(Vector2 point)
		{
			return System.Math.Abs(point.x - Center.x) * 2 <= Extent.x && System.Math.Abs(point.y - Center.y) * 2 <= Extent.y;
		}

		private Vector2 Center { get { return (Vector2)transform.position + offset; } }
		private Vector2 Extent { get { return new Vector2(size.x * System.Math.Abs(transform.localScale.x), size.y * System.Math.Abs(transform.localScale.y)); } }
	}

	public class BoxCollider2D : Collider2D { }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public float drag;
		private Vector2 force;

		public void AddForce(Vector2 f) { force = force + f; }

		internal void Step(float dt)
		{
			velocity = (velocity + force * (dt / mass)) * (1 / (1 + drag * dt));
			force = Vector2.zero;
			transform.position = transform.position + (Vector3)(velocity * dt);
		}
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics2D
	{
		private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		private static List<Collider2D> Colliders()
		{
			return Engine.Active<Collider2D>().Where(c => c.enabled).ToList();
		}

		/// <summary>
		/// Sends OnCollisionEnter2D whenever two colliders start to overlap, even when neither has
		/// a Rigidbody2D, where Unity needs a body. There is no OnCollisionStay2D or
		/// OnCollisionExit2D.
		/// </summary>
		internal static void Step()
		{
			foreach (Rigidbody2D body in Engine.Active<Rigidbody2D>())
				body.Step(Time.deltaTime);
			List<Collider2D> colliders = Colliders();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j]))
						now.Add((colliders[i], colliders[j]));
			foreach ((Collider2D a, Collider2D b) in now.Where(p => !contacts.Contains(p)).ToList())
			{
				if (!a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
				foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, "OnCollisionEnter2D", new Collision2D { collider = b });
				foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, "OnCollisionEnter2D", new Collision2D { collider = a });
			}
			contacts = now;
		}

		/// <summary>The collider under a point, nearest the camera first.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			// The direction is ignored: only colliders that contain the origin count, unlike
			// Unity, which casts along the direction.
			return new RaycastHit2D { collider = Colliders().Where(c => c.Contains(origin)).OrderBy(c => c.transform.position.z).FirstOrDefault() };
		}
	}
}
