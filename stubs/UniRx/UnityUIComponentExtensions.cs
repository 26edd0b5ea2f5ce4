// Stand-in for UniRx.UnityUIComponentExtensions: UI component events as streams; Dispose removes the listener.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		public static IObservable<Unit> OnClickAsObservable(this Button button)
		{
			return button.onClick.AsObservable();
		}

		/// <summary>The current state on subscribe, then every change.</summary>
		public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
		{
			return Observable.Create<bool>(o =>
			{
				o.OnNext(toggle.isOn);
				return toggle.onValueChanged.AsObservable().Subscribe(o);
			});
		}

		public static IObservable<string> OnValueChangedAsObservable(this InputField inputField)
		{
			return inputField.onValueChanged.AsObservable();
		}
	}
}
