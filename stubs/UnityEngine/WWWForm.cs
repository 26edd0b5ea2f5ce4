// Stand-in for UnityEngine.WWWForm: fields gathered into a urlencoded POST body.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		/// <summary>The body: name=value pairs joined with '&amp;', each part URL-escaped (UTF-8).</summary>
		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var pair in fields) {
					if (sb.Length > 0) {
						sb.Append('&');
					}
					sb.Append(WWW.EscapeURL(pair.Key)).Append('=').Append(WWW.EscapeURL(pair.Value ?? string.Empty));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
