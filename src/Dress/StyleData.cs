/*
 * Defines two Unity asset types for dress styles. StyleData stores a style type, its main sprite
 * and its selected and unselected sprites, all read-only through properties. StyleDataList holds
 * an array of StyleData. Its Release calls Release on each entry before it drops the array.
 */
using UnityEngine;

namespace Dress
{
	[System.Serializable]
	[CreateAssetMenu(menuName = "ScriptableObject/StyleData", fileName = "StyleData", order = 230)]
	public class StyleData : ScriptableObject
	{
		[SerializeField]
		private StyleType	styleType;
		
		[SerializeField]
		private Sprite		styleSprite;
		
		[SerializeField]
		private Sprite		selectOnSprite;
		
		[SerializeField]
		private Sprite		selectOffSprite;
		
		
		public StyleType StyleType
		{
			get 
			{
				return this.styleType;
			}
		}
		
		public Sprite StyleSprite
		{
			get 
			{
				return this.styleSprite;
			}
		}
		
		public Sprite SelectOnSprite
		{
			get 
			{
				return this.selectOnSprite;
			}
		}
		
		public Sprite SelectOffSprite
		{
			get 
			{
				return this.selectOffSprite;
			}
		}
		
		
		/// <summary>
		/// Only clears this asset's references to the three sprites; the sprite objects themselves
		/// are not destroyed here.
		/// </summary>
		public void Release()
		{
			this.styleSprite = null;
			this.selectOnSprite = null;
			this.selectOffSprite = null;
		}
	}
	
	
	[CreateAssetMenu(menuName = "ScriptableObject/StyleDataList", fileName = "StyleDatas", order = 231)]
	public class StyleDataList : ScriptableObject
	{
		[SerializeField]
		private StyleData[]	styleDatas;
		
		public StyleData[] StyleDatas
		{
			get 
			{
				return this.styleDatas;
			}
			
			set
			{
				this.styleDatas = value;
			}
		}
		
		/// <summary>
		/// Returns early on a null or empty array. Each element must be non-null, because its
		/// Release is called before its slot is cleared.
		/// </summary>
		public void Release()
		{
			if (null == this.styleDatas || 1 > this.styleDatas.Length) {
				return;
			}
			for (int i = 0; i < this.styleDatas.Length; ++i) {
				this.styleDatas[i].Release();
				this.styleDatas[i] = null;
			}
			// After this, StyleDatas returns null, so callers must check it before reading it
			// again.
			this.styleDatas = null;
		}
	}
}
