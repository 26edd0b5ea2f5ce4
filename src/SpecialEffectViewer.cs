/*
 * Previews a character model. It waits for login, loads live data, and builds the camera, unit and
 * monitor. It then lets the user switch character, costume and accessory from dropdowns and play
 * fanser or series-comp videos. The costume and accessory dropdowns are rebuilt from settings
 * whenever their prefix filter fields change, and each rebuild replaces its value-change
 * subscription. Chosen costume pieces are kept in three fields so they can be reapplied after the
 * character is recreated. The video buttons hide the UI during playback and restore it in the
 * finish callback.
 */
using VELBEVEX;
using VELBEVEX.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpecialEffectViewer : MonoBehaviour
{
    [SerializeField]
    private SpecialEffectViewerSettings settings;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Dropdown charaDropdown, costumeDropdown, acceDropdown, fanserDropdown, seriesCompDropdown;

    [SerializeField]
    private Button playFanserBtn, playSeriesCompBtn, backBtn, stopBtn;

    [SerializeField]
    private Text elapsedText;

    /// <summary> キャラの服を管理するトグル </summary>
    [SerializeField]
    private Toggle[] changeClothFlag;

    /// <summary>
    /// Holds the last costume chosen for each slot; the value is kept across character changes and
    /// reapplied by ChangeCostume.
    /// </summary>
    private string curTopsName;
    private string curBottomsName;
    private string curShoesName;

    /// <summary>
    /// Matches a run of leading digits followed by the rest, so "12Jacket" splits into "12" and
    /// "Jacket".
    /// </summary>
    private string regexFormat = "^(\\d+)(.+)$";

    /// <summary> アクセサリーのフィルタ </summary>
    private string acceFind = string.Empty;
    /// <summary> コスチュームのフィルタ </summary>
    private string cosFind = string.Empty;

    [SerializeField]
    private InputField acceField, cosField;

    /// <summary>
    /// Subscriptions to the rebuilt dropdowns; a non-null value means the list was built before and
    /// must be torn down first.
    /// </summary>
    private IDisposable acceDispose, cosDispose;

    public float ElapsedTime
    {
        get
        {
            // Reports 0 until both the unit and its event model exist.
            var time = 0f;
            if (LiveUnit.Instance != null && LiveUnit.EventModel != null)
            {
                time = LiveUnit.EventModel.MyMotionController.CurrentTime;
            }

            return time;
        }
    }

    private IEnumerator Start()
    {
        LivePlayData.SetDebug(1, 1, Live.LevelType.Easy, 0, string.Empty);

        // Holds the coroutine until user info has been received, then starts loading live data.
        while (!LoginController.IsGetUserInfo)
        {
            yield return null;
        }

        // Initialize runs only after a successful load, and the dropdown setup below runs whatever
        // the outcome.
        LiveData.LoadLiveData(delegate (bool isSucceeded)
        {
            if (isSucceeded == true)
            {
                // 初期化処理
                StartCoroutine(Initialize());
            }
            else
            {
                Debug.LogWarning("Failed Loading...");
            }
        });

        var charaDatas = new List<Dropdown.OptionData>();
        var unitNames = System.Enum.GetValues(typeof(GameUnit.Name)) as GameUnit.Name[];
        foreach (var unitName in unitNames)
        {
            charaDatas.Add(new Dropdown.OptionData(unitName.ToString()));
        }
        charaDropdown.AddOptions(charaDatas);
        charaDropdown.onValueChanged.AsObservable().Subscribe(idx =>
        {
            // The dropdown index maps straight to unitNames because the options were appended in
            // enum order; this holds only if the dropdown starts with no options.
            ChangeUnit(unitNames[idx]);
        }).AddTo(gameObject);

        InitCostume();
        InitAccessory();

        if (acceField != null)
        {
            acceField.onValueChanged.AsObservable().Subscribe(_input =>
            {
                acceFind = _input;
                // Each change to a filter field rebuilds that field's list.
                InitAccessory();
            }).AddTo(gameObject);
        }

        if (cosField != null)
        {
            cosField.onValueChanged.AsObservable().Subscribe(_input =>
            {
                cosFind = _input;
                InitCostume();
            }).AddTo(gameObject);
        }


        var fanserDatas = new List<Dropdown.OptionData>();
        foreach (var fanserId in settings.fanserIds)
        {
            // D3 pads the ID to three digits, so 7 becomes "Fanser:007".
            fanserDatas.Add(new Dropdown.OptionData(string.Format("Fanser:{0:D3}", fanserId)));
        }

        fanserDropdown.AddOptions(fanserDatas);

        var seriesCompDatas = new List<Dropdown.OptionData>();
        foreach (var seriesCompId in settings.seriesCompIds)
        {
            seriesCompDatas.Add(new Dropdown.OptionData(string.Format("SeriesComp:{0:D3}", seriesCompId)));
        }

        seriesCompDropdown.AddOptions(seriesCompDatas);
        
        stopBtn.OnClickAsObservable().Subscribe(_ =>
        {
            // A nonzero time scale becomes 0 and zero becomes 1, so the button toggles between
            // paused and normal speed.
            Time.timeScale = Time.timeScale != 0 ? 0 : 1;
        }).AddTo(gameObject);
    }

    /// <summary> 表示用に「数字+メッシュ名」を「メッシュ名」に変換 </summary>
    private string ConvertMeshName(string meshName)
    {
        var regex = new Regex(regexFormat);
        var match = regex.Match(meshName);
        if (match.Groups.Count == 3)
        {
            meshName = match.Groups[2].ToString();
        }

        return meshName;
    }

    /// <summary> 推しを変更 </summary>
    private void ChangeUnit(GameUnit.Name charaType)
    {
        SingletonClass<GameData>.Instance.UserData.OshimenType = charaType;

        // Releases the model and rebuilds it for the new character; ChangeCostume then reapplies
        // the remembered pieces.
        LiveUnit.EventModel.Release();
        LiveUnit.EventModel.Init(0, charaType, 1, LiveUnit.FavoriteCostume, () =>
        {
            LiveUnit.EventModel.Show();
        }, false, true);

        ChangeCostume();
    }

    private void ChangeCostume(string costumeName = null)
    {
        // A new name goes to every slot whose toggle is on (0 tops, 1 bottoms, 2 shoes); with no
        // name, only the stored pieces are reapplied.
        if (!string.IsNullOrEmpty(costumeName))
        {
            if (changeClothFlag[0].isOn)
            {
                curTopsName = costumeName;
            }

            if (changeClothFlag[1].isOn)
            {
                curBottomsName = costumeName;
            }

            if (changeClothFlag[2].isOn)
            {
                curShoesName = costumeName;
            }
        }

        // Empty slots are skipped, so any piece never chosen is not set.
        if (!string.IsNullOrEmpty(curTopsName))
        {
            LiveUnit.EventModel.SetCostume(curTopsName, GameUnit.CharaMeshType.TopWear);
        }

        if (!string.IsNullOrEmpty(curBottomsName))
        {
            LiveUnit.EventModel.SetCostume(curBottomsName, GameUnit.CharaMeshType.BottomWear);
        }

        if (!string.IsNullOrEmpty(curShoesName))
        {
            LiveUnit.EventModel.SetCostume(curShoesName, GameUnit.CharaMeshType.Shoes);
        }
    }

    private void ChangeAccessory(string acceName)
    {
        // "CLEAR" works as a sentinel that removes accessories instead of adding one.
        if (acceName != "CLEAR")
        {
            LiveUnit.EventModel.AddAccessory(acceName);
        }
        else
        {
            LiveUnit.EventModel.ReleaseAccessory();
        }
    }

    private IEnumerator Initialize ()
    {
        // Sets up the camera, unit and monitor, then waits for the unit to finish loading before
        // the first character change.
        LiveCameraManager.Instance.Init();
        LiveUnit.Instance.CreateUnit();

        // Monitorを初期化
        Monitor.Instance.Initialize(0);

        while (LiveUnit.IsLoadingFinished == false)
        {
            yield return null;
        }

        //初期キャラクター設定
        ChangeUnit(settings.defaultCharaName);
        LiveUnit.Instance.HideDanceUnits();

        //Live映像再生ボタン
        playFanserBtn.OnClickAsObservable().Subscribe(_ =>
        {
            OnPlayLiveFanser();
        }).AddTo(this.gameObject);

        //SeriesComp映像を再生
        playSeriesCompBtn.OnClickAsObservable().Subscribe(_ =>
        {
            OnPlaySeriesComp();
        }).AddTo(this.gameObject);

        //戻る
        backBtn.OnClickAsObservable().First().Subscribe(_ =>
        {
            TransitionManager.Instance.FadeOut(0.3f, Color.black, () =>
            {
                SceneManager.LoadScene("Top");
            });
        }).AddTo(this.gameObject);

        TransitionManager.Instance.FadeIn(0.2f, Color.black, null);
    }

    /// <summary> Live映像再生 </summary>
    public void OnPlayLiveFanser()
    {
        //UI隠して再生
        this.canvasGroup.gameObject.SetActive(false);
        this.stopBtn.gameObject.SetActive(false);
        // The dropdown value indexes fanserIds directly because the options were added in the
        // list's order.
        LiveFanser.Instance.PlayId(settings.fanserIds[fanserDropdown.value], () =>
        {
            //UI復帰して停止
            this.canvasGroup.gameObject.SetActive(true);
            this.stopBtn.gameObject.SetActive(true);
            isFanserPlaying = false;
            // Unbinds all music binders and shows the model again once playback ends.
            LoaderManager.UnbindAllCpk(CRI.Adx2.BinderType.Music);
            LiveUnit.EventModel.Show();
            return;
        });
    }

    /// <summary> SeriesComp映像を再生 </summary>
    public void OnPlaySeriesComp()
    {
        //UI隠して再生
        this.canvasGroup.gameObject.SetActive(false);
        this.stopBtn.gameObject.SetActive(false);
        // Follows the same flow as fanser playback, but uses seriesCompIds.
        LiveSeriesComp.Instance.PlayId(settings.seriesCompIds[seriesCompDropdown.value], () =>
        {
            //UI復帰して停止
            this.canvasGroup.gameObject.SetActive(true);
            this.stopBtn.gameObject.SetActive(true);
            LoaderManager.UnbindAllCpk(CRI.Adx2.BinderType.Music);
            LiveUnit.EventModel.Show();
            return;
        });
    }

    private void InitAccessory()
    {
        // A rebuild resets the selection to 0, clears the options and drops the old subscription
        // before building the new list.
        if (acceDispose != null)
        {
            acceDropdown.value = 0;
            acceDropdown.ClearOptions();
            acceDispose.Dispose();
            acceDispose = null;
        }

        //アクセリストを作成
        var acceDatas = new List<Dropdown.OptionData>();
        // Filters by case-sensitive prefix, so "rib" keeps only names starting with "rib"; an
        // empty filter uses the whole list.
        var filterAcceList = !string.IsNullOrEmpty(acceFind) ? settings.acceMeshNames.Where(meshName => meshName.StartsWith(acceFind)).ToList() : settings.acceMeshNames;
        foreach (var acceName in filterAcceList)
        {
            acceDatas.Add(new Dropdown.OptionData(acceName));
        }

        // Puts "CLEAR" first unless the filtered list already contains it, so a clear option is
        // always offered.
        if (acceDatas.Find(optionData => optionData.text == "CLEAR") == null)
        {
            acceDatas.Insert(0, new Dropdown.OptionData("CLEAR"));
        }

        acceDropdown.AddOptions(acceDatas);

        acceDispose = acceDropdown.onValueChanged.AsObservable().Subscribe(idx =>
        {
            var meshName = acceDatas[idx].text;
            // acceMeshNames and acceNames are index-paired, and text not found in the mesh list,
            // such as the inserted "CLEAR", is passed on as it is.
            var originalIdx = settings.acceMeshNames.IndexOf(meshName);
            ChangeAccessory(originalIdx >= 0 ? settings.acceNames[originalIdx] : meshName);

        }).AddTo(gameObject);
    }

    /// <summary>コスチュームを初期化</summary>
    private void InitCostume()
    {
        if (cosDispose != null)
        {
            costumeDropdown.value = 0;
            costumeDropdown.ClearOptions();
            cosDispose.Dispose();
            cosDispose = null;
        }

        //コストームリストを作成
        var costumeDatas = new List<Dropdown.OptionData>();
        var filterCosList = !string.IsNullOrEmpty(cosFind)? settings.costumeMeshNames.Where(meshName => meshName.StartsWith(cosFind)).ToList():settings.costumeMeshNames;
        foreach (var costumeName in filterCosList)
        {
            // The display text drops the numeric prefix, so "12Jacket" shows as "Jacket".
            costumeDatas.Add(new Dropdown.OptionData(ConvertMeshName(costumeName)));
        }

        if (costumeDatas.Find(optionData => optionData.text == "default") == null)
        {
            // Puts "default" first unless it is already present, which gives a way back to the
            // default costume.
            costumeDatas.Insert(0, new Dropdown.OptionData("default"));
        }

        costumeDropdown.AddOptions(costumeDatas);

        cosDispose = costumeDropdown.onValueChanged.AsObservable().Subscribe(idx =>
        {
            var meshName = costumeDatas[idx].text;
            if (meshName != "default")
            {
                // Matches by stripped name, so when two mesh names strip to the same text the
                // first one wins; the index found is then used in the paired costumeNames list.
                var originalIdx = settings.costumeMeshNames.FindIndex(costumeMeshName => ConvertMeshName(costumeMeshName) == meshName);
                ChangeCostume(settings.costumeNames[originalIdx]);
            }
            else
            {
                LiveUnit.EventModel.SetDefaultCostume();
            }
        }).AddTo(gameObject);
    }

    private bool isFanserPlaying = false;
}
