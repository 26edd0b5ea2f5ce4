/*
 * Drives the costume-change opening as a chain of timed coroutines. Set converts the deck cards
 * and hands the camera and model to SeriesComp, LoadData starts the series-complete load, and Play
 * starts the sequence when this object is active. PlayFirstCut runs the card, camera and voice
 * cuts and then hands control to CostumeChange, whose callback starts PlayFinished. PlayFinished
 * plays the landing cut, then runs SeriesComp, or calls EndTransform directly when that load
 * failed. EndTransform sets isSkip, which both cut coroutines check after their waits; it then
 * curtains the screen, applies the costume, resets the model and camera, and calls EndEvent, which
 * no other path reaches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CRI.Adx2;
using Stage;
using MonoBehaviourExtension;
using Object = UnityEngine.Object;


namespace Dress {
	public class StartAction : MonoBehaviour {

		private CharaModel actionModel;

		#region cardData private val

		/// <summary>
		/// Gets the unit anime.
		/// </summary>
		/// <returns>The unit anime.</returns>
		/// <param name="index">Index.</param>
		private AnimationClip GetUnitAnime(int index) {
			// Returns the body clip at the given index; PlayFirstCut uses 0 and PlayFinished uses
			// 4. This getter is also passed to CostumeChange, and an index outside the array
			// throws IndexOutOfRangeException.
			return unitAnimes[index];
		}

		/// <summary>
		/// Gets the camera anime.
		/// </summary>
		/// <returns>The camera anime.</returns>
		/// <param name="index">Index.</param>
		private AnimationClip GetCameraAnime(int index) {
			// Camera clips are indexed the same way: 0 and 1 in PlayFirstCut, 3 in PlayFinished,
			// and others through CostumeChange.
			return cameraAnimes[index];
		}

		private CameraManager cameraManager;
		[SerializeField] private AnimationClip[] unitAnimes;
		[SerializeField] private AnimationClip[] cameraAnimes;
		[SerializeField] private SeriesComp seriesComp;
		[SerializeField] private CostumeChange costumeChange;
		[SerializeField] private Button skipBtn;
		[SerializeField] private Image fadeImage;
		[SerializeField] private LiveCard baseCard;
		/// <summary>
		/// Its length sets how many LiveCards PlayChangeCostume creates. Indices up to 3 are
		/// filled, so it needs four entries for a non tops-and-bottoms deck and three otherwise.
		/// </summary>
		[SerializeField] private Vector3[] cardDefaultPos;
		[SerializeField] private GameObject floatingCards;
		[SerializeField] private GameObject cardTailEffect;
		[SerializeField] private GameObject throwBgEffect;
		[SerializeField] private GameObject landingStar;

		/// <summary>
		/// Parallel to the DressDeckCard array given to Set; null entries in that array stay null
		/// here.
		/// </summary>
		private CardOverAllData[] deckCards;
		private LiveCard[] mainCards;

		/// <summary>
		/// Set only by EndTransform and never cleared, so after a skip every later check ends its
		/// coroutine.
		/// </summary>
		private bool isSkip = false;
		/// <summary>
		/// True when deck slot 1 holds a TopsBottoms card. It picks the card layout here and is
		/// passed to CostumeChange.
		/// </summary>
		private bool isTopsAndBottoms;
		/// <summary>
		/// Set by the error callback in LoadData; PlayFinished then calls EndTransform instead of
		/// playing SeriesComp.
		/// </summary>
		private bool isSeriesCompFailed;
		/// <summary>
		/// Kept so SetFinished can stop the sound started in PlayFirstCut; it stays null if the
		/// sequence ends before that point.
		/// </summary>
		private CriAtomSource jinSrc;

		/// <summary>
		/// Starts as an empty delegate; Play replaces it with the caller's callback, which
		/// SetFinished invokes.
		/// </summary>
		private event System.Action EndEvent = () => { };

		#endregion


		/// <summary>
		/// The target array takes the source's length, and each non-null card gets a new
		/// CardOverAllData with six values copied over.
		/// </summary>
		public void Set(CameraManager cameraManager, CharaModel model, DressDeckCard[] deckCards) {
			this.cameraManager = cameraManager;
			this.actionModel = model;

			this.deckCards = new CardOverAllData[deckCards.Length];
			for (int i = 0; i < this.deckCards.Length; i++) {
				if (deckCards [i] == null) continue;
				this.deckCards [i] = new CardOverAllData ();
				this.deckCards [i].Values.CardId = deckCards [i].CardId;
				this.deckCards [i].Values.Category = deckCards [i].Category;
				this.deckCards [i].Values.Rare = deckCards [i].Rarity;
				this.deckCards [i].Values.Brand = deckCards [i].BrandId;
				this.deckCards [i].Values.Compatibility = deckCards [i].Compatibility;
				this.deckCards [i].Values.EvolutionType = deckCards [i].EvolutionType;
			}

			seriesComp.SetInstances(cameraManager, model);
		}

		public void LoadData(int seriesCompId, Card.Rarity rarity) {
			seriesComp.SetData(seriesCompId, rarity);
			// A failure only sets a flag, and nothing here waits for the load to finish.
			seriesComp.LoadData(() => { isSeriesCompFailed = true; });
		}

		public void Play(Action endEvent) {
			this.EndEvent = endEvent;

			// When this object is inactive, only the callback is stored and nothing plays.
			if (this.gameObject.activeSelf)
				PlayChangeCostume();
		}

		#region Change Costume

		private void PlayChangeCostume() {
			SingletonMonoBehaviour<TransitionManager>.Instance.FadeIn(1f, Color.white);

			this.mainCards = new LiveCard[cardDefaultPos.Length];
			for (int i = 0; i < cardDefaultPos.Length; i++) {
				mainCards[i] = Object.Instantiate(baseCard) as LiveCard;
				this.mainCards[i].transform.SetParent(this.transform);
				this.mainCards[i].transform.localPosition = cardDefaultPos[i];
				this.mainCards[i].transform.localRotation = Quaternion.identity;
			}

			// Deck slot 1 always goes to the first card, so slots 0 to 3 must exist and slot 1
			// must be non-null. With a TopsBottoms card there, slot 2 is not shown and slots 3 and
			// 0 fill cards 1 and 2. Otherwise slots 2, 3 and 0 fill cards 1 to 3.
			mainCards[0].SetDataForDress(deckCards[1]);

			isTopsAndBottoms = deckCards[1].Values.Category == (int)CategoryType.TopsBottoms;
			if (!isTopsAndBottoms) {
				mainCards[1].SetDataForDress(deckCards[2]);
				mainCards[2].SetDataForDress(deckCards[3]);
				mainCards[3].SetDataForDress(deckCards[0]);
			} else {
				mainCards[1].SetDataForDress(deckCards[3]);
				mainCards[2].SetDataForDress(deckCards[0]);
			}

			StartCoroutine(PlayFirstCut());
		}

		private IEnumerator PlayFirstCut() {
			// Nothing is shown until LoaderManager reports that no load is in progress.
			yield return new WaitWhile(() => LoaderManager.IsLoading);

			// The skip button appears only after the tutorial has ended.
			if (Tutorial.TutorialManager.IsEnd) {
				skipBtn.gameObject.SetActive(true);
			}

			floatingCards.SetActive(true);
			floatingCards.GetComponent<ParticleUnitColor>().SetColor(GameMaster.GetData<UnitColorSet>().GetCurrentMemberColor());

			// Camera and cards follow the model's height rate; for example, a TallRate of 0.9
			// scales each card to 0.9 on every axis.
			this.cameraManager.MainDressCamera.SetScale(actionModel.TallRate);
			foreach (LiveCard card in mainCards) {
				card.transform.localScale = Vector3.one * actionModel.TallRate;
			}

			cameraManager.PlayMainAnimation(DressCamera.AnimeType.StartAction, GetCameraAnime(0));

			actionModel.Show();
			actionModel.MyMotionController.IsEyeAction = false;
			actionModel.HideMike();
			actionModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.StartAction, GetUnitAnime(0));
			actionModel.SetCustomTrans(Vector3.zero, Vector3.zero);
			
			mainCards[0].Play("StartAction01a");
			mainCards[1].Play("StartAction01b");

			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cardtextline_01);

			yield return new WaitForSeconds(2f);
			// After a skip the coroutine ends at this check, so the later cuts and CostumeChange
			// never start.
			if (isSkip) yield break;

			// The cue name takes the character type's hash code as two digits; for an enum that is
			// its numeric value, so 3 gives vo_change_03_kiss.
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format("vo_change_{0:D2}_kiss", actionModel.CharaType.GetHashCode()));
			yield return new WaitForSeconds (0.2f);
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format("vo_change_{0:D2}", actionModel.CharaType.GetHashCode()), false, 1.5f);

			this.jinSrc = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.jin_startaction);
			yield return new WaitForSeconds(0.133f);
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cheer_03);
			yield return new WaitForSeconds(1.166f);

			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cardstart_01);
			yield return new WaitForSeconds(0.5f);
			if (isSkip) yield break;

			// In the second cut the first card is thrown while the second is hidden, the model and
			// stage are hidden, and the screen fades to white before CostumeChange starts.
			this.cameraManager.MainDressCamera.Settings.SetBloomIntensity(LiveCameraSettings.BloomType.Strong);
			mainCards[0].Play("StartAction02");
			mainCards[1].gameObject.SetActive(false);
			cardTailEffect.SetActive(true);
			throwBgEffect.SetActive(true);
			cameraManager.PlayMainAnimation(DressCamera.AnimeType.StartAction, GetCameraAnime(1));
			actionModel.Hide();
			SingletonMonoBehaviour<LiveStageMain>.Instance.Hide();
			floatingCards.SetActive(false);
			yield return new WaitForSeconds(0.7f);
			yield return StartCoroutine(FadeOut(0.3f));
			yield return new WaitForSeconds(0.1f);
			if (isSkip) yield break;
			cardTailEffect.SetActive(false);
			throwBgEffect.SetActive(false);

			// CostumeChange receives the cards, both clip getters and the layout flag, and calls
			// OnEndChangeCostume when it is done.
			costumeChange.Play(this, cameraManager, actionModel, mainCards, GetUnitAnime, GetCameraAnime, isTopsAndBottoms, OnEndChangeCostume);
		}

		private void OnEndChangeCostume() {
			StartCoroutine(PlayFinished());
		}

		private IEnumerator PlayFinished() {
			// The stage is shown and all cards are hidden before the isSkip check, so this part
			// runs even after a skip.
			SingletonMonoBehaviour<LiveStageMain>.Instance.Show();
			foreach (LiveCard card in mainCards) {
				card.gameObject.SetActive(false);
			}

			if (isSkip) yield break;
			actionModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.StartAction, GetUnitAnime(4));
			cameraManager.PlayMainAnimation(DressCamera.AnimeType.StartAction, GetCameraAnime(3));

			GameObject star = Instantiate(landingStar);
			star.transform.SetParent(actionModel.transform);
			star.transform.localPosition = Vector3.zero;
			star.transform.localRotation = Quaternion.identity;

			this.DelayTime(0.2f, () => {
				SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_transformation_03);
			});

			yield return new WaitForSeconds(1.8f);
			yield return StartCoroutine(FadeOut(0.3f));
			yield return new WaitForSeconds(0.25f);
			if (isSkip) yield break;
			// Without its data the series effect is left out and the sequence ends as a skip does.
			if (isSeriesCompFailed) {
				EndTransform();
				yield break;
			}
			// SeriesComp calls EndTransform when it finishes. One frame later the white screen
			// left by the earlier FadeOut fades back in over 0.2 seconds.
			seriesComp.Play(EndTransform);
			yield return null;
			StartCoroutine(FadeIn(0.2f));
		}

		/// <summary>
		/// Sets isSkip first so running coroutines stop at their next check, and skips
		/// CostumeChange if it is active. The curtain and teardown then run on every call, so two
		/// calls run EndEvent twice.
		/// </summary>
		public void EndTransform() {
			HideSkip();

			isSkip = true;

			if (costumeChange.gameObject.activeSelf) {
				costumeChange.Skip();
			}

			StartCoroutine(Skip());
		}

		public void HideSkip() {
			skipBtn.gameObject.SetActive(false);
		}

		private IEnumerator Skip()
		{
			// The costume and teardown steps run only after the curtain coroutine completes.
			yield return StartCoroutine(SingletonMonoBehaviour<ScreenCurtain>.Instance.CurtainAnimation(0.3f, Color.white));
			CostumeSettings();
			SetFinished();
		}

		private void CostumeSettings()
		{
			// Applies the costume and resets materials, outline and shadow, then hides every card.
			// mainCards is created by PlayChangeCostume, so this step needs Play to have started
			// the sequence.
			this.actionModel.SetCostume();
			this.actionModel.ResetMaterials();
			this.actionModel.ResetOutlineLength();
			this.actionModel.UpdateShadow(null);

			foreach (LiveCard card in mainCards) {
				card.gameObject.SetActive(false);
			}
		}

		private void SetFinished()
		{
			// Returns the model and camera to rest, releases SeriesComp and stops the PlayFirstCut
			// sound, and only then calls EndEvent.
			actionModel.SetSpringEnabled(false);
			actionModel.SetShadowAvailable(true);
			actionModel.ResetTrans();
			actionModel.MyMotionController.Rebind(false);
			actionModel.Hide();

			cameraManager.MainDressCamera.ResetScale();
			cameraManager.ResetWeight();
			seriesComp.Release();

			if (jinSrc != null) jinSrc.Stop();

			EndEvent();
		}

		/// <summary>
		/// Alpha falls from 1 with elapsed time, so 0.1 s into a 0.2 s fade gives 0.5. The loop
		/// stops short of zero, so the last line sets full transparency, and a fadeTime of zero
		/// skips the loop entirely.
		/// </summary>
		public IEnumerator FadeIn(float fadeTime) {
			for (float time = 0; time < fadeTime; time += Time.deltaTime) {
				fadeImage.color = new Color(1, 1, 1, 1 - time / fadeTime);
				yield return null;
			}
			fadeImage.color = new Color(1, 1, 1, 0);
		}

		/// <summary>
		/// Mirror of FadeIn that ends fully white; with a fadeTime of 0.3, alpha is about 0.5 after
		/// 0.15 s.
		/// </summary>
		public IEnumerator FadeOut(float fadeTime) {
			for (float time = 0; time < fadeTime; time += Time.deltaTime) {
				fadeImage.color = new Color(1, 1, 1, time / fadeTime);
				yield return null;
			}
			fadeImage.color = Color.white;
		}

		/// <summary>
		/// Runs endEvent after waitTime unless a skip has happened by then.
		/// </summary>
		public void WaitForSeconds(float waitTime, System.Action endEvent) {
			this.DelayTime(waitTime, () => { if(!isSkip) endEvent(); });
		}
		#endregion
	}
}
