/*
 * Runs the last result step: the target reward window, then popups for newly unlocked music and
 * scenarios, and finally a move to the scenario top or to live select. Each popup's close callback
 * starts the next step, so UnlockMusic, UnlockMusicLevel, UnlockScenario and the final menu change
 * run in that order. During the tutorial the reward window is skipped and the unlock chain starts
 * at once. Leaving this menu clears the live play data and stops the result narration.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MenuResultTargetList : MenuObject
{
    [SerializeField] private TargetRewardWindow targetRewardWindow;
    [SerializeField] private ClearCampaignPopup clearCampaignPopup;

    private void Start()
    {
        if (!Tutorial.TutorialManager.IsEnd)
        {
            // In the tutorial the window stays hidden, the unlock popups start directly and the
            // tutorial advances to its next step.
            targetRewardWindow.gameObject.SetActive(false);
            UnlockMusic();
            Tutorial.TutorialManager.Next();
            return;
        }

        targetRewardWindow.gameObject.SetActive(false);

        // Shows the reward window. UnlockMusic is passed as the window's completion callback, so
        // the unlock chain follows the window.
        System.Action onShowResult = () =>
        {
            targetRewardWindow.gameObject.SetActive(true);
            targetRewardWindow.Play(LiveData.ResultData.result_data, LiveData.LiveStageName, LiveData.LevelType, UnlockMusic);
        };

        if (LiveData.ResultData.is_clear_campaign)
        {
            var clone = Instantiate(clearCampaignPopup);
            // Looks for the first target reward whose item_type is 71. If there is none, the
            // campaign popup is skipped and the result shows directly.
            var targetReward = LiveData.ResultData.result_data.target_reward_list.FirstOrDefault(item => 71 == item.item_type);
            if (targetReward != null)
            {
                clone.Init(targetReward.item_name);
                // The clone is destroyed when the popup closes, before the reward window appears.
                PopupWindowManager.OpenCustom(clone.gameObject, () =>
                {
                    Destroy(clone.gameObject);
                    onShowResult();
                });
            }
            else
            {
                onShowResult();
            }
        }
        else
        {
            onShowResult();
        }
    }

    private void UnlockMusic()
    {
        //新たに開錠された場合title文章生成
        if (!string.IsNullOrEmpty(LiveData.ResultData.result_data.open_music_name))
        {
            var title = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.OpenedMusic), LiveData.ResultData.result_data.open_music_name);
            // Closing this popup starts the walk over the reward list at index 0.
            PopupWindowManager.Open(title, () => { UnlockMusicLevel(0); });
        }
        else
        {
            UnlockMusicLevel(0);
        }
    }

    private void UnlockMusicLevel(int idx)
    {
        // Past the end of the list, move on to the scenario step. An empty list goes straight
        // there.
        if (LiveData.ResultData.result_data.target_reward_list.Length <= idx)
        {
            UnlockScenario();
            return;
        }

        NwDataLiveResult.OutParameter.ResultData.TargetReward itemData = LiveData.ResultData.result_data.target_reward_list[idx];

        // Each music-unlock entry opens a popup and continues from that popup's close callback.
        // Other entries recurse at once, so each entry is visited once and in order.
        if (itemData.item_type == (int)Icon.IconType.ReleaseMusic)
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_unlock_01);

            string title = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.OpenedMusic), itemData.item_name);
            PopupWindowManager.Open(title, () => { UnlockMusicLevel(idx + 1); });
            var musicId = 0;
            // TryParse leaves musicId at 0 when item_id is not a number, so the reset below does
            // not run.
            int.TryParse(itemData.item_id, out musicId);
            if (musicId == 1)
            {
                LiveSelect.ResetSelectMusic();
            }
        }
        else
        {
            UnlockMusicLevel(idx + 1);
        }
    }

    private void UnlockScenario()
    {
        bool isOpened = false;
        StringBuilder builder = new StringBuilder();

        //新メインシナリオの文章生成
        if (LiveData.ResultData.result_data.is_open_main_scenario)
        {
            // Only the first main-scenario reward gets a line because of the break. The unread
            // main flag is still set whenever is_open_main_scenario is true, even if no matching
            // entry exists.
            foreach (NwDataLiveResult.OutParameter.ResultData.TargetReward targetReward in LiveData.ResultData.result_data.target_reward_list)
            {
                if (targetReward.item_type == (int)Icon.IconType.ReleaseMainScenario)
                {
                    builder.AppendFormat(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.OpenedMainScenario), targetReward.item_name);
                    builder.AppendLine();
                    isOpened = true;
                    break;
                }
            }

            SingletonClass<GameData>.Instance.UserData.UnreadFlags.UpdateUnreadMain(true);
        }

        //新イベントシナリオの文章生成
        if (LiveData.ResultData.result_data.is_open_event_scenario)
        {
            // Unlike the main scenario, every matching event reward adds a line and sets the
            // unread event flag.
            foreach (NwDataLiveResult.OutParameter.ResultData.EventReward eventReward in LiveData.ResultData.result_data.event_reward_list)
            {
                if (eventReward.item_type == (int)Icon.IconType.ReleaseEventScenario)
                {
                    builder.AppendFormat(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.OpenedEventScenario), eventReward.item_name);
                    builder.AppendLine();
                    isOpened = true;
                    SingletonClass<GameData>.Instance.UserData.UnreadFlags.UpdateUnreadEvent(true);
                }
            }
        }

        //新たに開錠されたキャラシナリオの文章生成
        foreach (NwDataLiveResult.OutParameter.ResultData.UnitExp unitData in LiveData.ResultData.result_data.unit_exp_list)
        {
            if (unitData.is_open_scenario)
            {
                // The line uses the character's name from GameData, looked up by unit_id.
                builder.Append(string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.OpenedCharaScenario), SingletonClass<GameData>.Instance.GetCharacterInfo((GameUnit.Name)unitData.unit_id).Name));
                builder.AppendLine();
                isOpened = true;
                SingletonClass<GameData>.Instance.UserData.UnreadFlags.UpdateUnreadChara(unitData.unit_id, true);
            }
        }

        if (isOpened)
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_unlock_01);
            // A blank line separates the unlock lines from the closing message.
            builder.AppendLine();
            builder.Append(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.OpenedScenarioMessage));

            // A popup with two callbacks: the first moves to the scenario top, and the second,
            // ReturnLiveSelect, goes back to live select.
            PopupWindowManager.Open(
                builder.ToString(),
                () => { Menu.Instance.ChangeMenu(MenuType.ScenarioTop, true); },
                ReturnLiveSelect,
                null,
                PopupWindow.ButtonSpriteType.Selection,
                PopupWindow.SizeType.Normal);
            return;
        }

        ReturnLiveSelect();
    }

    private void ReturnLiveSelect()
    {
        Menu.Instance.ChangeMenu(MenuType.LiveSelect, true);
    }

    private void OnDestroy()
    {
        //ライブプレイ情報を削除
        LivePlayData.Reset();
        MenuResult.StopVoice();
    }
}
