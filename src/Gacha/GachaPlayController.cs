/*
 * Builds one pack board per pack of a gacha under the buttonRes container, destroying the boards
 * from any earlier Set call first so that repeated calls do not stack boards.
 */
using UnityEngine;
using Gacha;
using System;

namespace Gacha
{
	public class GachaPlayController : MonoBehaviour
	{
		[SerializeField] private GameObject buttonRes;
		[SerializeField] private PackBoardController packBoardPref;

		private PackBoardController[] boards;

		public void Set(GachaData gachaData, Action<int> playEvent = null)
		{
			if (boards != null)
			{
				for (var i = 0; i < boards.Length; i++)
				{
					Destroy(boards[i].gameObject);
					boards[i] = null;
				}

				boards = null;
			}
			var packCount = gachaData.PackList.Length;
			boards = new PackBoardController[packCount];
			for (int i = 0; i < packCount; i++)
			{
				boards[i] = Instantiate(packBoardPref);
				// Passing false keeps the prefab's local layout instead of preserving its world
				// position.
				boards[i].transform.SetParent(buttonRes.transform, false);
				boards[i].Set(gachaData.GachaType, gachaData.PackList[i], gachaData.isDailyOnce,playEvent);
			}
		}
	}
}
