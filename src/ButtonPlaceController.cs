/*
 * Every frame, moves and rescales this button to the placement of the first active object in
 * users. The users and places arrays are paired by index.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

[RequireComponent(typeof(Button), typeof(RectTransform))]
// ボタンの場所をオブジェクトに参照して切り替えるスクリプト
public class ButtonPlaceController : MonoBehaviour
{
	[System.Serializable]
	public class Placement
	{
		[SerializeField]
		private Vector3 position;
		public Vector3 Position { get { return position; } }

		[SerializeField]
		private Vector3 scale;
		public Vector3 Scale { get { return scale; } }
	}

	[SerializeField]
	private GameObject[] users;
	[SerializeField]
	private Placement[] places;

	// 自身のレクトトランスフォーム
	private RectTransform myRect = null;

	void Awake()
	{
		myRect = gameObject.GetComponent<RectTransform>();
	}

	void Start()
	{
		this.UpdateAsObservable()
			.Subscribe(_ =>
			{
				// 一つずつ参照し、アクティブになっている場合に処理
				for (int i = 0; i < users.Length; i++)
				{
					// Only the first active user counts. If none is active, the button keeps its
					// last position and scale. Places must be at least as long as users.
					if (users[i].activeSelf)
					{
						// 位置と大きさを変更
						myRect.localPosition = places[i].Position;
						myRect.localScale = places[i].Scale;
						break;
					}
				}
			}).AddTo(gameObject);
	}
}
