/*
 * Keeps sibling draw order in step with local Z. A watcher on each object's Z raises isMove, and
 * LateUpdate then sorts sortObjs by descending Z and moves each object to the last sibling in that
 * order. The object with the smallest Z ends up last in the hierarchy and is drawn on top.
 */
using UnityEngine;
using UniRx;
using System;

namespace ItemExchange
{
	public class FakeZSortManager : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] sortObjs = default;

		/// <summary>
		/// Starts true so the first LateUpdate sorts once even if nothing has moved.
		/// </summary>
		bool isMove = true;

		void Start()
		{
			//個別にZの値をobserve監視して値を取得する
			for (int i = 0; i < sortObjs.Length; i++)
			{
				// Copied so that each lambda keeps its own index rather than the final loop value.
				var idx = i;
				this.ObserveEveryValueChanged(a => a.sortObjs[idx].transform.localPosition.z)
					.Where(_ =>
					{
						return isMove == false;
					})
					.Subscribe(_ =>
					{
						isMove = true;
					})
					.AddTo(this.gameObject);
			}
		}

		void LateUpdate()
		{
			if (this.isMove == false)
			{
				return;
			}
			// Sorts sortObjs in place, so each watcher reads whatever object now sits at its
			// index; together the watchers still cover every object.
			Array.Sort<GameObject>(this.sortObjs, (GameObject a, GameObject b) =>
			{
				float z = a.transform.localPosition.z;
				float z2 = b.transform.localPosition.z;
				// Returning 1 when a has the smaller Z puts larger Z first, which is descending
				// order.
				if (z < z2)
				{
					return 1;
				}
				if (z > z2)
				{
					return -1;
				}
				return 0;
			});
			for (int i = 0; i < this.sortObjs.Length; i++)
			{
				// Moving each object to the end in sorted order leaves the smallest-Z object last,
				// and in a UI hierarchy later siblings draw over earlier ones.
				this.sortObjs[i].transform.SetAsLastSibling();
			}
			this.isMove = false;
		}
	}
}
