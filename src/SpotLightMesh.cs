/*
 * Rebuilds a per-instance copy of a mesh every frame from an apex vertex and a ring of vertices
 * around outTarget. Meanwhile the animator's object either plays an animation or follows the
 * target given to SetTarget.
 */
using UnityEngine;

public class SpotLightMesh : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private Transform inTarget;

	[SerializeField]
	private Transform outTarget;

	[SerializeField]
	private Vector3 defaultPos;

	[SerializeField]
	private float circleSize;

	private Transform target;
	private Mesh curMesh;
	private int vertNum;

	private void Awake()
	{
		curMesh = Instantiate(gameObject.GetComponent<MeshFilter>().sharedMesh);
		gameObject.GetComponent<MeshFilter>().sharedMesh = curMesh;

		vertNum = curMesh.vertexCount;
	}

	private void Update()
	{
		if(null == outTarget){
			return;
		}

		if(null != target){
			Vector3 pos = target.position;
			pos.y = 0.02f;
			animator.transform.position = pos;
		}

		Vector3 targetPos = defaultPos;
		if(null != inTarget){
			targetPos = inTarget.position;
		}

		// Vertex 0 is the apex, and the rest sit evenly on a circle of radius circleSize. With 5
		// vertices, the ring points fall at 0, 90, 180 and 270 degrees.
		Vector3[] verticesPos = new Vector3[vertNum];
		verticesPos[0] = targetPos;

		for(int i = 0;i < vertNum - 1;i++){
			float r = Mathf.PI * i / (vertNum - 1) * 2.0f;
			verticesPos[i + 1] = outTarget.position + new Vector3(Mathf.Cos(r) * circleSize, 0 , Mathf.Sin(r) * circleSize);
		}

		curMesh.vertices = verticesPos;
		curMesh.RecalculateBounds();
		curMesh.RecalculateNormals();

		outTarget.localScale = Vector3.one * circleSize * 1.25f;

	}

	public void Play(string actionName)
	{
		animator.enabled = true;
		target = null;
		animator.Play(actionName);
	}

	public void SetTarget(Transform target)
	{
		// Disabling the animator keeps it from overwriting the position that Update copies from
		// the target.
		animator.enabled = false;
		this.target = target;
	}
}
