/*
 * Lists the stories of one event chapter, chosen through static properties that ScenarioEventList
 * sets before switching menus. Init uses the stored ScenarioData when there is one, and otherwise
 * refetches the current page and finds the chapter by SelectEventId. In both cases LoadAssetData
 * sets the chapter background first, and InitButtons then builds one item per story. Each item
 * receives Reflesh as its callback, which refetches and rebuilds the list while this menu stays
 * open.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using VELBEVEX;
using UnityEngine;
using VELBEVEX.Network;
using UniRx;

namespace Scenario
{
    public class ScenarioEventStoryList : MenuObject
	{
        #region メンバ変数

		[SerializeField]
		private ScenarioEventStoryListItem storyListItem;
		[SerializeField]
		private Transform listRoot;

		/// <summary>
		/// Items built by InitButtons, destroyed and replaced on each rebuild.
		/// </summary>
		private List<ScenarioEventStoryListItem> storys = new List<ScenarioEventStoryListItem>();

        #endregion

        #region プロパティ

        /// <summary>
        /// These are static so they carry the selection across the menu change. haveItemCount can
        /// be set from outside but only read here, by InitButtons.
        /// </summary>
        public static int SelectEventId { get; set; }

        public static NwDataScenarioEventList.OutParameter.Scenario ScenarioData { get; set; }
        public static int haveItemCount
        {
            private get;
            set;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="finished"></param>
		public override void Init(Action finished)
        {
            // ヘッダー見えるようにしとく
            Menu.Instance.Header.gameObject.SetActive(true);

			// When the current menu type is Shop, the stored ScenarioData is not used and the page
			// is fetched again.
			if (ScenarioData != null && Menu.CurMenuType != MenuType.Shop)
			{
				LoadAssetData(() =>
				{
					InitButtons();
					base.Init(finished);
				},
				() =>
				{
					systemError = SystemErrorType.DownloadAsset;
					base.Init(finished);
				});
			}
			else
			{
				ScenarioListApi.GetEventList(ScenarioEventList.CurrentPage, (data) =>
				{
                    ScenarioEventList.UpdateUnreadFlag(data);
					// The chapter is looked up by id on the current page. If it is missing, this
					// is reported as an asset download error.
					ScenarioData = data.scenario_list.FirstOrDefault(l => l.chapter_id == SelectEventId);

					if (ScenarioData != null)
					{
						haveItemCount = data.possession_unlock_item_count;
						LoadAssetData(() =>
						{
							InitButtons();
							base.Init(finished);
						},
						() =>
						{
							systemError = SystemErrorType.DownloadAsset;
							base.Init(finished);
						});
					}
					else
					{
						systemError = SystemErrorType.DownloadAsset;
						base.Init(finished);
					}
				}, 
				(error) =>
				{
					// Any network error is passed to base.Init, including SCENARIO_EVENT_ZERO,
					// which ScenarioEventList handles separately.
					networkError = error;
					base.Init(finished);
				});
			}
        }

        /// <summary>
        /// ページを取得しなおして再描画する
        /// </summary>
        private void Reflesh()
        {
			// Reflesh updates haveItemCount too, so rebuilt items get the current count.
			ScenarioListApi.GetEventList(ScenarioEventList.CurrentPage, (data) =>
			{
                ScenarioEventList.UpdateUnreadFlag(data);
				ScenarioData = data.scenario_list.FirstOrDefault(l => l.chapter_id == SelectEventId);

				if (ScenarioData != null)
				{
					haveItemCount = data.possession_unlock_item_count;
					LoadAssetData(() =>
					{
						InitButtons();
					},
					() =>
					{
						PopupWindowManager.Error(SystemErrorType.DownloadAsset);
					});
				}
				else
				{
					PopupWindowManager.Error(SystemErrorType.DownloadAsset);
				}
			},
			(error) =>
			{
				NwErrorProcess.Analyze(error);
			});
        }

        /// <summary>
        /// データのロードを行う
        /// </summary>
        /// <param name="completedEvent">成功イベント</param>
        /// <param name="errorEvent">失敗イベント</param>
        private void LoadAssetData(Action completedEvent, Action errorEvent)
        {
            // Both asset paths are built from SelectEventId. A null asset from the loader calls
            // errorEvent instead of setting the background.
            string path = string.Format(GameMaster.GetData<AssetName>().EventDataFormat, SelectEventId);
            string backGroundPath = string.Format(GameMaster.GetData<AssetName>().EventScenarioBackGroundPath, SelectEventId);
            LoaderManager.LoadData<Texture2D>(path, backGroundPath, (name, asset) =>
            {
                if (asset != null)
                {
                    MenuBackGroundController.Instance.SetTexture(asset, true, true, MenuBackGroundController.PivotPoint.Top);
                    completedEvent();
                }
                else
                {
                    errorEvent();
                }
            });
        }

        /// <summary>
        /// ボタンを初期化する
        /// </summary>
		private void InitButtons()
        {
            // Items from a previous call are removed before the list is rebuilt.
            foreach (ScenarioEventStoryListItem old in storys)
            {
                if (old != null)
                {
                    Destroy(old.gameObject);
                }
            }
            storys.Clear();
            // Each item gets the chapter data, its story index and the item count. It also
            // receives Reflesh, so the list can be rebuilt from fresh server data.
            for (int i = 0; i < ScenarioData.story_list.Length; i++)
            {
                ScenarioEventStoryListItem item = Instantiate(storyListItem);
                item.transform.SetParent(listRoot);
                item.SetData(ScenarioData, i,haveItemCount,Reflesh);
                storys.Add(item);
            }
        }
		#endregion
	}
}
