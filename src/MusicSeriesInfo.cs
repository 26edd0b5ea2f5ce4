/*
 * Shows one bonus series row: its name, its brand name and one image per card id, each loaded
 * asynchronously. completedEvent is called once per card id whether or not the load succeeded, and
 * a null asset sets IsLoadingError.
 */
using UnityEngine;
using UnityEngine.UI;
using Card;

public class MusicSeriesInfo : MonoBehaviour
{
    [SerializeField]
    Text seriesName;
    [SerializeField]
    Text brandName;
    [SerializeField]
    RawImage[] cardImage;

    public bool IsLoadingError { get; private set; }

    public void SetData(NwDataLiveDetail.OutParameter.BonusSeries data, System.Action completedEvent)
    {
        seriesName.text = data.series_name;
        brandName.text = SingletonClass<BrandDataManager>.Instance.GetBrandData(data.brand_id).BrandName;
        string[] arr = CSVExtentions.CSVSplit(data.series_card_ids);
        // All images start hidden so slots without a loaded card stay off; cardImage needs at
        // least as many entries as there are card ids.
        for (int i = 0; i < cardImage.Length; i++)
        {
            cardImage[i].gameObject.SetActive(false);
        }
        IsLoadingError = false;

        for (int i = 0; i < arr.Length; i++)
        {
            string id = arr[i];
            var path = string.Format(GameMaster.GetData<AssetName>().CardAPathFormat, id);
            // Copied on each iteration so each load callback writes to its own slot.
            int idx = i;
            LoaderManager.LoadData<CardData>(path, id, (string cardName, CardData asset) =>
            {
                if (asset != null)
                {
                    cardImage[idx].texture = asset.BackTex;
                    cardImage[idx].gameObject.SetActive(true);
                }
                else
                {
                    IsLoadingError = true;
                }
                completedEvent();
            });
        }
    }
}
