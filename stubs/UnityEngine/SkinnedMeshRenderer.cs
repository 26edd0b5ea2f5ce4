// Stand-in for UnityEngine.SkinnedMeshRenderer: holds its mesh, bones and bounds.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform rootBone;
		public Transform[] bones = new Transform[0];
		public Bounds localBounds;
	}
}
