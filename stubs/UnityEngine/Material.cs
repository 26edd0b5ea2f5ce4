// Stand-in for UnityEngine.Material: holds its shader and named properties (copied with the material).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		[Serializable]
		private class Property
		{
			public string name;
			public Vector4 vector;
			public Texture texture;
		}

		[SerializeField]
		private List<Property> properties = new List<Property>();

		public Shader shader;
		public int renderQueue = -1;

		private Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : string.Empty;
		}

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			name = source.name;
			foreach (Property p in source.properties)
			{
				properties.Add(new Property { name = p.name, vector = p.vector, texture = p.texture });
			}
		}

		private Property Find(string name, bool create)
		{
			Property p = properties.Find(x => x.name == name);
			if (p == null && create)
			{
				p = new Property { name = name };
				properties.Add(p);
			}
			return p;
		}

		private Vector4 Get(string name, Vector4 fallback)
		{
			Property p = Find(name, false);
			return p != null ? p.vector : fallback;
		}

		private void Set(string name, Vector4 value)
		{
			Find(name, true).vector = value;
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetColor(string name, Color value) { Set(name, new Vector4(value.r, value.g, value.b, value.a)); }
		public void SetFloat(string name, float value) { Set(name, new Vector4(value, 0f, 0f, 0f)); }
		public void SetVector(string name, Vector4 value) { Set(name, value); }
		public void SetTexture(string name, Texture value) { Find(name, true).texture = value; }
		public Texture GetTexture(string name) { Property p = Find(name, false); return p != null ? p.texture : null; }
		public void SetTextureOffset(string name, Vector2 value) { Set(name + "_ST.offset", new Vector4(value.x, value.y, 0f, 0f)); }
		public Vector2 GetTextureOffset(string name) { Vector4 v = Get(name + "_ST.offset", new Vector4(0f, 0f, 0f, 0f)); return new Vector2(v.x, v.y); }
		public void SetTextureScale(string name, Vector2 value) { Set(name + "_ST.scale", new Vector4(value.x, value.y, 0f, 0f)); }
		public Vector2 GetTextureScale(string name) { Vector4 v = Get(name + "_ST.scale", new Vector4(1f, 1f, 0f, 0f)); return new Vector2(v.x, v.y); }
	}
}
