/*
 * Drives a download progress gauge as a coroutine. It pauses the network indicator animation,
 * polls the loader each frame while loading continues, and calls the completion callback once
 * loading ends.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DownloadWindow : MonoBehaviour
{
    [SerializeField]
    private Image gauge;

    [SerializeField]
    private Text percentText;

    public IEnumerator PlayDownloadAnime(Action completedEvent)
    {
        // ネットワークマークアニメ停止
        NwIndicatorAnime.IsAnimation = false;
        
        yield return null;

        // ダウンロード進捗
        while (LoaderManager.IsLoading)
        {
            // Completed requests over the total: for example, 6 of 8 done gives 0.75, which shows
            // as 75%.
            var restNum = LoaderManager.TotalRequestCount - LoaderManager.LoadingNum;
            SetProgress((float)restNum / LoaderManager.TotalRequestCount);
            yield return null;
        }

        SetProgress(1f);

        // ネットワークマークアニメ再生
        NwIndicatorAnime.IsAnimation = true;

        yield return new WaitForSeconds(0.2f);

        completedEvent();
    }

    private void SetProgress(float progress)
    {
        gauge.fillAmount = progress;
        // The cast truncates rather than rounds, so 0.999 shows 99%, and the final call with 1 is
        // what shows 100%.
        percentText.text = string.Format("{0}%", (int)(progress * 100));
    }
}
