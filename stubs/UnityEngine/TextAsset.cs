// Stand-in for UnityEngine.TextAsset: a text or binary file loaded as an asset.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] data;

		public TextAsset() : this(new byte[0])
		{
		}

		internal TextAsset(byte[] data)
		{
			this.data = data;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}

		public override string ToString()
		{
			return text;
		}
	}
}
