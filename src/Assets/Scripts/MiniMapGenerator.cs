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
		MeshFilter component = GetComponent<MeshFilter>();
		Mesh mesh = component.mesh;
		mesh.Clear();
		Vector2[] array = new Vector2[triangulation.vertices.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = new Vector2(triangulation.vertices[i].x, triangulation.vertices[i].z);
		}
		mesh.vertices = triangulation.vertices;
		mesh.uv = array;
		mesh.triangles = triangulation.indices;
		mesh.RecalculateNormals();
		base.gameObject.layer = 11;
		GetComponent<MeshRenderer>().material = miniMapMat;
		base.gameObject.AddComponent<Outline>();
		base.gameObject.AddComponent<MeshCollider>();
		base.gameObject.tag = "walkFloor";
		DataSet component2 = GameObject.Find("SystemManager").GetComponent<DataSet>();
		if (!component2.miniMapOn)
		{
			component2.playerObj.GetComponent<Player>().MiniMapOff();
		}
		else
		{
			component2.playerObj.GetComponent<Player>().MiniMapOn();
		}
	}

	private void SetOutline()
	{
		base.gameObject.GetComponent<Outline>().enabled = false;
	}

	private void SetOutline2()
	{
		base.gameObject.GetComponent<Outline>().enabled = true;
		DataSet component = GameObject.Find("SystemManager").GetComponent<DataSet>();
		if (!component.miniMapOn)
		{
			component.playerObj.GetComponent<Player>().MiniMapOff();
		}
	}
}
