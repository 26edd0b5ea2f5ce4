/*
 * Edits the card sort and filter settings in a pop-up and applies them to a table only when
 * something changed. Start copies the shared ascending flag into a pending one and wires the
 * refine and filter buttons as groups in which at most one of each is active. OK commits each
 * controller's pending state and asks the table to re-sort, while Cancel rolls everything back.
 * Edits stay pending until OK or Cancel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using VELBEVEX;


public class SortPopupController : BasePopUpController
{
    [SerializeField]
    Sprite titleSprite;

    [SerializeField]
    Image ascendImage;

    [SerializeField]
    Image ascendTextImage;

    [SerializeField]
    Sprite ascendSprite;

    [SerializeField]
    Sprite descendSprite;

    [SerializeField]
    Sprite ascendTextSprite;

    [SerializeField]
    Sprite descendTextSprite;

    [SerializeField]
    RefineController[] refineControllers;

    [SerializeField]
    FilterController[] filterControllers;

    [SerializeField]
    GameObject whiteCover;

    public BaseTableController TableController { get; set; }

    /// <summary>
    /// Pending sort order. The shared setting is written only in OK.
    /// </summary>
    private bool isAsend;

    void OnEnable()
    {
        SingletonMonoBehaviour<CardPopUpWindow>.Instance.SetTitleSprite(titleSprite);
    }

    void Start()
    {
        whiteCover.SetActive(false);

        var sortSetting = SingletonClass<CardDataManager>.Instance.SortSetting;

        isAsend = sortSetting.IsAscendingOrder;

        if (sortSetting.IsAscendingOrder)
        {
            ascendImage.sprite = ascendSprite;
            ascendTextImage.sprite = ascendTextSprite;
        }
        else
        {
            ascendImage.sprite = descendSprite;
            ascendTextImage.sprite = descendTextSprite;
        }

        for (int index = 0; index < refineControllers.Length; ++index)
        {
            // Copied into a local inside the loop, so each click handler refers to its own
            // controller.
            var refineController = refineControllers[index];

            refineController.Button
                .OnClickAsObservable()
                .TakeUntilDestroy(gameObject)
                .Subscribe(_ =>
                {
                    // A click deactivates every other refine button and then toggles this one, so
                    // a second click on the active button leaves none active.
                    foreach (var item in refineControllers)
                    {
                        if (refineController == item)
                        {
                            continue;
                        }
                        item.ButtonActiveChange(false);
                    }

                    refineController.ButtonActiveChange(!refineController.IsRefine);
                })
                .AddTo(gameObject);
        }

        for (int index = 0; index < filterControllers.Length; ++index)
        {
            var filterController = filterControllers[index];

            filterController.FilterButton
                .OnClickAsObservable()
                .TakeUntilDestroy(gameObject)
                .Subscribe(_ =>
                {
                    foreach (var item in filterControllers)
                    {
                        if (filterController == item)
                        {
                            continue;
                        }
                        item.ActiveChange(false);
                    }

                    filterController.ActiveChange(!filterController.IsActive);
                })
                .AddTo(gameObject);
        }

        this.UpdateAsObservable()
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                // Polled every frame, so the cover shows while any filter is active.
                if (filterControllers.Where(filter => filter.IsActive).Count() > 0)
                {
                    whiteCover.SetActive(true);
                }
                else
                {
                    whiteCover.SetActive(false);
                }
            })
            .AddTo(gameObject);
    }

    public void OK()
    {
        var isChanged = false;

        // There is no early exit, so every controller commits its pending state even after one has
        // already reported a change.
        foreach (var refine in refineControllers)
        {
            if (refine.UpdateRefine())
            {
                isChanged = true;
            }
        }

        foreach (var filter in filterControllers)
        {
            if (filter.UpdateSelect())
            {
                isChanged = true;
            }
        }

        // The order is written only when it differs from the stored value, so toggling twice
        // counts as no change.
        if (isAsend != SingletonClass<CardDataManager>.Instance.SortSetting.IsAscendingOrder)
        {
            SingletonClass<CardDataManager>.Instance.SortSetting.IsAscendingOrder = isAsend;

            isChanged = true;
        }

        // TableController must be assigned before OK is used with a change. For the collection
        // list, this reloads from page one.
        if (isChanged)
        {
            TableController.SettingSortingCard();
        }

        Close();
    }

    public void Cancel()
    {
        // Discards the pending order by reloading it from the shared setting.
        isAsend = SingletonClass<CardDataManager>.Instance.SortSetting.IsAscendingOrder;

        foreach (var refine in refineControllers)
        {
            refine.BackSettingBeforeChange();
        }

        foreach (var filter in filterControllers)
        {
            filter.BackSettingBeforeChange();
        }

        Close();
    }

    public void Ascend()
    {
        // Only flips the pending flag and swaps the two images.
        isAsend = !isAsend;

        if (isAsend)
        {
            ascendImage.sprite = ascendSprite;
            ascendTextImage.sprite = ascendTextSprite;
        }
        else
        {
            ascendImage.sprite = descendSprite;
            ascendTextImage.sprite = descendTextSprite;
        }
    }
}
