// Stand-in for UnityEngine.UI.Graphic: colour, material and the mesh it would draw; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		private static Material s_DefaultUI;

		[SerializeField]
		protected Material m_Material;

		[SerializeField]
		private Color m_Color = Color.white;

		public bool raycastTarget = true;

		public static Material defaultGraphicMaterial
		{
			get { return s_DefaultUI != null ? s_DefaultUI : (s_DefaultUI = new Material(Shader.Find("UI/Default"))); }
		}

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set { m_Material = value; }
		}

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void SetNativeSize() { }

		/// <summary>
		/// Sets the colour's alpha at once; Unity tweens the renderer's alpha over the duration and
		/// leaves color unchanged.
		/// </summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			color = new Color(color.r, color.g, color.b, alpha);
		}

		/// <summary>The base mesh: one quad over the rectangle, in this graphic's colour.</summary>
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			Vector2 size = rectTransform != null ? rectTransform.sizeDelta : Vector2.zero;
			Vector2 pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f);
			float x0 = -pivot.x * size.x;
			float y0 = -pivot.y * size.y;
			vh.AddVert(new Vector3(x0, y0), color, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(x0, y0 + size.y), color, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(x0 + size.x, y0 + size.y), color, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(x0 + size.x, y0), color, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
	}
}
