// Stand-in for Unity's Transform and RectTransform, written from how the game calls them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		static Quaternion Inverse (Quaternion q) => new Quaternion (-q.x, -q.y, -q.z, q.w);

		public Transform parent { get { return parentT; } set { SetParent (value); } }
		public Transform root => parentT == null ? this : parentT.root;

		public Vector3 position
		{
			// World position ignores every ancestor's localScale in this stub, unlike Unity, where
			// the parent's scale also stretches the child's offset; the setter below likewise
			// leaves scale out.
			get { return parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition; }
			set { localPosition = parentT == null ? value : Inverse (parentT.rotation) * (value - parentT.position); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Inverse (parentT.rotation) * value; }
		}

		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * new Vector3 (1, 0, 0);

		public void SetParent (Transform p) { SetParent (p, true); }

		public void SetParent (Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			if (parentT != null) parentT.children.Remove (this);
			parentT = p;
			if (p != null) p.children.Add (this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (was != gameObject.activeInHierarchy && gameObject.inScene) gameObject.Activate (!was);
		}

		/// <summary>
		/// A transform without a parent is left where it is in this stub, while Unity moves a root
		/// object to the front of its scene's root order.
		/// </summary>
		public void SetAsFirstSibling () { if (parentT != null) { parentT.children.Remove (this); parentT.children.Insert (0, this); } }

		// A child by name, or a path "a/b" down the children, inactive ones included.
		public Transform Find (string n)
		{
			Transform t = this;
			foreach (string part in n.Split ('/'))
			{
				t = t.children.Find (c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void LookAt (Transform target) { LookAt (target.position); }

		public void LookAt (Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.magnitude < 1e-6f) return;
			float yaw = (float)(System.Math.Atan2 (d.x, d.z) * 180.0 / System.Math.PI);
			float pitch = (float)(-System.Math.Atan2 (d.y, System.Math.Sqrt (d.x * d.x + d.z * d.z)) * 180.0 / System.Math.PI);
			rotation = Quaternion.Euler (pitch, yaw, 0f);
		}

		public void Rotate (float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler (xAngle, yAngle, zAngle); }

		public void Translate (Vector3 translation) { position = position + rotation * translation; }
	}

	public class RectTransform : Transform
	{
		// Its place within its parent (anchors and pivot at the parent's centre): the local position's x and y.
		public Vector2 anchoredPosition
		{
			get { return new Vector2 (localPosition.x, localPosition.y); }
			set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		}
		public Vector2 sizeDelta;
	}
}
