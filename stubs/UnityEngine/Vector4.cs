// Stand-in for UnityEngine.Vector4.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector4
	{
		public float x;
		public float y;

		/// <summary>
		/// z and w are dropped here; Unity keeps all four components.
		/// </summary>
		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
		}
	}
}
