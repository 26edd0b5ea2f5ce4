// Stand-in for UnityEngine.Shader: a shader known by name.
namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>Every name is found: the stand-in has no shader list to miss in.</summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}
}
