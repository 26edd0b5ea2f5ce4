/*
 * Fills a music detail panel with jacket, genre, name and description, then rebuilds one series
 * row per bonus series. Completion is reported once every card image those rows request has
 * finished loading. The callback receives true when no row flagged a load error, and fires at once
 * with true when the music has no bonus series.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MusicInfo : MonoBehaviour
{
    [SerializeField]
    Image musicGenreImage = null;
    [SerializeField]
    Sprite titleSprite = null;
    [SerializeField]
    Text musicName = null;
    [SerializeField]
    Text musicDetail = null;
    [SerializeField]
    Sprite[] genreSprites = null;
    [SerializeField]
    RawImage jacket = null;
    [SerializeField]
    MusicSeriesInfo seriesInfoBase = null;
    [SerializeField]
    Transform musicDetailRoot = null;

    int loadingCount = 0;

    List<MusicSeriesInfo> seriesList = new List<MusicSeriesInfo>();

    /// <summary>
    /// True when at least one current series row recorded a failed card load.
    /// </summary>
    public bool IsLoadingError {
        get
        {
            return 0 < seriesList.Count(l => l.IsLoadingError);
        }
    }

    public void SetData(NwDataLiveDetail.OutParameter detail, NwDataLiveList.OutParameter.Music musicData, Texture2D jacketTex, System.Action<bool> completedEvent)
    {
        jacket.texture = jacketTex;
        // Genre values are 1-based: genre 1 uses sprite 0.
        musicGenreImage.sprite = genreSprites[musicData.genre - 1];
        musicName.text = musicData.name;
        musicDetail.text = detail.description;

        // Rows from a previous call are destroyed before the new ones are built.
        foreach (var series in seriesList)
        {
            GameObject.Destroy(series.gameObject);
        }
        seriesList.Clear();

        if (0 < detail.bonus_series_list.Length)
        {
            // Counts card loads, not series rows: each series' SetData fires completedEvent once
            // per card id. Every card is counted before the first load starts, so loads that
            // finish at once cannot report completion early.
            loadingCount += detail.bonus_series_list.Sum(d => CSVExtentions.CSVSplit(d.series_card_ids).Length);
            foreach (var d in detail.bonus_series_list)
            {
                var series = Instantiate(seriesInfoBase);
                series.transform.SetParent(musicDetailRoot);
                series.transform.localPosition = Vector3.zero;
                series.transform.localScale = Vector3.one;

                series.SetData(d, () =>
                {
                    // The guard keeps the counter from going below zero, and completion is
                    // reported only on the step that reaches zero.
                    if (0 < loadingCount)
                    {
                        loadingCount--;
                        if(loadingCount == 0)
                        {
                            completedEvent(!IsLoadingError);
                        }
                    }
                });
                seriesList.Add(series);
            }
        }
        else
        {
            completedEvent(true);
        }
    }

    public void SetTitleSprite(PopupWindow window)
    {
        window.SetTitleSprite(titleSprite);
    }
}
