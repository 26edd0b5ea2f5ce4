// Stand-in for UnityEngine.Physics2D, Collider2D and LayerMask: colliders have no shapes here, so nothing is hit.
namespace UnityEngine
{
	public struct LayerMask
	{
		public int value { get; set; }

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}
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
