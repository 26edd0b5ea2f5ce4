// Stand-in for UniRx.UnityUIComponentExtensions and UnityEventExtensions: UI events as streams.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		/// <summary>Emits on each click (each onClick invocation).</summary>
		public static IObservable<Unit> OnClickAsObservable(this Button button)
		{
			return Observable.FromEvent<UnityAction, Unit>(h => () => h(Unit.Default), h => button.onClick.AddListener(h), h => button.onClick.RemoveListener(h));
		}

		/// <summary>Emits isOn at once, then each change.</summary>
		public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
		{
			return StartWithCurrent(() => toggle.isOn, toggle.onValueChanged);
		}

		/// <summary>Emits the text at once, then each change.</summary>
		public static IObservable<string> OnValueChangedAsObservable(this InputField inputField)
		{
			return StartWithCurrent(() => inputField.text, inputField.onValueChanged);
		}

		private static IObservable<T> StartWithCurrent<T>(System.Func<T> current, UnityEvent<T> changed)
		{
			return Observable.Create<T>(o =>
			{
				o.OnNext(current());
				return changed.AsObservable().Subscribe(o);
			});
		}
	}

	public static class UnityEventExtensions
	{
		/// <summary>Emits the argument of each invocation of the event.</summary>
		public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
		{
			return Observable.FromEvent<UnityAction<T>, T>(h => new UnityAction<T>(h), h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
		}
	}
}
