/*
 * Plays the profile voice for the static SelectCharaType, which other screens set before switching
 * here, and loads that character's background. Init finishes only after the background load
 * returns, and records a DownloadAsset error if no texture comes back. OnReturn stops the voice.
 */
using VELBEVEX;
using System;
using UnityEngine;

namespace MyRoom
{
	public class MyRoomProfile : MenuObject
	{
		/// <summary>
		/// For example, character value 2 gives "vo_prof_02".
		/// </summary>
		private readonly string charaVoiceFormat = "vo_prof_{0:D2}";

		private CriAtomSource voiceSrc;

		public static GameUnit.Name SelectCharaType
		{
			get;
			set;
		}

		public override void Init(Action finished)
		{
			voiceSrc = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format(charaVoiceFormat, (int)SelectCharaType));
			SingletonMonoBehaviour<MenuBackGroundController>.Instance.LoadBackGround(SelectCharaType.ToString(), delegate(string bundleName, Texture tex)
			{
				if (tex != null)
				{
					base.BgTexture = tex;
				}
				else
				{
					systemError = SystemErrorType.DownloadAsset;
				}
				base.Init(finished);
			});
		}

		public override void OnReturn()
		{
			voiceSrc.Stop();
		}
	}
}
