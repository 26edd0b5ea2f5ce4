/*
 * Loads the home screen character picture and its voice bank, then shows the picture with a speech
 * balloon that plays voice lines. Load picks the texture from one of three sources: a forced card,
 * the default picture for the user's character, or the user's chosen home card. Every success path
 * goes through OnFinishedLoadHomeChara, which loads the voice CPK before SetCharaTexture shows the
 * picture. SetCharaTexture plays the first message. If there is a timer list, it also starts a
 * repeating ten-second timer that plays random entries from it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CRI.Adx2;

/// <summary>
/// ホーム
/// </summary>
public class MenuHomeChara : MonoBehaviour
{
	/// <summary>キャラクター画像</summary>
	[SerializeField]
	private RawImage charaImage = null;
	/// <summary>吹き出しアニメ</summary>
	[SerializeField]
	private Animator balloonAnime = null;
	/// <summary>ホームメッセージ</summary>
	[SerializeField]
	private Text homeMessage = null;

	/// <summary>表示情報</summary>
	private NwDataHome.OutParameter.MessageData messageData = null;
	/// <summary>キャラクターテクスチャ</summary>
	private Texture charaTex = null;
	/// <summary>現在のボイスのID</summary>
	private int currentVoiceIdx = -1;
	/// <summary>ボイスCPKファイル名</summary>
	private string voiceSheetName = string.Empty;

	/// <summary>ボイスを再生できるか</summary>
	public bool CanPlayVoice { get; set; }

	/// <summary>
	/// データの読み込み
	/// </summary>
	/// <param name="messageData">メッセージ用パラメータ</param>
	/// <param name="completedEvent">成功時のイベント</param>
	/// <param name="errorEvent">失敗時のイベント</param>
	public void Load(NwDataHome.OutParameter.MessageData messageData, System.Action completedEvent, System.Action errorEvent, string forceHomeCardId = null)
	{
		this.messageData = messageData;
		// GetHashCode of an int returns the int itself, so charaId is the numeric character type.
		var charaId = ((int)SingletonClass<GameData>.Instance.UserData.OshimenType).GetHashCode();

		// チュートリアル終了前は基本ホーム画像を使用する
		if (Tutorial.TutorialManager.IsEnd && !string.IsNullOrEmpty(forceHomeCardId))
		{
			// 帰還ボイス再生中は設定されているイラストを使用する
			SingletonClass<CardDataManager>.Instance.GetHomeData(forceHomeCardId, (assetName, asset) =>
			{
				// A missing asset reports an error, and no texture is set.
				if (asset != null)
				{
					this.charaTex = asset.HomeTexture;
					OnFinishedLoadHomeChara(charaId, completedEvent, errorEvent);
				}
				else
				{
					errorEvent.Invoke();
				}
			});
		}
		else if (!Tutorial.TutorialManager.IsEnd || string.IsNullOrEmpty(SingletonClass<GameData>.Instance.UserData.ShowHomeCardId))
		{
			// 設定なし
			var defaultAssetName = string.Format(GameMaster.GetData<AssetName>().HomeDefaultCharaFileFormat, charaId);
			// Used before the tutorial ends or when no home card is set; the file name is
			// formatted from the character id.
			LoaderManager.LoadData<Texture>(defaultAssetName, (assetName, asset) =>
			{
				if (asset != null)
				{
					this.charaTex = asset;
					OnFinishedLoadHomeChara(charaId, completedEvent, errorEvent);
				}
				else
				{
					errorEvent.Invoke();
				}
			});
		}
		else
		{
			// 所持カードの設定
			if (!SingletonClass<CardDataManager>.Instance.HasLineageCard(SingletonClass<GameData>.Instance.UserData.ShowHomeCardId))
			{
				// 保管されているカードとカード一覧にあるカード(手持ちにない)の全リネージカードに対して、同じカードが手持ちにあるか調べる
				// 見つからなかったら設定を解除して再読み込み
				SingletonClass<GameData>.Instance.UserData.SetShowHomeIllustId(string.Empty);
				// Loads again after clearing the setting, without the forced id; the return keeps
				// this call from also loading the cleared card.
				Load(messageData, completedEvent, errorEvent);
				return;
			}

			SingletonClass<CardDataManager>.Instance.GetHomeData(SingletonClass<GameData>.Instance.UserData.ShowHomeCardId, (assetName, asset) =>
			{
				if (asset != null)
				{
					this.charaTex = asset.HomeTexture;
					OnFinishedLoadHomeChara(charaId, completedEvent, errorEvent);
				}
				else
				{
					errorEvent.Invoke();
				}
			});
		}
	}

	/// <summary>
	/// キャラ画像の設定
	/// </summary>
	private void SetCharaTexture()
	{
		charaImage.texture = charaTex;
		// The image first takes the texture's pixel size, then its width is halved and its height
		// kept; for example, 1024x1024 becomes 512x1024.
		charaImage.SetNativeSize();
		var rt = charaImage.GetComponent<RectTransform>();
		var sizeDelta = rt.sizeDelta;
		sizeDelta.x *= 0.5f;
		rt.sizeDelta = sizeDelta;

		// Set before the first message so that its voice can play.
		CanPlayVoice = true;

		PlayMessage(messageData.first_voice_id, messageData.first_message);

		// Without timer entries no timer starts, so Range is never called on an empty list.
		if (messageData.timer_list.Length > 0)
		{
			// The timer fires once after ten seconds; Repeat resubscribes so it fires every ten
			// seconds, and AddTo disposes it with this GameObject.
			Observable.Timer(TimeSpan.FromSeconds(10))
				.Repeat()
				.Subscribe(_ =>
				{
					// The int overload excludes the maximum, so the index runs from 0 to Length -
					// 1.
					int randomIdx = UnityEngine.Random.Range(0, messageData.timer_list.Length);
					PlayMessage(messageData.timer_list[randomIdx].voice_id, messageData.timer_list[randomIdx].message);
				})
				.AddTo(this.gameObject);
		}
	}

	/// <summary>
	/// メッセージの再生
	/// </summary>
	/// <param name="voiceId">ボイスのID</param>
	/// <param name="message">メッセージ</param>
	private void PlayMessage(int voiceId, string message)
	{
		// A voice id equal to the last one leaves the balloon as it is, so drawing the same entry
		// twice in a row shows and plays nothing.
		if (currentVoiceIdx != voiceId)
		{
			homeMessage.text = message;
			// Restarts the Open state from its beginning on layer 0 for each new message.
			balloonAnime.Play("Open", 0, 0);

			// ボイス
			if (voiceId > 0 && CanPlayVoice)
			{
				// A voice id of 0 or less shows the text only. The cue comes from the sheet loaded
				// in OnFinishedLoadHomeChara.
				var cueName = string.Format(GameMaster.GetData<AssetName>().HomeCharaVoiceSheetFormat, ((int)(SingletonClass<GameData>.Instance.UserData.OshimenType)).GetHashCode(), voiceId);
				SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(CRI.Adx2.SoundCategory.VOICE, voiceSheetName, cueName);
			}

			// Stored even when no voice played, so the duplicate check covers text-only entries
			// too.
			currentVoiceIdx = voiceId;
		}
	}

	/// <summary>
	/// ホームキャラ読み込み終了時の処理
	/// </summary>
	/// <param name="charaId">キャラID</param>
	/// <param name="completedEvent">読み込み完了シーケンス</param>
	private void OnFinishedLoadHomeChara(int charaId, System.Action completedEvent, System.Action errorEvent)
	{
		// キャラクターボイスの読み込み完了シーケンス
		// CPKファイルパス
		var filePath = string.Format(GameMaster.GetData<AssetName>().HomeCharaVoicePathFormat, charaId);
		// CPKファイル名
		voiceSheetName = string.Format(GameMaster.GetData<AssetName>().HomeCharaVoiceNameFormat, charaId);
		// The picture is shown and completion reported only after the voice CPK loads; if that
		// load fails, the error callback runs instead, even though the texture is ready.
		LoaderManager.LoadCpkData(BinderType.Menu, filePath, voiceSheetName, (isSucceeded) =>
		{
			if (isSucceeded)
			{
				SetCharaTexture();

				completedEvent.Invoke();
			}
			else
			{
				errorEvent.Invoke();
			}
		});
	}
}
