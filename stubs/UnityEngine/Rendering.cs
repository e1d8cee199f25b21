// Stand-in for Unity's renderers, particles, meshes and fog, written from how the game calls them: nothing is drawn, they hold what the code sets.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;

		// A renderer always has a material; a blank one until the code sets its own.
		public Material material { get { return mat ?? (mat = new Material ()); } set { mat = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		Transform root;

		// The bone the skin hangs from; the renderer's own transform until one is set.
		public Transform rootBone { get { return root ?? transform; } set { root = value; } }
	}

	public class Projector : Behaviour { }

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public float startSize = 1f;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];

		public void Clear () { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; }

		// Each vertex's normal: the normalized sum of its triangles' face normals.
		public void RecalculateNormals ()
		{
			normals = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 n = Vector3.Cross (vertices[b] - vertices[a], vertices[c] - vertices[a]);
				normals[a] += n; normals[b] += n; normals[c] += n;
			}
			for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
		}
	}

	public class MeshFilter : Component
	{
		Mesh m;

		public Mesh mesh { get { return m ?? (m = new Mesh ()); } set { m = value; } }
	}

	public static class RenderSettings
	{
		public static Color fogColor;
		public static float fogStartDistance;
		public static float fogEndDistance;
	}
}
