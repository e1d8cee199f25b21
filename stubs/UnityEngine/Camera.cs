// Stand-in for Unity's Camera, Physics raycasts and colliders, written from how the game calls them.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public Color backgroundColor;

		public static Camera[] allCameras => Host.Objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<Camera> ().Where (c => c.enabled).ToArray ();
		/// <summary>
		/// With no camera tagged MainCamera, this gives any enabled camera; Unity gives null.
		/// </summary>
		public static Camera main { get { Camera[] all = allCameras; return all.FirstOrDefault (c => c.tag == "MainCamera") ?? all.FirstOrDefault (); } }

		float Spread => (float)Math.Tan (fieldOfView * Math.PI / 360.0);
		float Aspect => (float)Screen.width / Screen.height;

		// A plain pinhole projection from the camera's position and rotation.
		public Ray ScreenPointToRay (Vector3 position)
		{
			var d = new Vector3 ((position.x / Screen.width * 2f - 1f) * Spread * Aspect, (position.y / Screen.height * 2f - 1f) * Spread, 1f);
			return new Ray (transform.position, (transform.rotation * d).normalized);
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Quaternion r = transform.rotation;
			Vector3 p = new Quaternion (-r.x, -r.y, -r.z, r.w) * (position - transform.position);
			float z = Math.Abs (p.z) < 1e-5f ? 1e-5f : p.z;
			return new Vector3 ((p.x / (z * Spread * Aspect) + 1f) * Screen.width / 2f, (p.y / (z * Spread) + 1f) * Screen.height / 2f, p.z);
		}
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Collider collider { get; set; }
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		// Nothing to hit here unless the host says so (Host.Raycast).
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast (origin, direction, out hitInfo, maxDistance, -1);

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			// maxDistance is never checked here, while Unity stops the ray at that length.
			RaycastHit? hit = Host.Raycast?.Invoke (new Ray (origin, direction), layerMask);
			hitInfo = hit ?? default (RaycastHit);
			return hit.HasValue;
		}
	}

	/// <summary>
	/// These colliders only carry data; nothing here detects contacts or triggers, unlike Unity's
	/// physics.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider { }

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
	}

	public class MeshCollider : Collider { }
}
