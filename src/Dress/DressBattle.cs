/*
 * Runs the dress battle scene: it waits for game and login start-up, loads the outdoor stage
 * additively, builds both units from the static battle data, and plays an intro action before the
 * main sequence. The main sequence is a chain of UniRx per-frame subscriptions on one shared
 * Animator state: each stage plays an animation, polls the Animator until that state reaches
 * normalized time 1, then starts the next stage from its completion callback. Bonus stages add
 * points to running totals and update the gauges, and the chain stops early once the 2D UI reports
 * a skip. When the bonuses end or are skipped, the result animation plays and the menu scene
 * loads. The static members let other code set the battle data and prefetch its assets before this
 * scene starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CRI.Adx2;
using VELBEVEX;
using VELBEVEX.Network;
using MonoBehaviourExtension;
using Stage;
using UniRx;
using UniRx.Triggers;

namespace Dress
{
	public class DressBattle : MonoBehaviour
	{
		/// <summary>
		/// Set in Init to the player's unit model type, and used for the player's result data.
		/// </summary>
		public GameUnit.Name EventCharaType { get; set; }

		/// <summary>
		/// Field of view applied to the main dress camera once the intro action ends.
		/// </summary>
		private const float fieldOfView = 30.0f;
		/// <summary>
		/// Duration in seconds of the fade-outs into the result and into the next scene.
		/// </summary>
		private const float fadeTime = 0.3f;

		/// <summary>
		/// Scene loaded by ResultProc after the result finishes.
		/// </summary>
		[SceneNameAttribute(true)]
		public string sceneName = "Menu";

		/// <summary>
		/// Server result for this battle, shared through NwDressBattleData; it must be set before
		/// Start runs or before DownLoadDatas is called.
		/// </summary>
		private static NwDataDressBattle.OutParameter nwDressBattleData;

		[SerializeField]
		private UnitManager unitManager;

		[SerializeField]
		private CameraManager cameraManager;

		[SerializeField]
		private StartAction startAction;

		[SerializeField]
		private Monitor monitor;

		[SerializeField]
		private Vector3 cameraFixedPosition = new Vector3(0.0f, 1.0f, 4.7f);

		[SerializeField]
		private Vector3 cameraFixedRotation = new Vector3(0.0f, 180.0f, 0.0f);

		[SerializeField]
		private Dress2DUIController twoDUIController;

		[SerializeField]
		private DressResultController resultController;

		[SerializeField]
		private EffectController effectController;

		[SerializeField]
		private Transform lightTransform;

		/// <summary>
		/// Cyalume tempos used during the result, indexed by the ResultType underlying value minus
		/// one.
		/// </summary>
		[SerializeField]
		private float[] cyalumeTempos = new float[] { 300f, 200f, 150f, 100, 50f };

		/// <summary>
		/// Seconds for the curtain to clear; the narrator sound load waits the same time.
		/// </summary>
		private float timeForReadyMainProc = 1.0f;


		/// <summary>
		/// Denominator for both gauge ratios, taken from whichever unit the result marks as winner.
		/// </summary>
		private int winnerTotalBp;

		private int seriesCompId;

		private ResultType resultType;

		private DressUnitData userUnitData;

		private DressUnitData opponentUnitData;

		/// <summary>
		/// Running points shown on the gauges; each call to UpdateBattlePoint adds to them.
		/// </summary>
		private int currentUserPoint;

		private int currentOpponentPoint;


		/// <summary>
		/// Latest Animator state of layer 0, refreshed each frame by whichever wait loop is active
		/// and read by its TakeWhile condition.
		/// </summary>
		private AnimatorStateInfo dressAnimatorState;

		/// <summary>
		/// Hash of the animation most recently started; a wait loop ends only once the Animator
		/// reports this state.
		/// </summary>
		private int currentAnimationHash;

		/// <summary>
		/// Narrator sound data paths built in Init from AssetName formats and narratorId.
		/// </summary>
		private string narratorSoundPath = string.Empty;

		private string narratorSoundName = string.Empty;

		private string narratorVoiceFileName = string.Empty;

		private int narratorId;

		public static NwDataDressBattle.OutParameter NwDressBattleData
		{
			// The getter is private, so code outside this class can only assign the battle data.
			private get { return nwDressBattleData; }
			set { nwDressBattleData = value; }
		}

		/// <summary>
		/// Accumulated through |= by DownLoadDatas callbacks, so one failed download leaves it
		/// true; nothing in this class resets it.
		/// </summary>
		public static bool IsLoadFailed { get; set; }

		/// <summary>
		/// Set when the last bonus stage ends; together with a skip, it triggers the fade into the
		/// result.
		/// </summary>
		private bool bonusEffectEnd;


		/// <summary>
		/// 最初に呼ばれる関数.
		/// </summary>
		private void Start()
		{
			// Initialization waits on other systems, so it runs as a coroutine instead of blocking
			// Start.
			this.StartCoroutine(Initialize());
		}

		private IEnumerator Initialize()
		{
			// The order matters: the game, then login, then the stage scene, then brand data 1
			// must be ready before any unit is built.
			yield return this.StartCoroutine(GameController.WaitForReady());
			yield return this.StartCoroutine(LoginController.WaitForInitialize());

			yield return this.StartCoroutine(LoadStageScene(LiveStageType.StageOutdoors.ToString()));

			yield return new WaitWhile(() => BrandDataManager.Instance.GetBrandData(1) == null);

			// 選択デッキのカードのリソースを解放する.
			CardOverAllData[] cards = DeckDataManager.Instance.GetSelectDeckCards();
			// Null slots in the selected deck are skipped when resources are released.
			foreach (var item in cards)
			{
				if (item != null)
				{
					item.ReleaseResourceData();
				}
			}

			// Init runs only if the battle data was set; if it is null, the scene stops here after
			// loading.
			InitSetNwData();
		}

		private void InitSetNwData()
		{
			// Without battle data, nothing further starts.
			if (NwDressBattleData != null)
			{
				seriesCompId = NwDressBattleData.series_comp_anime_id;
				// The server result id is cast straight to ResultType.
				resultType = (ResultType)NwDressBattleData.battle_result_id;
				// unit_info_list is indexed by the underlying value of each UnitType member.
				userUnitData = new DressUnitData(NwDressBattleData.unit_info_list[UnitType.MyUnit.GetHashCode()]);
				opponentUnitData = new DressUnitData(NwDressBattleData.unit_info_list[UnitType.Opponent.GetHashCode()]);
				Init();
			}
		}

		private IEnumerator LoadStageScene(string sceneName)
		{
			// Additive mode keeps this scene loaded next to the stage.
			AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
			yield return async;
		}

		private void Init()
		{
			// 勝者の合計BPをゲージの基準値にする
			winnerTotalBp = resultType > ResultType.BWin ? opponentUnitData.TotalBattlePoint : userUnitData.TotalBattlePoint;

			// Falls back to a fixed theme string when no dress info is available.
			var theme = DressTop.DressInfoData == null ? "あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほ" : DressTop.DressInfoData.Theme;
			NwIndicatorAnime.IsAnimation = false;

			cameraManager.Init();

			// Dressではステージは必要ないので初期化処理のみ
			SingletonMonoBehaviour<LiveStageMain>.Instance.Init();

			monitor.Init();
			SingletonMonoBehaviour<LiveEffect3D>.Instance.Init();
			twoDUIController.Init(theme, NwDressBattleData.get_coord_point, userUnitData, opponentUnitData, NwDressBattleData.style1_id, NwDressBattleData.style2_id, NwDressBattleData.secret_style_id_list);
			twoDUIController.Hide();
			EventCharaType = userUnitData.UserData.ModelType;
			// Result data is loaded for the player, and for a loss the opponent's data is also
			// loaded as AWin.
			DressResultController.LoadMyUnitData(resultType, EventCharaType);
			if (resultType == ResultType.Lose)
			{
				DressResultController.LoadOpponentData(ResultType.AWin, opponentUnitData.UserData.ModelType);
			}

			narratorSoundPath = string.Format(GameMaster.GetData<AssetName>().BattleSoundPathFormat, narratorId);
			// The narrator CPK download starts here, and LoadCpkData binds it later in
			// OnReadyMainProc.
			LoaderManager.DownloadCpkData(narratorSoundPath);
			narratorSoundName = string.Format(GameMaster.GetData<AssetName>().BattleSoundNameFormat, narratorId);
			narratorVoiceFileName = string.Format(GameMaster.GetData<AssetName>().BattleVoiceFileFormat, narratorId, 1);
			// Both dress units and the start action are set up only after the action unit has been
			// created.
			unitManager.CreateActionUnit(userUnitData.UserData.ModelType, userUnitData.GetCostumeIds(),lightTransform, () =>
			{
				unitManager.CreateMyUnit(userUnitData.UserData.ModelType, userUnitData.GetCostumeIds());
				unitManager.CreateOpponent(opponentUnitData.UserData.ModelType, opponentUnitData.GetCostumeIds());
				startAction.Set(
					cameraManager, 
					unitManager.ActionModel, 
					userUnitData.DeckCards
				);
				// The start action's rarity comes from the second deck card, so the deck needs at
				// least two entries.
				Card.Rarity rarity = (Card.Rarity)userUnitData.DeckCards[1].Rarity;
				startAction.LoadData(seriesCompId, rarity);

				// Waits for the first frame on which loading is done, the units are loaded and the
				// 2D UI is ready, then plays the start action once.
				this.UpdateAsObservable()
					.Where(_ => !LoaderManager.IsLoading &&
						   unitManager.IsLoadedFinished &&
						   twoDUIController.IsReady)
					.Take(1)
					.Subscribe(_ =>
				          {
					          startAction.Play(() =>
					          {
						          // The dress camera's own settings and animation are stopped so
						          // that OnReadyMainProc can place it at a fixed pose.
						          cameraManager.MainDressCamera.Settings.enabled = false;
						          cameraManager.MainDressCamera.Anime.Stop();
						          // OnReadyMainProc waits one frame after the camera animation
						          // stops.
						          this.DelayFrame(1, () =>
						          {
							          OnReadyMainProc();
						          });
					          });
				          });
			});
		}

		private void OnReadyMainProc()
		{
			startAction.gameObject.SetActive(false);
			unitManager.ShowDressModels();

			unitManager.PlayDefaultMotion();

			unitManager.UpdateShadows(lightTransform);
			
			// Depth is scaled by the aspect rate; for example, z 4.7 with a rate of 1.2 gives
			// 5.64.
			cameraManager.MainDressCamera.SetPositionAndRotation(
				new Vector3(
					cameraFixedPosition.x,
					cameraFixedPosition.y,
					cameraFixedPosition.z * ScreenManager.AspectDiffRate),
				cameraFixedRotation);
			cameraManager.MainDressCamera.SetFOV(fieldOfView);

			StartCoroutine(
				SingletonMonoBehaviour<ScreenCurtain>.Instance.CurtainAnimation(
					timeForReadyMainProc,
					Color.clear));

			// The timer matches the curtain duration, so the sound load and UI begin after the
			// curtain clears.
			Observable.Timer(TimeSpan.FromSeconds(timeForReadyMainProc))
				.Subscribe(_ =>
				{
					LoaderManager.LoadCpkData(BinderType.Music, narratorSoundPath, narratorSoundName,
						isSucceeded =>
						{
							// A binding failure is only logged, and the main sequence still
							// starts.
							if (!isSucceeded)
							{
								LHDebug.LogError("Fanser voice binding...");
							}

							twoDUIController.Show();
							twoDUIController.HideSkipButton();
							MainProc();
								
						});
				})
				.AddTo(gameObject);
		}


		private void MainProc()
		{
			// Sets the menu that Menu opens next, presumably once the sceneName scene loads.
			Menu.NextMenu = MenuType.DressTop;
			// The state is read right after Play, so the first TakeWhile checks see the previous
			// state; the hash check keeps the wait from ending early.
			dressAnimatorState = twoDUIController.DressAnimator.GetCurrentAnimatorStateInfo(0);
			currentAnimationHash = twoDUIController.AnimationHashList[DressAnimation.DB_Open];
			twoDUIController.DressAnimator.Play(currentAnimationHash, 0, 0);
			BgmManager.Change(BgmType.BGM_Coordinate_Battle);
			// Waits until DB_Open reaches normalized time 1, then its completion plays DB_Start.
			this.UpdateAsObservable()
				.TakeWhile(_ => 1.0f > dressAnimatorState.normalizedTime || currentAnimationHash != dressAnimatorState.shortNameHash)
				.Subscribe(_ =>
				{
					dressAnimatorState = twoDUIController.DressAnimator.GetCurrentAnimatorStateInfo(0);
				}, () =>
				{
					currentAnimationHash = twoDUIController.AnimationHashList[DressAnimation.DB_Start];
					twoDUIController.DressAnimator.Play(currentAnimationHash, 0, 0);
					// Keeps the narrator voice to a single play in the DB_Start wait loop.
					var isVoice = false;
					this.UpdateAsObservable()
						.TakeWhile(___ => 1.0f > dressAnimatorState.normalizedTime || currentAnimationHash != dressAnimatorState.shortNameHash)
						.Subscribe(__ =>
						{
							dressAnimatorState = twoDUIController.DressAnimator.GetCurrentAnimatorStateInfo(0);
							// The voice and start flag fire once DB_Start passes 40% of its
							// length.
							if (!isVoice && 0.4f < dressAnimatorState.normalizedTime && currentAnimationHash == dressAnimatorState.shortNameHash)
							{
								isVoice = true;
								twoDUIController.SetStartFlag(isVoice);
								StartCoroutine(effectController.PlayVoice(0f, narratorSoundName, narratorVoiceFileName));
							}
						}, () =>
						{
							twoDUIController.ShowCards();
							currentAnimationHash = twoDUIController.AnimationHashList[DressAnimation.DB_Card];
							twoDUIController.DressAnimator.Play(currentAnimationHash, 0, 0);
							// On a skip, the cards are shown but the point animation is not
							// started.
							if (twoDUIController != null && !twoDUIController.IsSkip)
							{
								this.UpdateAsObservable()
									.TakeWhile(_ => 1.0f > dressAnimatorState.normalizedTime || currentAnimationHash != dressAnimatorState.shortNameHash)
									.Subscribe(__ =>
									{
										dressAnimatorState = twoDUIController.DressAnimator.GetCurrentAnimatorStateInfo(0);
									}, () =>
									{
										if (twoDUIController != null && !twoDUIController.IsSkip)
								        {
											BattlePointAnimation();
								        }
									})
									.AddTo(gameObject);
							}
						})
						.AddTo(gameObject);
				})
				.AddTo(gameObject);

			// Runs alongside the animation chain, and the first frame with bonuses ended or a skip
			// fades to white into ResultProc.
			this.UpdateAsObservable()
				.Where(_ => bonusEffectEnd || twoDUIController.IsSkip)
				.Take(1)
				.Subscribe(_ =>
				{
					SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(fadeTime, Color.white, ResultProc);
				});
		}

		private void BattlePointAnimation()
		{
			// The base points go first, and bonuses are added after the UI reports that the gauge
			// shows them.
			UpdateBattlePoint(userUnitData.DefaultBattlePoint, opponentUnitData.DefaultBattlePoint, DressAnimation.DB_Card);
			this.ObserveEveryValueChanged(_ => twoDUIController.IsReflected)
				.Where(f => f)
				.Take(1)
				.Subscribe(_ =>
				{
					if (twoDUIController != null && !twoDUIController.IsSkip)
					{
						// With no style bonus for either side, the flow goes straight to the theme
						// bonus; otherwise the style logo plays first.
						if (0 >= userUnitData.BonusData.Style1MatchBonus &&
						    0 >= opponentUnitData.BonusData.Style1MatchBonus &&
						    0 >= userUnitData.BonusData.Style2MatchBonus &&
						    0 >= opponentUnitData.BonusData.Style2MatchBonus &&
						    0 >= userUnitData.BonusData.SecretStyleMatchBonus &&
						    0 >= opponentUnitData.BonusData.SecretStyleMatchBonus)
						{
							AnimationForThemeBonus();
						}
						else
						{
							currentAnimationHash = twoDUIController.AnimationHashList[DressAnimation.DB_Style_logo];
							twoDUIController.DressAnimator.Play(currentAnimationHash, 0, 0);
							this.UpdateAsObservable()
									.TakeWhile(__ => 1.0f > dressAnimatorState.normalizedTime || currentAnimationHash != dressAnimatorState.shortNameHash)
									.Subscribe(__ =>
									{
										dressAnimatorState = twoDUIController.DressAnimator.GetCurrentAnimatorStateInfo(0);
									}, () =>
									{
										if (twoDUIController != null && !twoDUIController.IsSkip)
								        {
											AnimationForFirstStyleBonus();
								        }
									})
									.AddTo(gameObject);
						}
					}
				})
				.AddTo(gameObject);
		}

		private void AnimationForFirstStyleBonus()
		{
			// Skipped when neither side has a Style1 bonus, and the flow moves to the next bonus
			// stage.
			if (0 >= userUnitData.BonusData.Style1MatchBonus && 0 >= opponentUnitData.BonusData.Style1MatchBonus)
			{
				AnimationForSecondStyleBonus();
				return;
			}

			twoDUIController.SetBonusState(BattleBonusState.Style1);
			// A style id of -1 marks a side without this bonus; the opponent side uses the same
			// style1 id when it matched.
			var styleId1 = userUnitData.BonusData.Style1MatchBonus > 0 ? NwDressBattleData.style1_id : - 1;
			var styleId2 = opponentUnitData.BonusData.Style1MatchBonus > 0 ? NwDressBattleData.style1_id : - 1;
			twoDUIController.SetStyleLabel(styleId1, styleId2);
			currentAnimationHash = twoDUIController.AnimationHashList[DressAnimation.DB_Style];
			twoDUIController.DressAnimator.Play(currentAnimationHash, 0, 0);
			UpdateBattlePoint(userUnitData.BonusData.Style1MatchBonus, opponentUnitData.BonusData.Style1MatchBonus, DressAnimation.DB_Style);

			this.UpdateAsObservable()
					.TakeWhile(_ => 1.0f > dressAnimatorState.normalizedTime || currentAnimationHash != dressAnimatorState.shortNameHash || !twoDUIController.IsReflected)
					.Subscribe(_ => 
					{ 
						dressAnimatorState = twoDUIController.DressAnimator.GetCurrentAnimatorStateInfo(0); 
					}, () =>
				    {		
						if (twoDUIController != null && !twoDUIController.IsSkip)
						{
							AnimationForSecondStyleBonus();
						}
				    })
					.AddTo(gameObject);
		}

		private void AnimationForSecondStyleBonus()
		{
			// Like the first style stage, but for Style2, and it then moves on to the secret style
			// stage.
			if (0 >= userUnitData.BonusData.Style2MatchBonus && 0 >= opponentUnitData.BonusData.Style2MatchBonus)
			{
				AnimationForSecretStyleBonus();
				return;
			}
			
			twoDUIController.SetBonusState(BattleBonusState.Style2);
			var styleId1 = userUnitData.BonusData.Style2MatchBonus > 0 ? NwDressBattleData.style2_id : - 1;
			var styleId2 = opponentUnitData.BonusData.Style2MatchBonus > 0 ? NwDressBattleData.style2_id : - 1;
			twoDUIController.SetStyleLabel(styleId1, styleId2);
			currentAnimationHash = twoDUIController.AnimationHashList[DressAnimation.DB_Style];
			twoDUIController.DressAnimator.Play(currentAnimationHash, 0, 0);
			UpdateBattlePoint(userUnitData.BonusData.Style2MatchBonus, opponentUnitData.BonusData.Style2MatchBonus, DressAnimation.DB_Style);

			this.UpdateAsObservable()
					.TakeWhile(_ => 1.0f > dressAnimatorState.normalizedTime || currentAnimationHash != dressAnimatorState.shortNameHash || !twoDUIController.IsReflected)
					.Subscribe(_ => 
					{ 
						dressAnimatorState = twoDUIController.DressAnimator.GetCurrentAnimatorStateInfo(0); 
					}, () =>
				    {
						if (twoDUIController != null && !twoDUIController.IsSkip)
						{
							AnimationForSecretStyleBonus();
						}
				    })
					.AddTo(gameObject);
		}

		private void AnimationForSecretStyleBonus()
		{
			// Secret style uses a secret label instead of style ids.
			if (0 >= userUnitData.BonusData.SecretStyleMatchBonus && 0 >= opponentUnitData.BonusData.SecretStyleMatchBonus)
			{
				AnimationForThemeBonus();
				return;
			}

			twoDUIController.SetBonusState(BattleBonusState.SecretStyle);
			var isUserSecretStyleMatchBonus = userUnitData.BonusData.SecretStyleMatchBonus > 0;
			var isOpponentSecretStyleMatchBonus = opponentUnitData.BonusData.SecretStyleMatchBonus > 0;
			twoDUIController.SetSecretLabel(isUserSecretStyleMatchBonus, isOpponentSecretStyleMatchBonus, SecretType.Style);

			currentAnimationHash = twoDUIController.AnimationHashList[DressAnimation.DB_Style];
			twoDUIController.DressAnimator.Play(currentAnimationHash, 0, 0);
			UpdateBattlePoint(userUnitData.BonusData.SecretStyleMatchBonus, opponentUnitData.BonusData.SecretStyleMatchBonus, DressAnimation.DB_Style);
			this.UpdateAsObservable()
					.TakeWhile(_ => 1.0f > dressAnimatorState.normalizedTime || currentAnimationHash != dressAnimatorState.shortNameHash || !twoDUIController.IsReflected)
					.Subscribe(_ => 
					{ 
						dressAnimatorState = twoDUIController.DressAnimator.GetCurrentAnimatorStateInfo(0); 
					}, () =>
				    {
						if (twoDUIController != null && !twoDUIController.IsSkip)
						{
							AnimationForThemeBonus();
						}
				    })
					.AddTo(gameObject);
		}

		private void AnimationForThemeBonus()
		{
			// The theme stage has two steps: the logo animation, then the theme animation with the
			// points.
			if (0 >= userUnitData.BonusData.ThemeMatchBonus && 0 >= opponentUnitData.BonusData.ThemeMatchBonus)
			{
				AnimationForMatchingCard();
				return;
			}

			twoDUIController.SetBonusState(BattleBonusState.Theme);
			var isUserThemeBonus = userUnitData.BonusData.ThemeMatchBonus > 0;
			var isOpponentThemeBonus = opponentUnitData.BonusData.ThemeMatchBonus > 0;
			currentAnimationHash = twoDUIController.AnimationHashList[DressAnimation.DB_Theme_logo];
			twoDUIController.DressAnimator.Play(currentAnimationHash, 0, 0);
			this.UpdateAsObservable()
					.TakeWhile(_ => 1.0f > dressAnimatorState.normalizedTime || currentAnimationHash != dressAnimatorState.shortNameHash)
					.Subscribe(_ =>
					{
						dressAnimatorState = twoDUIController.DressAnimator.GetCurrentAnimatorStateInfo(0);
					}, () =>
					{
						// The theme label is set only after the logo animation finishes.
						twoDUIController.SetSecretLabel(isUserThemeBonus, isOpponentThemeBonus, SecretType.Theme);

						currentAnimationHash = twoDUIController.AnimationHashList[DressAnimation.DB_Theme];
						twoDUIController.DressAnimator.Play(currentAnimationHash, 0, 0);
						UpdateBattlePoint(userUnitData.BonusData.ThemeMatchBonus, opponentUnitData.BonusData.ThemeMatchBonus, DressAnimation.DB_Theme);
						this.UpdateAsObservable()
							.TakeWhile(_ => 1.0f > dressAnimatorState.normalizedTime || currentAnimationHash != dressAnimatorState.shortNameHash || !twoDUIController.IsReflected)
							.Subscribe(_ =>
							{
								dressAnimatorState = twoDUIController.DressAnimator.GetCurrentAnimatorStateInfo(0);
							}, () =>
							{
								if (twoDUIController != null && !twoDUIController.IsSkip)
								{
									AnimationForMatchingCard();
								}
							})
							.AddTo(gameObject);
					})
					.AddTo(gameObject);
		}

		private void AnimationForMatchingCard()
		{
			// With no card match bonus for either side, the bonus chain ends here.
			if (0 >= userUnitData.BonusData.CardMatchBonus && 0 >= opponentUnitData.BonusData.CardMatchBonus)
			{
				bonusEffectEnd = true;
				return;
			}

			twoDUIController.SetBonusState(BattleBonusState.Match);
			currentAnimationHash = twoDUIController.AnimationHashList[DressAnimation.DB_Matching];
			twoDUIController.DressAnimator.Play(currentAnimationHash, 0, 0);
			UpdateBattlePoint(userUnitData.BonusData.CardMatchBonus, opponentUnitData.BonusData.CardMatchBonus, DressAnimation.DB_Matching);
			this.UpdateAsObservable()
				.TakeWhile(_ => 1.0f > dressAnimatorState.normalizedTime || currentAnimationHash != dressAnimatorState.shortNameHash || !twoDUIController.IsReflected)
				.Subscribe(_ => 
				{ 
					dressAnimatorState = twoDUIController.DressAnimator.GetCurrentAnimatorStateInfo(0); 
				}, () =>
				{
					// Setting this lets the observer started in MainProc begin the result.
					bonusEffectEnd = true;
				})
				.AddTo(gameObject);
		}

		/// <summary>
		/// Adds the new points to the running totals and passes raw totals, ratios and increments
		/// to the gauge. For example, with winnerTotalBp 1000, a total of 600 plus 150 gives 750
		/// and a ratio of 0.75.
		/// </summary>
		private void UpdateBattlePoint(int userAddPoint, int opponentAddPoint, DressAnimation animType)
		{
			currentUserPoint += userAddPoint;
			currentOpponentPoint += opponentAddPoint;
			var user = (float)currentUserPoint / (float)winnerTotalBp;
			var opponent = (float)currentOpponentPoint / (float)winnerTotalBp;
			twoDUIController.GaugeUp(currentUserPoint, currentOpponentPoint, user, opponent, userAddPoint, opponentAddPoint, animType);
		}

		private void ResultProc()
		{
			// リザルトアニメーション中はサイリウムのアニメ速度を早める
			LiveStageMain stageManager = SingletonMonoBehaviour<LiveStageMain>.Instance;
			// Enum GetHashCode returns the underlying value, so a ResultType of 1 uses index 0
			// (tempo 300).
			float tempo = cyalumeTempos[resultType.GetHashCode() - 1];
			stageManager.PlayCyalume(true, 1, tempo);

			resultController.ReadyResult(unitManager, cameraManager, lightTransform, resultType == ResultType.Lose, effectController);
			currentAnimationHash = twoDUIController.GetResultAnimationHash(resultType);
			twoDUIController.DressAnimator.Play(currentAnimationHash, 0, 0);
			// The result animation is started but frozen at its first frame until the fade-in
			// completes.
			twoDUIController.DressAnimator.speed = 0;
			SingletonMonoBehaviour<TransitionManager>.Instance.Fade(
				TweenType.EaseInQuad,
				0.1f,
				Color.white,
				Color.clear,
				() =>
				{
					// After the fade from white, the result plays and the frozen animation
					// resumes.
					resultController.PlayResult(unitManager, cameraManager, effectController);
					twoDUIController.HideForResult();
					twoDUIController.DressAnimator.speed = 1.0f;
					this.UpdateAsObservable()
					    .Where(_ => resultController.IsResultFinished)
					    .Take(1)
						.Subscribe(_ =>
						{
							// The network indicator animation, turned off in Init, is turned back
							// on before leaving.
							NwIndicatorAnime.IsAnimation = true;

							SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(fadeTime, Color.black,
							() =>
                            {
                                SceneManager.LoadScene(sceneName);
                            });
						});
				});
		}

		/// <summary>
		/// Prefetches what the battle needs: label data, result data, both units' costumes and the
		/// opponent's deck cards. It reads NwDressBattleData, so that must be set first, and each
		/// failure sets IsLoadFailed.
		/// </summary>
		public static void DownLoadDatas()
		{
			// コーディネートの称号ラベルデータ
			var labelDataPath = NetworkSetting.IsNetworkConnection ?
				GameMaster.GetData<AssetName>().DressLabelPath : 
					string.Format("{0}/{0}", GameMaster.GetData<AssetName>().DressLabelPath);
			LoaderManager.DownloadAssetBundle(labelDataPath, () => { }, () =>
			{
					var value = true;
					IsLoadFailed |= value;
			});

			// Rebuilds the unit data on its own, because this static method can run before any
			// scene instance exists.
			var resultType = (ResultType)NwDressBattleData.battle_result_id;
			var user = new DressUnitData(NwDressBattleData.unit_info_list[UnitType.MyUnit.GetHashCode()]);
			var opponent = new DressUnitData(NwDressBattleData.unit_info_list[UnitType.Opponent.GetHashCode()]);

			var userCharaType = user.UserData.ModelType;
			var opponentCharaType = opponent.UserData.ModelType;

			// 結果演出の背景
			DressResultController.LoadMyUnitData(resultType, userCharaType, isSucceed =>
			{
				IsLoadFailed |= !isSucceed;
			});
			if (resultType == ResultType.Lose)
			{
				DressResultController.LoadOpponentData(ResultType.AWin, opponentCharaType, isSucceed =>
				{
					IsLoadFailed |= !isSucceed;
				});
			}

			int[] ids1 = user.GetCostumeIds();
			int[] ids2 = opponent.GetCostumeIds();
			UnitManager.DownloadCostumeData(
				userCharaType,
				opponentCharaType,
				new CostumeData(ids1),
				new CostumeData(ids2)
			);

			// Null card slots are skipped; only the opponent's cards are downloaded here.
			foreach (var dressDeckCard in opponent.DeckCards)
			{
				if (dressDeckCard == null)
				{
					continue;
				}

				var cardId = dressDeckCard.CardId;
				DownloadCards(cardId, isSucceed => 
				{
					IsLoadFailed |= !isSucceed;
				});
			}
		}

		/// <summary>
		/// Reports success when the card base data asset loads as non-null.
		/// </summary>
		private static void DownloadCards(string cardId, System.Action<bool> endEvent)
		{
			var cardDataManager = SingletonClass<CardDataManager>.Instance;

			cardDataManager.GetBaseData(cardId, (assetName, asset) =>
			{
				bool isSucceed = false;
				if (asset != null)
				{
					isSucceed = true;
				}

				endEvent(isSucceed);
			});
		}

		private void OnDestroy()
		{
			// Clearing the static data means the next battle needs fresh data set before it
			// starts.
			if (NwDressBattleData != null)
			{
				NwDressBattleData = null;
			}

			// Unbinds the narrator and any other CPK data bound during the battle.
			LoaderManager.UnbindAllCpkSafe(BinderType.All);

			userUnitData = null;
			opponentUnitData = null;
		}
	}
}
