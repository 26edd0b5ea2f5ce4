/*
 * Fakes depth for a UI object by scaling it, and optionally fading its CanvasGroup, according to
 * its local Z, and recomputes this whenever that Z changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace ItemExchange
{
	public class FakeZScl : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup group = default;
		[SerializeField]
		private float zRange = default;
		[SerializeField]
		private bool isControllAlpha = true;

		void Start()
		{
			//個別にZの値をobserve監視して値を取得する
			this.ObserveEveryValueChanged(a => a.transform.localPosition.z)
				.Subscribe(_ => 
				{
					UpdateFakeZ();
				}).AddTo(this.gameObject);
		}

		/// <summary>
		/// 見た目の為の偽のZソート処理
		/// </summary>
		private void UpdateFakeZ()
		{
			float z = base.transform.localPosition.z;
			// scl = 1 - z / zRange, so zRange must be nonzero; with zRange 100, z 0 gives 1, z 25
			// gives 0.75, and z 100 gives 0, which is both the scale and the alpha.
			float scl = 1.0f - (1.0f * (z / zRange));
			base.transform.localScale = new Vector3(scl, scl, 1.0f);
			if (isControllAlpha && group != null)
			{
				group.alpha = scl;
			}
		}
	}
}
