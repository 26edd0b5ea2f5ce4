/*
 * Turns a horizontal drag into a turn of four card objects around a ring of slots. OnBeginDrag
 * records each card's local position, OnDrag maps the pointer's horizontal offset to a progress
 * value clamped to -1..1 and moves every card toward a neighbour's slot, and OnEndDrag picks a
 * target of -1, 0 or 1 and animates there frame by frame through UniRx Update events. Outside
 * delegates are called at drag start, on each drag step and after the settle animation ends, while
 * isMove and isSuccessCallBeginDrag refuse drags during an animation.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

using UniRx;
using UniRx.Triggers;

namespace ItemExchange
{
	/// <summary>
	/// カードスワイプを管理
	/// </summary>
	public class ItemExchangeCardMover : MonoBehaviour ,
																		IBeginDragHandler,
																		IDragHandler,
																		IEndDragHandler
	{
		#region Var
		/// <summary>
		/// 0 → 1
		/// 1 → 2
		/// 2 → 3
		/// 3 → 0
		/// のように移動する用途の配列
		/// </summary>
		[SerializeField]
		private GameObject[] obj = new GameObject[4];

		/// <summary>
		/// スワイプした時の補完速度
		/// </summary>
		[SerializeField]
		private float completionSpd = 0.01f;

		/// <summary>
		/// カードスワイプ幅
		/// </summary>
		[SerializeField]
		private float swipeMoveOnePageX = 300.0f;

		/// <summary>
		/// フリック判定時間
		/// </summary>
		[SerializeField]
		private float flickJudgeTime = 0.08f;
		
		/// <summary>
		/// フリック判定される距離
		/// </summary>
		[SerializeField]
		private float flickJudegeX = 10.0f;

		/// <summary>
		/// 現在の時間
		/// </summary>
		private float slerpTime;

		/// <summary>
		/// 	スライド最初の場所
		///		タッチした瞬間の場所
		/// </summary>
		private Vector2 beginDragPos;

		/// <summary>
		/// スライド可否判定
		/// SlerpTimeが完全にいった場合か
		/// まだ移動中の場合はスライドさせない
		/// </summary>
		private bool isMove = false;

		/// <summary>
		/// スワイプ開始できたかどうか
		/// スワイプ中でない場合に
		/// ドラッグ終了メソッドだけ
		/// 呼ばれた場合の補完用判定
		/// </summary>
		private bool isSuccessCallBeginDrag = false;
		
		/// <summary>
		/// ドラッグ開始してから
		/// 離すまでにかかった時間
		/// </summary>
		private float dragTime = 0.0f;

		/// <summary>
		/// ドラッグ開始時に呼ばれる処理
		/// </summary>
		private Action beginDrag;

		/// <summary>
		/// ドラッグ中に呼ばれる処理
		/// </summary>
		private Action<float> dragDel;

		/// <summary>
		/// ドラッグ終了時に呼ばれる処理
		/// </summary>
		private Action<float> dragEndDel;

		/// <summary>
		/// 開始時位置
		/// </summary>
		private Vector3[] startPositons = new Vector3[4];
		#endregion

		#region Method

		#region Public
		/// <summary>
		/// ドラッグ開始時に呼ばれるデリゲート 
		/// </summary>
		public Action BeginDrag{
			set{
				beginDrag = value;
			}
		}

		/// <summary>
		/// ドラッグ中に呼ばれるデリゲート
		/// </summary>
		public Action<float> DragDel{
			set{
				dragDel = value;
			}
		}

		/// <summary>
		/// ドラッグ終了時に呼ばれるデリゲート
		/// </summary>
		public Action<float> DragEndDel{
			set{
				dragEndDel = value;
			}
		}
		#endregion

		#region Private
		/// <summary>
		/// ドラッグ開始時に要素数分の
		/// 開始位置を記録
		/// </summary>
		private void StartMove()
		{
			// The slots are recorded once per drag and Move interpolates only between these
			// positions, so after a full swipe each card's new place becomes the next drag's
			// starting point.
			startPositons[0] = obj[0].transform.localPosition;
			startPositons[1] = obj[1].transform.localPosition;
			startPositons[2] = obj[2].transform.localPosition;
			startPositons[3] = obj[3].transform.localPosition;

			slerpTime = 0;
		}

		/// <summary>
		/// 振る値に合わせて移動させる
		/// -1～0まではStart～Endの移動
		/// 0～1までもStart～Endの移動
		/// </summary>
		private void Move()
		{
			// Example: at 0.5 obj[0] is halfway from its own slot to obj[1]'s; at 1 every card
			// stands in the next card's slot, obj[3] wrapping to obj[0]'s. Negative values turn
			// the ring the other way, so at -1 obj[0] stands in obj[3]'s slot.
			if(slerpTime >= 0)
			{
				// Vector3.Slerp interpolates direction and length about the parent's origin, so
				// the cards follow an arc rather than a straight line.
				obj[0].transform.localPosition = Vector3.Slerp(startPositons[0], startPositons[1], slerpTime);
				obj[1].transform.localPosition = Vector3.Slerp(startPositons[1], startPositons[2], slerpTime);
				obj[2].transform.localPosition = Vector3.Slerp(startPositons[2], startPositons[3], slerpTime);
				obj[3].transform.localPosition = Vector3.Slerp(startPositons[3], startPositons[0], slerpTime);
			}
			else
			{
				obj[0].transform.localPosition = Vector3.Slerp(startPositons[0], startPositons[3], -slerpTime);
				obj[1].transform.localPosition = Vector3.Slerp(startPositons[1], startPositons[0], -slerpTime);
				obj[2].transform.localPosition = Vector3.Slerp(startPositons[2], startPositons[1], -slerpTime);
				obj[3].transform.localPosition = Vector3.Slerp(startPositons[3], startPositons[2], -slerpTime);
			}
		}

		
		/// <summary>
		/// ドラッグ開始時に呼ばれるデリゲート
		/// 移動が完了してない場合はスワイプさせない
		/// </summary>
		/// <param name="data">Data.</param>
		public void OnBeginDrag(PointerEventData data)
		{
			// The refused drag leaves isSuccessCallBeginDrag false, so OnDrag and OnEndDrag ignore
			// the rest of this gesture.
			if(isMove)
			{
				return;
			}

			isSuccessCallBeginDrag = true;

			if(beginDrag != null)
			{
				beginDrag();
			}

			StartMove();
			beginDragPos = data.position;	
			dragTime = 0;
		}

		/// <summary>
		/// ドラッグ中はタッチ前の位置を起点に移動させていく
		/// </summary>
		/// <param name="data">Data.</param>
		public void OnDrag(PointerEventData data)
		{
			if(isMove || !isSuccessCallBeginDrag)
			{
				return;
			}

			dragTime += Time.deltaTime;

			float lerpLength = data.position.x - beginDragPos.x;
			// Example: with swipeMoveOnePageX 300, a 150 px move right gives 0.5 and a 450 px move
			// gives 1.5, clamped below to 1.
			slerpTime = (lerpLength / swipeMoveOnePageX);

			if(slerpTime > 1.0f)
			{
				slerpTime = 1;
			}
			else if(slerpTime < -1.0f)
			{
				slerpTime = -1;
			}
		
			Move();

			if(dragDel != null)
			{
				dragDel(slerpTime);
			}
		}

		/// <summary>
		/// ドラッグが終了した時に呼ばれるデリゲート
		/// 停止タイミングは中途半端に右か左によっている場合は
		///	そこに近いものを次のタイミングとして設計
		///	ドラッグしてない場合は呼ばない
		/// </summary>
		/// <param name="data">Data</param>
		public void OnEndDrag(PointerEventData data)
		{
			if(isMove || !isSuccessCallBeginDrag)
			{
				return;
			}

			isMove = true;

			//目標位置を求める
			float targetTime = 0.0f;
			// Snap to the nearer whole step: half a page or more in either direction advances,
			// anything strictly between -0.5 and 0.5 returns to 0.
			if(slerpTime >= 0.5f)
			{
				targetTime = 1.0f;
			}

			if(slerpTime <= -0.5f)
			{
				targetTime = -1.0f;
			}

			//フリックチェック
			if(dragTime <= flickJudgeTime)
			{
				// A quick short swipe overrides the snap: with the defaults, 40 px in 0.05 s gives
				// progress about 0.13, which alone returns to 0, but 40 reaches flickJudegeX 10
				// and 0.05 is within 0.08, so the target becomes 1.
				float dragLength = data.position.x - beginDragPos.x;
				
				if(dragLength >= flickJudegeX)
				{
					targetTime = 1.0f;
				}
				else if(dragLength <= -flickJudegeX)
				{
					targetTime = -1.0f;
				}
			}
			
			//補完が行われていなければ補完してあげる
			float dis = targetTime - slerpTime;
			// The direction of travel decides which comparison ends the animation; when progress
			// already equals the target, the else branch's TakeWhile fails on the first frame and
			// completes at once, still reporting the result.
			if(dis < 0)
			{
				this.UpdateAsObservable()
				.TakeWhile(_ => slerpTime > targetTime)
				.Subscribe(_ =>{
					// One fixed step per frame, so duration depends on frame rate: from 0.13 to 1
					// with 0.01 takes about 87 frames.
					slerpTime -= completionSpd;
					Move();
				},
				()=>
				{
					isMove = false;
					// The last step can pass the target slightly, so progress is set exactly
					// before the final Move; the reported value is therefore always -1, 0 or 1.
					slerpTime = targetTime;
					Move();

					if(dragEndDel != null)
					{
						dragEndDel(slerpTime);
					}
				}
				);
			}
			else
			{
				this.UpdateAsObservable()
				.TakeWhile(_ => slerpTime < targetTime)
				.Subscribe(_ =>{
						slerpTime += completionSpd;
						Move();
					},
					() =>{
						isMove = false;
						slerpTime = targetTime;
						Move();

						if(dragEndDel != null)
						{
							dragEndDel(slerpTime);
						}
					}
					
					);
			}

			// Each gesture needs a new accepted OnBeginDrag before drag events are handled again.
			isSuccessCallBeginDrag = false;
		}
		#endregion
		#endregion
	}
}
