/*
 * A UniRx trigger that reports how long the pointer has been held on this UI element. A press
 * records the time, and while the pointer stays down each Update emits the elapsed seconds.
 * Release or disabling emits once on the up stream and clears the timer. Both subjects are created
 * lazily by the AsObservable methods, so nothing is emitted before a caller asks for them.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;

namespace UniRxExtension{
	/// <summary>
	/// 押し込み時間を返すオブザーバブルトリガー
	/// </summary>
	public class ObservableKeepPointerDownTrigger : ObservableTriggerBase, IPointerDownHandler, IPointerUpHandler {

		private float? raiseTime = null;
		Subject<float> onPointerDown;
		Subject<Unit> onPointerUp;

		void IPointerDownHandler.OnPointerDown (PointerEventData eventData){
			// Uses real time, so the held duration ignores Time.timeScale.
			raiseTime = Time.realtimeSinceStartup;
		}

		void IPointerUpHandler.OnPointerUp (PointerEventData eventData){
			if (onPointerUp != null) {
				onPointerUp.OnNext(Unit.Default);
			}
			raiseTime = null;
		}

		void Update() {
			// ポインタが押されている場合は押下時間を発行
			if (raiseTime != null) {
				var delta = Time.realtimeSinceStartup - raiseTime.Value;
				if (onPointerDown != null) { onPointerDown.OnNext(delta); }
			}
		}

		void OnDisable() {
			// ポインタが押されたままオブジェクトが非表示になった場合にpointer upの発行者に
			// 通知する必要があるか判断がつかないので、とりあえず発行しておく
			if (raiseTime != null && onPointerUp != null) { onPointerUp.OnNext(Unit.Default); }
			raiseTime = null;
		}

		public UniRx.IObservable<float> OnPointerDownAsObservable() {
			return onPointerDown ?? (onPointerDown = new Subject<float>());
		}

		public UniRx.IObservable<Unit> OnPointerUpAsObservable() {
			return onPointerUp ?? (onPointerUp = new Subject<Unit>());
		}

		protected override void RaiseOnCompletedOnDestroy()
		{
			if (onPointerDown != null)
			{
				onPointerDown.OnCompleted();
			}
		}
	}
}
