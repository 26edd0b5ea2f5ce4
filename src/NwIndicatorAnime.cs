/*
 * Shows a loading indicator while network, loader or purchase activity is flagged, or while
 * IsExtensionLoading is set, provided IsAnimation is true. Start waits for the game to be ready,
 * places an animation instance under target, merges the three observables into isLoading, then
 * checks the flags every frame to show or hide the CanvasGroup.
 */
using System;
using System.Collections;
using VELBEVEX.Network;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Purchase;

public class NwIndicatorAnime : SingletonMonoBehaviour<NwIndicatorAnime>
{
	[SerializeField]
	private CanvasGroup target;
	[SerializeField]
	private GameObject loadingAnimeBase;
	[SerializeField]
	private float alphaSpeed;

	private IDisposable disposable;

	private GameObject loadingAnime;
	private bool isLoading = false;
    public static bool IsExtensionLoading { get; set; }

    public static bool IsAnimation { get; set; }

    IEnumerator Start()
	{
        yield return StartCoroutine(GameController.WaitForReady());
		loadingAnime = Instantiate(loadingAnimeBase);
		loadingAnime.transform.SetParent(target.transform);
		loadingAnime.transform.localPosition = Vector3.zero;
		loadingAnime.transform.localScale = Vector3.one;

		IsAnimation = true;

		// CombineLatest emits only after each source has emitted once, so isLoading stays false
		// until all three have reported.
		NetworkManager.OnConnectionObservable
			.CombineLatest(LoaderManager.OnLoadingObservable, (n, l) => { return n || l; })
			.CombineLatest(IAPManager.OnPurchaseObservable, (n, l) => { return n || l; })
			.Subscribe(c =>
			{
				// ロード中か
				isLoading = c;
			})
			.AddTo(gameObject);

		this.UpdateAsObservable().Subscribe(_ =>
		{
			bool isValid = isLoading || IsExtensionLoading;

			if (IsAnimation && isValid == true)
			{
				target.gameObject.SetActive(true);
				// Alpha rises by alphaSpeed per second up to 1; with alphaSpeed 2 it is fully
				// visible after half a second.
				target.alpha = Mathf.Clamp(target.alpha + (Time.deltaTime * ((!isValid) ? -alphaSpeed : alphaSpeed)), 0, 1);
			}
			else
			{
				// Resetting alpha here makes each new showing fade in from zero.
				target.gameObject.SetActive(false);
				target.alpha = 0;
			}
		});
	}

	private void OnDisable()
	{
		if(disposable != null)
		{
			disposable.Dispose();
			disposable = null;
		}
	}
}
