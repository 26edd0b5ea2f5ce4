/*
 * Shows a tip in a window that has either an image variant or a text-only variant. Open guards
 * against reentry with isAction, clears the texts and calls SetData. SetData picks a tip through
 * GetTipData and, for a tip with an image, shows nothing until GetTipsTexture delivers the
 * texture. Close clears isAction, plays the close animation, deactivates the object once the
 * animation has finished and then invokes its callback. The static LoadAllAssets downloads the
 * asset bundles for all tip images ahead of time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;

public class TipsManager : SingletonMonoBehaviour<TipsManager> {
    [SerializeField]
    private RawImage tipsImage;
    [SerializeField]
    private Text tipsTitle;
    [SerializeField]
    private Text tipsDescription;
    [SerializeField]
    private Text tipsTitleNoImage;
    [SerializeField]
    private Text tipsDescriptionNoImage;
    [SerializeField]
    private GameObject imageTipsWindow;
    [SerializeField]
    private GameObject noImageTipsWindow;
    [SerializeField]
    private Animator windowAnime;
    [SerializeField]
    private GameObject windowCanvas;
    /// <summary>
    /// Probability of choosing a priority A tip. priorityB is the width of the next band, for B,
    /// and whatever remains up to 1 goes to C.
    /// </summary>
    [SerializeField]
    private float priorityA = 0.5f;
    [SerializeField]
    private float priorityB = 0.3f;

    private TipsList tipsData;
    /// <summary>
    /// True from Open until Close. It blocks a second Open and tells the texture callback whether
    /// the tip is still wanted.
    /// </summary>
    private bool isAction = false;

    public enum TipsPriority {
        A,
        B,
        C
    }

    // チュートリアルが終わっていない場合はPrioritにかかわらずチュートリアル用のTipsを返す
    private TipsList.Param GetTipData() {
        tipsData = GameData.Instance.DefaultAsset.GetData<TipsList>();

        // チュートリアルが終わっていない
        if (!Tutorial.TutorialManager.IsEnd) {
            // Until the tutorial ends, the first entry of the list is returned whatever its
            // priority.
            return tipsData.param[0];
        }

        // 優先度の高いものから選択されるようにするための仕組み
        var priority = TipsPriority.C;

        float rand = UnityEngine.Random.value;

        // With the default values 0.5 and 0.3, a roll of 0.2 picks A, 0.65 picks B because it is
        // below 0.8, and 0.9 picks C.
        if (rand < priorityA) {
            priority = TipsPriority.A;
        } else if (rand < priorityA + priorityB) {
            priority = TipsPriority.B;
        } else {
            priority = TipsPriority.C;
        }

        var besideTipsParams = new List<TipsList.Param>();
        for (var i = 0; i < tipsData.param.Count; i++) {
            // Entries are matched by comparing their Priority string with the enum name "A", "B"
            // or "C".
            if (tipsData.param[i].Priority != priority.ToString()) {
                continue;
            }

            besideTipsParams.Add(tipsData.param[i]);
        }

        // Random.Range with int arguments excludes the upper bound, so each entry of the chosen
        // priority has the same chance.
        var index = UnityEngine.Random.Range(0, besideTipsParams.Count);
        return besideTipsParams[index];
    }

    public void SetData() {
        var tip = GetTipData();

        // Image 0 marks a tip without an image, and exactly one of the two windows is left active.
        imageTipsWindow.SetActive(tip.Image != 0);
        noImageTipsWindow.SetActive(tip.Image == 0);

        if (tip.Image == 0) {
            tipsTitleNoImage.text = tip.Title;
            tipsDescriptionNoImage.text = tip.Description;

            gameObject.SetActive(true);
            windowCanvas.SetActive(true);
            windowAnime.Play("Open", 0, 0);
        } else {
            // The image stays hidden until the new texture arrives, so whatever texture it held
            // before is not shown in the meantime.
            tipsImage.enabled = false;
            GetTipsTexture(tip.Image, tex => {
                // A Close that came while the texture was loading has already ended the tips.
                if (!isAction) {
                    return;
                }
                tipsImage.enabled = true;
                tipsImage.texture = tex;
                tipsTitle.text = tip.Title;
                tipsDescription.text = tip.Description;

                gameObject.SetActive(true);
                windowCanvas.SetActive(true);
                windowAnime.Play("Open", 0, 0);
            });
        }
    }

    private void GetTipsTexture(int tipsImageId, Action<Texture2D> succeededEvent = null,Action errorEvent = null) {
        string assetName = string.Format(GameMaster.GetData<AssetName>().TipsPathFormat, tipsImageId);

        // The success callback runs only with a non-null asset and the error callback otherwise;
        // either callback may be omitted.
        LoaderManager.LoadData<Texture2D>(assetName, (name_, asset) => {
            if(asset != null) {
                if(succeededEvent != null) {
                    succeededEvent(asset);
                }
            }
            else {
                if(errorEvent != null) {
                    errorEvent();
                }
            }
        });
    }

    public void Open() {
        if (isAction) {
            return;
        }

        isAction = true;
        // Clears all four texts so no earlier tip's text is visible while the new one is prepared.
        tipsTitleNoImage.text = tipsDescriptionNoImage.text = tipsTitle.text = tipsDescription.text = string.Empty;
        this.SetData();
    }

    public void Close(Action endAct) {
        // When nothing is open or the animator is inactive, endAct runs at once without any
        // animation.
        if (!isAction || !windowAnime.isActiveAndEnabled) {
            isAction = false;
            endAct();
            return;
        }

        // isAction is cleared before the animation starts, so a texture still loading for SetData
        // will no longer open the window.
        isAction = false;
        windowAnime.Play("Close", 0, 0);

        var trigger = windowAnime.GetBehaviour<ObservableStateMachineTrigger>();
        // Waits for the first state update past the end of the close animation (normalized time
        // above 1) before hiding the object and calling endAct.
        trigger.OnStateUpdateAsObservable()
            .Where(info => info.StateInfo.normalizedTime > 1.0f)
            .First()
            .Subscribe(_ => {
                this.gameObject.SetActive(false);
                endAct();
            });
    }

    public static void LoadAllAssets(Action completedEvent, Action errorEvent) {
        var data = GameData.Instance.DefaultAsset.GetData<TipsList>();

        // Only positive image ids are downloaded, and each id only once even when several tips
        // share it.
        var ImageIds = data.param
            .Select(l => l.Image)
            .Where(imageId => { return 0 < imageId; })
            .Distinct()
            .ToArray();

        for(var i = 0; i < ImageIds.Length; i++) {
            var assetName = string.Format(GameMaster.GetData<AssetName>().TipsPathFormat, ImageIds[i]);
            // The asset name is split on dots. A single part is passed alone, two parts are passed
            // as separate arguments, and names with more parts are not downloaded. The same
            // callbacks are handed to every download, and when no tip has an image nothing is
            // started and neither callback is invoked here.
            var arr = assetName.Trim().Split(new char[] { '.' });
            if(arr.Length == 1) {
                LoaderManager.DownloadAssetBundle(arr[0], completedEvent, errorEvent);
            }
            else if(arr.Length == 2) {
                LoaderManager.DownloadAssetBundle(arr[0], arr[1], completedEvent, errorEvent);
            }
        }
    }
}
