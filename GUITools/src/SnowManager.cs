/*
 * Builds one static mesh of numberOfParticles snowflake quads scattered at random in a box
 * areaSize wide and deep around the origin and areaHeight tall. Each quad faces Camera.main as it
 * stands at the time of the call. Every flake owns four vertices and six indices, so 50 flakes
 * give 200 vertices and 300 indices.
 */
using UnityEngine;

public class SnowManager : MonoBehaviour
{
	public float minYPosition;
	
	public int numberOfParticles = 50;
	public float areaSize = 30;
	public float areaHeight = 5.5f;
	public float fallingSpeed = 2;
	
	public float particleSize = 0.2f;
	public float flakeRandom = 0.1f;
	
	void Start ()
	{
	}
	
	public Mesh CreateMesh ()
	{
		Mesh mesh = new Mesh ();
		
		Vector3 right = Camera.main.transform.right;
		Vector3 up = Vector3.up;
		
		int size = numberOfParticles;
		Vector3[] vertices = new Vector3[4 * size];
		Vector2[] uvs = new Vector2[4 * size];
		Vector2[] uv2s = new Vector2[4 * size];	
		Vector3[] normals = new Vector3[4 * size];
		int[] indices = new int[6 * size];
			
		for (int i = 0; i < numberOfParticles; i++)
		{
			int start = i * 4;
			int indicesStart = i * 6;
			
			Vector3 center;
			center.x = areaSize * (Random.value - 0.5f); //Random.value 0.0——1.0   中心点
			center.y = areaHeight * Random.value;
			center.z = areaSize * (Random.value - 0.5f);
			
			// A flake is particleSize wide and 0.8 × particleSize tall, so 0.2 gives a 0.2 by 0.16
			// quad.
			float rX = particleSize * 0.5f;
			float rY = particleSize * 0.4f;
			
			vertices[start] = center - right * rX - up * rY;
			vertices[start + 1] = center + right * rX - up * rY;
			vertices[start + 2] = center + right * rX + up * rY;
			vertices[start + 3] = center - right * rX + up * rY;
			
			normals[start] = -Camera.main.transform.forward;
			normals[start + 1] = -Camera.main.transform.forward;
			normals[start + 2] = -Camera.main.transform.forward;
			normals[start + 3] = -Camera.main.transform.forward;
			
			uvs[start] = new Vector2 (0.0f, 0.0f);
			uvs[start + 1] = new Vector2 (1.0f, 0.0f);
			uvs[start + 2] = new Vector2 (1.0f, 1.0f);
			uvs[start + 3] = new Vector2 (0.0f, 1.0f);
			
			// Integer Random.Range excludes its maximum, so a flake's uv2 x is one of -8, -4, 0 or
			// 4 and y is -1 or 0. All four corners share that value.
			uv2s[start] = new Vector2(Random.Range(-2, 2)*4f, Random.Range (-1, 1) * 1f);			
			uv2s[start+1] = new Vector2(uv2s[start].x,uv2s[start].y);
			uv2s[start+2] = new Vector2(uv2s[start].x,uv2s[start].y);
			uv2s[start+3] = new Vector2(uv2s[start].x,uv2s[start].y);
			
			// Two triangles, with corners 0-1-2 and 0-2-3, split the quad along its diagonal.
			indices[indicesStart] = start;
			indices[indicesStart + 1] = start + 1;
			indices[indicesStart + 2] = start + 2;
			indices[indicesStart + 3] = start;
			indices[indicesStart + 4] = start + 2;
			indices[indicesStart + 5] = start + 3;			
		}

		mesh.vertices = vertices;
		mesh.triangles = indices;
		mesh.normals = normals;
		mesh.uv = uvs;
		mesh.uv2 = uv2s;
		
		mesh.RecalculateBounds ();
				
		return mesh;
	}
}
