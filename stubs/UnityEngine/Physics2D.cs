// Stand-in for UnityEngine.Physics2D, Collider2D and LayerMask: colliders have no shapes here, so nothing is hit.
namespace UnityEngine
{
	public struct LayerMask
	{
		public int value { get; set; }
	}

	public class Collider2D : Behaviour
	{
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			return null;
		}
	}
}
