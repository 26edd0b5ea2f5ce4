/*
 * Builds one TargetRewardItem copy per target reward under the target transform. Each copy is
 * filled with its reward data before being parented and set to unit scale.
 */
using UnityEngine;
using UnityEngine.UI;
using Icon;

public class TargetRewardBoard : MonoBehaviour
{
	#region SerializeFields
	[SerializeField]
	private TargetRewardItem baseBoard;
	[SerializeField]
	private Transform target;
	#endregion

	#region PublicMethods
	public void SetData(NwDataLiveResult.OutParameter.ResultData.TargetReward[] items)
	{
		foreach (var item in items)
		{
			var board = Instantiate(baseBoard);
			board.SetData(item);
			board.transform.SetParent(target);
			board.transform.localScale = Vector3.one;
		}
	}
	#endregion
}
