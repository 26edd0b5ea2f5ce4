// Stand-in for UnityEngine.MeshFilter: holds the mesh of its object; reading mesh gives the object its own copy (a new empty one when it has none), as in Unity.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		private Mesh shared;
		private bool instanced;

		public Mesh sharedMesh
		{
			get { return shared; }
			set { shared = value; instanced = false; }
		}

		public Mesh mesh
		{
			get
			{
				if (!instanced && shared != null)
				{
					shared = Object.Instantiate(shared);
				}
				else if (shared == null)
				{
					// Without a mesh, reading gives a new empty one, as Unity does.
					shared = new Mesh();
				}
				instanced = true;
				return shared;
			}
			set
			{
				shared = value;
				instanced = true;
			}
		}
	}
}
