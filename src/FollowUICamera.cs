/*
 * Once, in Start, points this Canvas's worldCamera at the Camera on the UICamera singleton, if
 * that singleton exists.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class FollowUICamera : MonoBehaviour
{
	private void Start()
	{
		if (SingletonMonoBehaviour<UICamera>.Instance != null)
		{
			base.GetComponent<Canvas>().worldCamera = SingletonMonoBehaviour<UICamera>.Instance.gameObject.GetComponent<Camera>();
		}
	}
}
