/*
 * Requests the level list when the screen opens and fills one slot per returned unit, matched by
 * list position. base.Init(finished) runs after both success and failure, and a failure is stored
 * in networkError first. Each slot shows a highlight if its character is the current oshimen, a
 * level number, a max-level marker and an experience gauge, and its button opens the profile
 * screen for that unit's character.
 */
using VELBEVEX;
using VELBEVEX.Network;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
	public class MyRoomOshimenLevel : MenuObject
	{
		[SerializeField]
		private Button[] oshimenButtons;

		[SerializeField]
		private RawImage[] oshimenImages;

		[SerializeField]
		private Texture[] oshimenTextureOff;

		[SerializeField]
		private Texture[] oshimenTextureOn;

		[SerializeField]
		private Image[] oshimenLevelMax;

		[SerializeField]
		private NumberSprites[] levelCounts;

		[SerializeField]
		private Image[] expGauge;

		public override void Init(Action finished)
		{
			ExecMyroomLevelList(delegate(NwCmdMyroomLevelList cmd)
			{
				NwDataMyroomLevelList.OutParameter outParam = cmd.Data.OutParam;
				for (int i = 0; i < outParam.unit_list.Length; i++)
				{
					SetData(i, outParam.unit_list[i]);
				}
				base.Init(finished);
			}, delegate(NetworkError error)
			{
				networkError = error;
				base.Init(finished);
			});
		}

		private void ExecMyroomLevelList(Action<NwCmdMyroomLevelList> onCompleted, Action<NetworkError> onFailed)
		{
			NwCmdMyroomLevelList cmd = new NwCmdMyroomLevelList();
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

		private void SetData(int index, NwDataMyroomLevelList.OutParameter.Unit unitData)
		{
			GameUnit.Name charaType = (GameUnit.Name)unitData.unit_id;
			// The highlight compares the list position, not unit_id, with OshimenType minus 1, so
			// slot 0 matches the character whose value is 1.
			if (index == (int)(SingletonClass<GameData>.Instance.UserData.OshimenType - 1))
			{
				oshimenImages[index].texture = oshimenTextureOn[index];
			}
			else
			{
				oshimenImages[index].texture = oshimenTextureOff[index];
			}
			Button button = oshimenButtons[index];
			button.OnClickAsObservable().Subscribe(delegate
			{
				MyRoomProfile.SelectCharaType = charaType;
				Menu.Instance.ChangeMenu(MenuType.MyRoomProfile);
			}).AddTo(base.gameObject);
			levelCounts[index].SetScore(unitData.level, -1f);
			// The max marker shows once the level reaches or passes GetMaxLevel for that
			// character.
			oshimenLevelMax[index].enabled = (unitData.level >= SingletonClass<GameData>.Instance.GetMaxLevel(charaType));
			// exp_percent is a 0–100 value scaled to a 0–1 fill; for example, 75 gives 0.75.
			expGauge[index].fillAmount = (float)unitData.exp_percent * 0.01f;
		}
	}
}
