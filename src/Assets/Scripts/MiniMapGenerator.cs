/*
 * Builds a visible, clickable floor mesh from the scene's navigation mesh when the object starts,
 * then syncs the player's mini-map state with the shared DataSet on the SystemManager object.
 * SetOutline and SetOutline2 toggle the Outline component that Start adds, so they rely on Start
 * having run first.
 */
using cakeslice;
using UnityEngine;
using UnityEngine.AI;

public class MiniMapGenerator : MonoBehaviour
{
	private NavMeshTriangulation triangulation;

	public Material miniMapMat;

	private void Start()
	{
		triangulation = NavMesh.CalculateTriangulation();
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;
		mesh.Clear();
		// The UVs are the vertices' x and z world coordinates, so any texture is projected
		// straight down onto the floor.
		Vector2[] uv = new Vector2[triangulation.vertices.Length];
		for (int i = 0; i < uv.Length; i++)
		{
			uv[i] = new Vector2(triangulation.vertices[i].x, triangulation.vertices[i].z);
		}
		mesh.vertices = triangulation.vertices;
		mesh.uv = uv;
		mesh.triangles = triangulation.indices;
		mesh.RecalculateNormals();
		base.gameObject.layer = 11;
		GetComponent<MeshRenderer>().material = miniMapMat;
		base.gameObject.AddComponent<Outline>();
		base.gameObject.AddComponent<MeshCollider>();
		base.gameObject.tag = "walkFloor";
		DataSet dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
		if (!dataSet.miniMapOn)
		{
			dataSet.playerObj.GetComponent<Player>().MiniMapOff();
		}
		else
		{
			dataSet.playerObj.GetComponent<Player>().MiniMapOn();
		}
	}

	private void SetOutline()
	{
		base.gameObject.GetComponent<Outline>().enabled = false;
	}

	private void SetOutline2()
	{
		base.gameObject.GetComponent<Outline>().enabled = true;
		DataSet dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
		if (!dataSet.miniMapOn)
		{
			dataSet.playerObj.GetComponent<Player>().MiniMapOff();
		}
	}
}
