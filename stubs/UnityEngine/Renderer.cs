// Stand-in for UnityEngine.Renderer: holds materials and sorting; draws nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] mats = new Material[0];
		private bool instanced;

		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set
			{
				if (mats.Length == 0)
				{
					mats = new Material[1];
				}
				mats[0] = value;
				instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; }
		}

		/// <summary>This renderer's own copies of its materials, made on first use as in Unity.</summary>
		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				instanced = true;
			}
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return (Material[])mats.Clone();
			}
			set
			{
				sharedMaterials = value;
				instanced = true;
			}
		}

		private void Instance()
		{
			if (instanced)
			{
				return;
			}
			instanced = true;
			for (int i = 0; i < mats.Length; i++)
			{
				if (mats[i] != null)
				{
					mats[i] = new Material(mats[i]);
				}
			}
		}
	}
}
