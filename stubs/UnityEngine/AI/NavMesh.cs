// Stand-in for Unity's navigation (NavMesh, NavMeshAgent), written from how the game calls it: no baked mesh, agents walk straight to their destination.
using System;

namespace UnityEngine.AI
{
	public struct NavMeshTriangulation
	{
		public Vector3[] vertices;
		public int[] indices;
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>The walkable mesh CalculateTriangulation reports; the host may set it (default: empty).</summary>
		public static NavMeshTriangulation triangulation = new NavMeshTriangulation { vertices = new Vector3[0], indices = new int[0] };

		public static NavMeshTriangulation CalculateTriangulation () => triangulation;

		// Everywhere is walkable: the nearest point is the point itself.
		public static bool SamplePosition (Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	// A MonoBehaviour so the host's frame loop updates it: each frame it walks toward the destination at `speed`.
	public class NavMeshAgent : MonoBehaviour
	{
		public float speed = 3.5f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public Vector3 velocity;
		bool hasPath;
		Vector3 target;

		public bool isOnNavMesh => true;
		public Vector3 destination { get { return hasPath ? target : transform.position; } set { SetDestination (value); } }
		public float remainingDistance => hasPath ? Vector3.Distance (transform.position, target) : 0f;

		public bool SetDestination (Vector3 target)
		{
			this.target = target;
			hasPath = true;
			return true;
		}

		void Update ()
		{
			if (!hasPath) return;
			Vector3 from = transform.position;
			Vector3 to = Vector3.MoveTowards (from, target, speed * Time.deltaTime);
			transform.position = to;
			velocity = Time.deltaTime > 0f ? (to - from) / Time.deltaTime : Vector3.zero;
			Vector3 d = to - from;
			if (d.x != 0f || d.z != 0f) transform.rotation = Quaternion.Euler (0f, (float)(Math.Atan2 (d.x, d.z) * 180.0 / Math.PI), 0f);
			if (remainingDistance <= stoppingDistance)
			{
				hasPath = false;
				velocity = Vector3.zero;
			}
		}
	}
}
