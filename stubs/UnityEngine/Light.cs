// Stand-in for UnityEngine.Light: holds its colour and strength.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
	}
}
