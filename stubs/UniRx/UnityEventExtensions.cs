// Stand-in for UniRx.UnityEventExtensions: a UnityEvent's invocations as a stream; Dispose removes the listener.
using UnityEngine.Events;

namespace UniRx
{
	public static class UnityEventExtensions
	{
		public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
		{
			return Observable.FromEvent<UnityAction, Unit>(h => () => h(Unit.Default), h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
		}

		public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
		{
			return Observable.FromEvent<UnityAction<T>, T>(h => new UnityAction<T>(h), h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
		}
	}
}
