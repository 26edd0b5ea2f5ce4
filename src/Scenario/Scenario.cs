/*
 * Plays one scenario as a menu screen. Init downloads the script and every asset it names, fades,
 * hands the parsed messages to the manager, and on completion reports a first play to the server,
 * shows a reward and leaves the screen. The static PlayData must be set before Init, because the
 * loaders, ScriptName and the server commands all read it. Downloads are tracked by one counter
 * that is raised before each load and lowered on each success; a per-frame watch waits for zero,
 * then the corner sounds are counted the same way. Loaded assets live in ScenarioAssetLoader's
 * shared caches and are cleared when this object is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRI.Adx2;
using VELBEVEX;
using VELBEVEX.Network;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Scenario
{
  public class Scenario : MenuObject
  {
    [SerializeField] private ScenarioManager manager;
    /// <summary>
    /// Template that is cloned for each reward popup; the clone is destroyed when that popup
    /// closes.
    /// </summary>
    [SerializeField] private ScenarioRewardItem screnarioRewardItem;
    [SerializeField] private Sprite scenarioRewardHeaderSprite;

    /// <summary>
    /// Number of loads started but not yet succeeded. A failed load does not lower it.
    /// </summary>
    private int downloadCount;
    /// <summary>
    /// Keeps the error path of Init to a single run when several loads fail, since each failure
    /// calls the error callback.
    /// </summary>
    private bool isError;
    /// <summary>
    /// Set on the first completion so that reporting and leaving run only once.
    /// </summary>
    private bool isCompleted;
    /// <summary>
    /// Filled by the corner-data load for the current scenario type; LoadCornerSound reads its SE
    /// ids.
    /// </summary>
    private CornerData cornerData;
    /// <summary>
    /// Message commands of the script keyed by their message index, rebuilt on each download and
    /// passed to the manager for playback.
    /// </summary>
    private Dictionary<int, ScenarioMessage> messageList = new Dictionary<int, ScenarioMessage>();

    /// <summary>
    /// 再生中のシナリオデータ
    /// </summary>
    public static ScenarioData PlayData { get; set; }

    /// <summary>
    /// 再生中のシナリオスクリプト
    /// </summary>
    public static ScenarioScript ScriptData { get; private set; }

    /// <summary>
    /// デバッグフラグ
    /// </summary>
    public static bool DebugFlag = false;

    /// <summary>
    /// Initialize.
    /// </summary>
    public override void Init(Action finished)
    {
      // Reset so that a failure in this run can reach the error branch.
      this.isError = false;

      this.DownloadAssets(() =>
      {
        // The screen fades to black before the load-completed setup, and that setup fades back in.
        SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(0.2f, Color.black, () =>
        {
          this.OnLoadCompleted();
          base.Init(finished);
          // Playback starts only after base.Init has run, with OnScriptCompleted as the end
          // callback.
          this.manager.Play(this.messageList, this.OnScriptCompleted);
        });
      }, () => 
      {
        if (!this.isError)
        {
          this.isError = true;
          // On error, base.Init still runs, so the screen finishes initializing with a system
          // error recorded.
          this.systemError = SystemErrorType.DownloadAsset;
          base.Init(finished);
        }
      });
    }

    protected override void OnSystemError(Action finished = null)
    {
      // Shows the recorded error in a small popup whose close callback does nothing.
      SystemErrorType error = this.systemError;
      PopupWindowManager.Error(error, () => { }, PopupWindow.SizeType.Small);
    }

    /// <summary>
    /// アセットのダウンロード
    /// </summary>
    /// <param name="completedEvent">完了イベント</param>
    /// <param name="errorEvent">エラーイベント</param>
    private void DownloadAssets(Action completedEvent, Action errorEvent)
    {
      // Every other load starts inside the script callback, because the asset names come from the
      // script.
      ScenarioAssetLoader.GetScriptFile(PlayData, (script) =>
      {
        ScriptData = script;

        foreach (string bgName in ScriptData.BgNameList)
        {
          // Raised before the call, so a success that arrives at once only returns the count to
          // where it was.
          this.downloadCount++;

          ScenarioAssetLoader.GetBgTexture(bgName, (tex) =>
          {
            this.downloadCount--;
          },
          (errorName) =>
          {
            LHDebug.LogWarning(string.Format("Error loading bgTexture: {0}", errorName));
            errorEvent();
          });
        }

        foreach (string charaName in ScriptData.CharaNameList)
        {
          this.downloadCount++;

          ScenarioAssetLoader.GetCharaData(charaName, (data) => 
          {
            this.downloadCount--;
          },
          (errorName) =>
          {
            LHDebug.LogWarning(string.Format("Error loading charaData: {0}", errorName));
            errorEvent();
          });
        }

        // These are the script's own lists, so the sounds named in messages are appended to
        // ScriptData's lists as well.
        List<string> bgmList = ScriptData.BgmNameList;
        List<string> seList = ScriptData.SeNameList;
        // Cleared because messageList is a field and Add throws on an index already present; a
        // repeated index within one script also throws.
        this.messageList.Clear();
        for (int i = 0; ScriptData.CommandList.Count > i; i++)
        {
          if (ScenarioCommandType.Message == ScriptData.CommandList[i].CommandType)
          {
            MessageData messageData = ScriptData.CommandList[i].MessageData;
            ScenarioMessage scenarioMessage = new ScenarioMessage(messageData);
            this.messageList.Add(messageData.Index, scenarioMessage);
            bgmList.AddRange(scenarioMessage.BgmList);
            seList.AddRange(scenarioMessage.SeList);
          }
        }

        // BGM
        bgmList = bgmList.Distinct().ToList();
        // Duplicates are removed so each BGM file is downloaded once; the name is passed through
        // the scenario BGM file format.
        foreach (var dataName in bgmList)
        {
          this.downloadCount++;

          string bgmFileName = string.Format(GameMaster.GetData<AssetName>().ScenarioBgmFileFormat, dataName);
          LoaderManager.DownloadCpkData(BinderType.Scenario, bgmFileName, () =>
          {
            this.downloadCount--;
          },
          () =>
          {
            LHDebug.LogWarning(string.Format("Error loading bgmData: {0}", dataName));
            errorEvent();
          });
        }

        // SE
        seList = seList.Distinct().ToList();
        // SE names are deduplicated and formatted the same way as BGM.
        foreach (var dataName in seList)
        {
          this.downloadCount++;

          string seFileName = string.Format(GameMaster.GetData<AssetName>().ScenarioSeFileFormat, dataName);
          LoaderManager.DownloadCpkData(BinderType.Scenario, seFileName, () =>
          {
            this.downloadCount--;
          },
          () =>
          {
            LHDebug.LogWarning(string.Format("Error loading seData: {0}", dataName));
            errorEvent();
          });
        }

        // Voice data is named after ScriptName, for example m005_012 for main chapter 5, story 12.
        this.downloadCount++;
        ScenarioAssetLoader.LoadVoice(PlayData.ScriptName, () =>
        {
          this.downloadCount--;
        },
        (errorName) =>
        {
          LHDebug.LogWarning(string.Format("Error loading voiceData: {0}", errorName));
          errorEvent();
        });

        // Counted once for the corner data; each case lowers it when its data arrives.
        this.downloadCount++;
        switch (PlayData.Type)
        {
          case ScenarioType.Main:
            ScenarioAssetLoader.GetMainCornerData(PlayData.CornerId, (data) =>
            {
              this.cornerData = data;
              this.downloadCount--;
            },
            (errorId) =>
            {
              LHDebug.LogWarning(string.Format("Error loading cornerData: {0}", errorId));
              errorEvent();
            });
            break;
          case ScenarioType.Chara:
            // Chara corner data is requested without a corner id.
            ScenarioAssetLoader.GetCharaCornerData((data) =>
            {
              this.cornerData = data;
              this.downloadCount--;
            },
            () =>
            {
              LHDebug.LogWarning("Error loading cornerData");
              errorEvent();
            });
            break;
          case ScenarioType.Event:
            ScenarioAssetLoader.GetEventCornerData(PlayData.CornerId, (data) =>
            {
              this.cornerData = data;
              this.downloadCount--;
            },
            (errorId) =>
            {
              LHDebug.LogWarning(string.Format("Error loading cornerData: {0}", errorId));
              errorEvent();
            });
            break;
          default:
            break;
        }

        // Checked every frame once all the loads above have started, and Take(1) ends the watch on
        // the first frame the count is zero. Example: two backgrounds, one character, three
        // distinct BGM, no SE, voice and corner data raise it to 7, and the sound step starts
        // after all seven succeed.
        this.UpdateAsObservable()
          .Where(a => 0 == this.downloadCount)
          .Take(1)
          .Subscribe(a =>
          {
            this.LoadCornerSound(completedEvent, errorEvent);
          });
      },
      (errorName) =>
      {
        LHDebug.LogWarning(string.Format("Error loading scriptData: {0}", errorName));
        errorEvent();
      });
    }

    /// <summary>
    /// コーナー効果音の読み込み
    /// </summary>
    /// <param name="completedEvent">完了イベント</param>
    /// <param name="errorEvent">エラーイベント</param>
    private void LoadCornerSound(Action completedEvent, Action errorEvent)
    {
      // This is the corner data's own list, so the logo SE added below stays in it.
      List<int> seIndexList = this.cornerData.SeIdList;
      // The first main story also loads the manager's logo SE.
      if (ScenarioType.Main == PlayData.Type &&
        1 == PlayData.StoryId)
      {
        seIndexList.Add(this.manager.MainLogoSeId);
      }

      foreach (int seIndex in seIndexList)
      {
        this.downloadCount++;

        ScenarioAssetLoader.LoadCornerSound(seIndex, () =>
        {
          this.downloadCount--;
          
        },
        (errorName) =>
        {
          LHDebug.LogWarning(String.Format("Error loading cornerSoundData: {0}", errorName));
          errorEvent();
        });
      }

      // The same zero-count watch as the download step; the count is already zero here, so it
      // covers only the corner sounds.
      this.UpdateAsObservable()
          .Where(_ => 0 == this.downloadCount)
          .Take(1)
          .Subscribe(_ =>
          {
            completedEvent();
          });
    }

    /// <summary>
    /// ローディング完了処理
    /// </summary>
    private void OnLoadCompleted()
    {
      // The background is set only when the initial background name is among the loaded textures.
      if (ScenarioAssetLoader.BgTexture.ContainsKey(ScriptData.InitBgName))
      {
        SingletonMonoBehaviour<MenuBackGroundController>.Instance.SetTexture(
          ScenarioAssetLoader.BgTexture[ScriptData.InitBgName],
          true, false, MenuBackGroundController.PivotPoint.Middle);
      }

      // The menu header is hidden and menu BGM is stopped while the scenario plays.
      SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(false);

      BgmManager.Stop();
      SingletonMonoBehaviour<TransitionManager>.Instance.FadeIn(0.2f, Color.black);
    }

    /// <summary>
    /// 再生完了時の処理
    /// </summary>
    private void OnScriptCompleted()
    {
      // Playback may report completion more than once; only the first report continues.
      if (this.isCompleted)
      {
        return;
      }

      this.isCompleted = true;

      ScenarioListApi.Release(PlayData.Type);

      // Only first plays are sent to the server, and the PlayReward overload is chosen by the
      // result type each call expects. Replays go straight back.
      if (PlayData.IsFirstTime)
      {
        switch (PlayData.Type)
        {
          case ScenarioType.Main:
            ScenarioApi.ExecMainPlay(PlayReward, (err) =>
            {
              this.ReturnPrevScene();
            });
            break;
          case ScenarioType.Chara:
            ScenarioApi.ExecCharaPlay(PlayReward, (err) =>
            {
              this.ReturnPrevScene();
            });
            break;
          case ScenarioType.Event:
            ScenarioApi.ExecEventPlay(PlayReward, (err) =>
            {
              this.ReturnPrevScene();
            });
            break;
          default:
            break;
        }
      }
      else
      {
        this.ReturnPrevScene();
      }
    }
    
    /// <summary>
    /// 報酬処理
    /// </summary>
    /// <param name="data">パラメータデータ</param>
    private void PlayReward(NwDataScenarioMainPlay.OutParameter data)
    {
      // Only the first reward is shown; with an empty list the screen is left directly.
      if (0 < data.reward_list.Length)
      {
        this.OpenRewardPopup(data.reward_list[0].item_name, data.reward_list[0].item_type,
          data.reward_list[0].item_id, data.reward_list[0].item_count);
      }
      else
      {
        this.ReturnPrevScene();
      }
    }

    /// <summary>
    /// 報酬処理
    /// </summary>
    /// <param name="data">パラメータデータ</param>
    private void PlayReward(NwDataScenarioCharaPlay.OutParameter data)
    {
      // Same handling as the main overload, for the chara result type.
      if (0 < data.reward_list.Length)
      {
        this.OpenRewardPopup(data.reward_list[0].item_name, data.reward_list[0].item_type,
          data.reward_list[0].item_id, data.reward_list[0].item_count);
      }
      else
      {
        this.ReturnPrevScene();
      }
    }

    /// <summary>
    /// 報酬処理
    /// </summary>
    /// <param name="data">パラメータデータ</param>
    private void PlayReward(NwDataScenarioEventPlay.OutParameter data)
    {
      // Same handling as the main overload, for the event result type.
      if (0 < data.reward_list.Length)
      {
        this.OpenRewardPopup(data.reward_list[0].item_name, data.reward_list[0].item_type,
          data.reward_list[0].item_id, data.reward_list[0].item_count);
      }
      else
      {
        this.ReturnPrevScene();
      }
    }

    /// <summary>
    /// 再生完了後の画面遷移
    /// </summary>
    private void ReturnPrevScene()
    {
      // One-second fade to black, then the destination is chosen: a debug run clears the flag and
      // returns to the top, an ordinary scenario goes to the previous menu, and an initial event
      // scenario opens the event live top.
      SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(1.0f, Color.black, () =>
      {
        if (DebugFlag)
        {
          DebugFlag = false;
          SingletonMonoBehaviour<LoginController>.Instance.ReturnTop();
        }
        else if (!PlayData.IsInitialEvent)
        {
          SingletonMonoBehaviour<Menu>.Instance.PrevMenu();
        }
        else
        {
          SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.EventLiveTop, true);
        }
      });
    }

    /// <summary>
    /// 報酬ポップアップを開く
    /// </summary>
    /// <param name="itemName">アイテム名</param>
    /// <param name="itemType">アイテム種別</param>
    /// <param name="itemId">アイテムID</param>
    /// <param name="itemCoun">アイテム数</param>
    private void OpenRewardPopup(string itemName,int itemType,string itemId,int itemCoun)
    {
      // The close callback destroys this clone before leaving, so each popup owns its own copy.
      ScenarioRewardItem item = UnityEngine.Object.Instantiate<ScenarioRewardItem>(this.screnarioRewardItem);
      item.SetData(itemName, itemType, itemId, itemCoun);
      PopupWindow window =
        PopupWindowManager.OpenCustom(item.gameObject, () =>
        {
          Destroy(item.gameObject);
          this.ReturnPrevScene();
        }, buttonSpriteType: PopupWindow.ButtonSpriteType.Close);
      window.SetWindowSize(PopupWindow.SizeType.Small);
      window.SetTitleSprite(scenarioRewardHeaderSprite);
    }

    /// <summary>
    /// アセットの解放
    /// </summary>
    private void Release()
    {
      // Clears the shared loader caches and unbinds every scenario CPK, so the next scenario
      // starts empty.
      ScenarioAssetLoader.Script = null;
      ScenarioAssetLoader.BgTexture.Clear();
      ScenarioAssetLoader.CharaDatas.Clear();
      LoaderManager.UnbindAllCpk(BinderType.Scenario);
    }

    /// <summary>
    /// Release runs whenever this object is destroyed, not only after a normal completion.
    /// </summary>
    private void OnDestroy()
    {
      this.Release();
    }
  }
}
