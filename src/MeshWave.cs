/*
 * Animates a mesh as a moving wave. Each frame it advances two phases, with phase2 moving 2.6
 * times as fast, and sets every vertex's y from its x and z while keeping x and z unchanged.
 */
using UnityEngine;

public class MeshWave : MonoBehaviour
{
	private float phase = 0;
	private float phase2 = 0;
	private Mesh mesh;

	public float freq = 1f;
	public float angularVelocity = 60.0f;
	public float height = 0.5f;
	
	private float sin45 = Mathf.Sin(Mathf.PI * 0.25f);
	private float cos45 = Mathf.Cos(Mathf.PI * 0.25f);

	void Start()
	{
		mesh = GetComponent<MeshFilter>().mesh;
	}
	
	void Update()
	{
		// Normals are rebuilt before the new heights are written, so the lighting follows the
		// previous frame's shape.
		mesh.RecalculateNormals();
		
		var vertices = mesh.vertices;
		phase += angularVelocity * Time.deltaTime * Mathf.Deg2Rad;
		if (phase > (2.0f * Mathf.PI)) {
			phase -= (2.0f * Mathf.PI);
		}

		phase2 += angularVelocity * 2.6f * Time.deltaTime * Mathf.Deg2Rad;
		if (phase2 > (2.0f * Mathf.PI)) {
			phase2 -= (2.0f * Mathf.PI);
		}

		for (var i=0; i<vertices.Length; i++) {
			var vx = vertices[i].x;
			var vz = vertices[i].z;
			float y1 = height * Mathf.Sin( vx * freq + phase) * Mathf.Cos( vz * freq + phase) * Mathf.Sin( (vx * cos45 - vz * sin45) * freq * 2.3f + phase2) * Mathf.Cos( (vx * sin45 + vz * cos45) * freq * 1.9f + phase2) ;
			vertices[i] = new Vector3( vx, y1, vz );
		}
		
		mesh.vertices = vertices;
	}
}
