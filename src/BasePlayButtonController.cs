/*
 * Stores a value of type T and passes it to a callback on each button click, but only while a
 * predicate returns true. Set replaces the value, callback and predicate, while the click
 * subscription is made just once, on the first Set, so later calls change only what that
 * subscription reads.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Linq;
using System.Runtime.InteropServices;

[RequireComponent(typeof(Button))]
public class BasePlayButtonController<T> : MonoBehaviour {
		#region field

		[SerializeField]
		private Button playButton;
		private IDisposable buttonStream;

		[SerializeField]
		private bool isOutSideSet;
		[SerializeField]
		private T setValue;
		private Action<T> pushEvent;

		#endregion

		#region property

		public Button PlayButton {
			get {
				return playButton ?? (playButton = GetComponent<Button>());
			}
		}

		public T SetValue{
			get{
				return setValue;
			}
		}

		public Func<bool> CanPlayButton{ get; set;}

		#endregion

		#region ライフサイクル

		protected virtual void Awake() {
			if (playButton == null)
				playButton = GetComponent<Button> ();
		}

		#endregion

		public virtual void Set([Optional]T value, Action<T> buttonEvent = null, Func<bool> canPlay = null) {
			//isOutSideSetで、オブジェクトを保持するか判定
			setValue = isOutSideSet ? setValue : value;

			pushEvent = buttonEvent;
			CanPlayButton = canPlay == null ? () => { return true; } : canPlay;

			// The subscription is created only once, so repeated Set calls never stack click
			// handlers, and it lives until the GameObject is destroyed.
			if (buttonStream == null) {
				buttonStream = PlayButton.OnClickAsObservable ()
					.Where (_ => CanPlayButton ())
					.Subscribe (_ => {
						if (pushEvent != null)
							pushEvent (setValue);
					})
					.AddTo (gameObject);
			}
		}

}
