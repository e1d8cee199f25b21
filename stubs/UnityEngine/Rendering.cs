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

		public void Clear () { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }

		// Nothing is lit here.
		public void RecalculateNormals () { }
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
