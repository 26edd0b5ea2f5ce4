/*
 * Shows the player's status. Init requests the profile. On success, the name, level, experience
 * still needed and user id are filled from local user data, and the song counts are filled from
 * the response. It then starts loading the oshimen's scenario art, but calls base.Init without
 * waiting for that load, so the body and face appear later. On failure the error is logged, stored
 * in networkError, and the screen still finishes.
 */
using VELBEVEX;
using VELBEVEX.Network;
using Scenario;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
	public class MyRoomStatus : MenuObject
	{
		private const FaceType FaceType = FaceType.Default;

		[SerializeField]
		private Text nickName;

		[SerializeField]
		private Text userLevel;

		[SerializeField]
		private Text nextLevel;

		[SerializeField]
		private Text userId;

		[SerializeField]
		private Text clearSongNum;

		[SerializeField]
		private Text fullComboSongNum;

		[SerializeField]
		private Image statusWindow;

		[SerializeField]
		private Image bodyImage;

		[SerializeField]
		private Image faceImage;

		private NwDataMyroomProfile.OutParameter nwData;

		private void ExecMyroomProfile(Action<NwCmdMyroomProfile> onCompleted, Action<NetworkError> onFailed)
		{
			NwCmdMyroomProfile cmd = new NwCmdMyroomProfile();
			NetworkManager.ExecCmd(cmd, delegate(NetworkError error)
			{
				if (error == null)
				{
					onCompleted(cmd);
				}
				else
				{
					onFailed(error);
				}
			});
		}

		public override void Init(Action finished)
		{
			Action<NwCmdMyroomProfile> onCompleted = delegate(NwCmdMyroomProfile cmd)
			{
				nwData = cmd.Data.OutParam;
				nickName.text = SingletonClass<GameData>.Instance.UserData.NickName;
				userLevel.text = SingletonClass<GameData>.Instance.UserData.Level.ToString();
				// Shows the experience still needed; for example, MaxExp 1200 and Exp 950 display
				// 250.
				nextLevel.text = (SingletonClass<GameData>.Instance.UserData.MaxExp - SingletonClass<GameData>.Instance.UserData.Exp).ToString();
				userId.text = SingletonClass<NetworkSetting>.Instance.Auth.UserId;
				// Each count adds the easy, normal and hard figures; for example, 3, 5 and 2 give
				// 10.
				int num = nwData.full_combo_data.easy_count + nwData.full_combo_data.normal_count + nwData.full_combo_data.hard_count;
				int num2 = nwData.s_rank_clear_data.easy_count + nwData.s_rank_clear_data.normal_count + nwData.s_rank_clear_data.hard_count;
				fullComboSongNum.text = num.ToString();
				clearSongNum.text = num2.ToString();
				// The asset name is the oshimen's enum name followed by the face value as two
				// digits, and it is placed into the scenario character path format.
				string assetName = string.Format("{0}_{1:D2}", SingletonClass<GameData>.Instance.UserData.OshimenType.ToString(), (int)FaceType.Default);
				string path = string.Format(GameMaster.GetData<AssetName>().ScenarioCharaPathFormat, assetName);
				LoaderManager.LoadData<ScenarioCharaData>(path, delegate(string loadedAssetName, ScenarioCharaData asset)
				{
					if (asset != null)
					{
						bodyImage.sprite = asset.BodySprite;
						bodyImage.transform.localPosition = asset.DiffPosition;
						bodyImage.transform.localScale = Vector3.one;
						Sprite face = asset.GetFace(FaceType.Default);
						faceImage.sprite = face;
						// Native size is applied and the face is enabled only when the asset has a
						// face sprite for this face type.
						if (face != null)
						{
							faceImage.SetNativeSize();
							faceImage.enabled = true;
						}
						faceImage.gameObject.GetComponent<RectTransform>().anchoredPosition = asset.FacePosition;
						statusWindow.gameObject.SetActive(true);
						faceImage.gameObject.SetActive(true);
						bodyImage.gameObject.SetActive(true);
					}
					else
					{
						// If the asset is missing, the status window, body and face are left as
						// they were and only an error is logged.
						LHDebug.LogError(string.Format("Load ScenarioCharaData failed : path = {0}, assetName = {1}", path, loadedAssetName));
					}
				});
				base.Init(finished);
			};
			Action<NetworkError> onFailed = delegate(NetworkError error)
			{
				LHDebug.LogError("Error : NwCmdMyroomProfile");
				networkError = error;
				base.Init(finished);
			};
			ExecMyroomProfile(onCompleted, onFailed);
		}
	}
}
