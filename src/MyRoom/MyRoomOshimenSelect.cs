/*
 * Lets the player choose an oshimen. Start maps each character enum value to the button at index
 * value minus 1. A tap plays that character's voice and sends a change request, and a long press
 * opens the profile screen. A value observer restyles the buttons whenever UserData.OshimenType
 * changes, so the display follows the server's answer rather than the tap. On success the response
 * is stored in UserData, a confirmation popup opens, and a flag is raised if the oshimen now
 * differs from the one at Start.
 */
using VELBEVEX;
using VELBEVEX.Network;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
	public class MyRoomOshimenSelect : MenuObject
	{
		private const float longClickTime = 0.5f;

		[SerializeField]
		private Button[] oshimenButtons;

		[SerializeField]
		private RawImage[] oshimenImages;

		[SerializeField]
		private Texture[] oshimenTextureOff;

		[SerializeField]
		private Texture[] oshimenTextureOn;

		/// <summary>
		/// For example, character value 3 formats to "vo_mypage_03_01".
		/// </summary>
		private readonly string charaVoiceFormat = "vo_mypage_{0:D2}_01";

		/// <summary>
		/// Set once in Start and not updated after a change, so the comparison in ExecChangeOshimen
		/// is always against the oshimen the screen opened with.
		/// </summary>
		private GameUnit.Name oldName = GameUnit.Name.Kanade;

		private GameUnit.Name selectName = GameUnit.Name.Kanade;

		private void Start()
		{
			oldName = SingletonClass<GameData>.Instance.UserData.OshimenType;
			foreach (GameUnit.Name item in Enum.GetValues(typeof(GameUnit.Name)))
			{
				GameUnit.Name charaType = item;
				if ((int)(charaType - 1) < oshimenButtons.Length)
				{
					Button button = oshimenButtons[(int)(charaType - 1)];
					button.OnClickAsObservable().Subscribe(delegate
					{
						string voice = string.Format(charaVoiceFormat, (int)charaType);
						SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(voice);
						ExecChangeOshimen(charaType);
					}).AddTo(base.gameObject);
					// Added at runtime so that a long press on the same button opens the profile,
					// separate from the tap handler.
					ObservableLongPointerDownTrigger observableLongPointerDownTrigger = button.gameObject.AddComponent<ObservableLongPointerDownTrigger>();
					observableLongPointerDownTrigger.OnLongPointerDownAsObservable().Subscribe(delegate
					{
						MyRoomProfile.SelectCharaType = charaType;
						Menu.Instance.ChangeMenu(MenuType.MyRoomProfile);
					}).AddTo(base.gameObject);
				}
			}
			// ObserveEveryValueChanged checks OshimenType every frame. The current oshimen's
			// button is made non-interactive with its On texture, and every other button is
			// enabled with its Off texture.
			this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.OshimenType).Subscribe(delegate(GameUnit.Name oshimen)
			{
				for (int i = 0; i < oshimenButtons.Length; i++)
				{
					if (i == (int)(oshimen - 1))
					{
						oshimenButtons[i].interactable = false;
						oshimenImages[i].texture = oshimenTextureOn[i];
					}
					else
					{
						oshimenButtons[i].interactable = true;
						oshimenImages[i].texture = oshimenTextureOff[i];
					}
				}
			}).AddTo(base.gameObject);
		}

		public override void Init(Action finished)
		{
			base.Init(finished);
		}

		private void ExecChangeOshimen(GameUnit.Name charaType)
		{
			NwCmdMyroomOshimenChange cmd = new NwCmdMyroomOshimenChange((int)charaType);
			NetworkManager.ExecCmd(cmd, delegate(NetworkError error)
			{
				if (error == null)
				{
					SingletonClass<GameData>.Instance.UserData.Set(cmd.Data.OutParam);
					selectName = SingletonClass<GameData>.Instance.UserData.OshimenType;
					if ((int)oldName != (int)selectName)
					{
						// Set only when the resulting oshimen differs from oldName.
						SingletonClass<MyroomDataManager>.Instance.IsExecMyroom = true;
					}
					string message = string.Format(TextManager.Get(TextType.MyRoom.ChangeOshimenMessage), SingletonClass<GameData>.Instance.GetCharacterInfo(charaType).Name);
					PopupWindowManager.Open(message, null, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
				}
				else
				{
					NwErrorProcess.Analyze(error, null);
				}
			});
		}
	}
}
