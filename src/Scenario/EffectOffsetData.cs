/*
 * Inspector-editable table of 2D offsets, indexed by character type and layout and read through a
 * two-index indexer.
 */
using UnityEngine;

namespace Scenario
{
	namespace Effect
	{
		/// <summary>
		/// エフェクト表示時オフセットデータ
		/// </summary>
		[CreateAssetMenu(menuName = "ScriptableObject/EffectOffsetData", fileName = "EffectOffsetData", order = 712)]
		public class EffectOffsetData : ScriptableObject
		{
			[SerializeField] OffsetCharaData offsetDatas;

			[System.Serializable]
			public class OffsetData
			{
				public Vector2[] offsets = new Vector2[3];
			}
			[System.Serializable]
			public class OffsetCharaData
			{
				/// <summary>
				/// By default there are seven character slots, each holding three layout offsets.
				/// </summary>
				public OffsetData[] charas = new OffsetData[7];
			}

			public Vector2 this[int idx, int idx2]
			{
				get
				{
					// The first index is one-based, so idx 1 reads charas[0] and idx 0 is out of
					// range; the second index is zero-based.
					return offsetDatas.charas[idx - 1].offsets[idx2];
				}
			}
		}
	}
}
