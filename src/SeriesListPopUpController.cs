/*
 * Lists every bonus series name except the one already shown first in the deck bonus detail
 * pop-up. Init reads the stored response from the SelectBonusDetailPopUpController on the window's
 * current pop-up, so that pop-up must be the current one. The close button removes this added
 * pop-up and reopens the one underneath.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;

public class SeriesListPopUpController : BasePopUpController
{
    [SerializeField]
    Button closeButton;

    [SerializeField]
    GameObject seriesTextParent;

    [SerializeField]
    TextSetController seriesTextPrefab;

    void Start()
    {
        closeButton
            .OnClickAsObservable()
            .Subscribe(_ =>
            {
                OnClosed = () =>
                {
                    SingletonMonoBehaviour<CardPopUpWindow>.Instance.DestroyAddPopUp();

                    SingletonMonoBehaviour<CardPopUpWindow>.Instance.ReOpenPopUp();
                };

                this.Close();
            })
            .AddTo(gameObject);
    }

    public override void Init(System.Action finished)
    {
        var controller = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<SelectBonusDetailPopUpController>();

        Set(
            controller.OutParam.bonus_series_list
                .Where(series => series.series_name != controller.OutParam.bonus_series_list[0].series_name)
                .Select(series => series.series_name)
                .ToArray());

        finished();
    }

    private void Set(string[] seriesList)
    {
        foreach (var item in seriesList)
        {
            var text = Instantiate(seriesTextPrefab);

            text.Set(item);

            text.transform.SetParent(seriesTextParent.transform, false);
        }
    }
}
