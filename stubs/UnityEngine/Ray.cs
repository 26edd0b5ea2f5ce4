// Stand-in for UnityEngine.Ray.
namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 rayOrigin;

		/// <summary>
		/// The direction is dropped here; Unity stores it normalized.
		/// </summary>
		public Ray(Vector3 origin, Vector3 direction)
		{
			rayOrigin = origin;
		}

		public Vector3 origin { get { return rayOrigin; } }
	}
}
