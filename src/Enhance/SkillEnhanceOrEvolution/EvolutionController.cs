using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using VELBEVEX;
using VELBEVEX.Network;

namespace Enhance.SkillEnhanceOrEvolution
{
	/// <summary>
	/// Screen for evolving a card, making it personal, or breaking its level limit. Init builds the
	/// card and layout, asks the server for costs and results, and the button then confirms and
	/// runs the request.
	/// </summary>
	public class EvolutionController : MenuObject
	{
		#region UnityEditor Property

		//curent card paren
		[SerializeField]
		private GameObject cardRes = null;

		//curent level.
		[SerializeField]
		private NumberSpriteController currentLevel = null;

		// evolution level.
		[SerializeField]
		private NumberSpriteController evolutionLevel = null;

		// evolution Max level;
		[SerializeField]
		private NumberSpriteController evolutionMaxLevel = null;

		// current appearal point.
		[SerializeField]
		private NumberSpriteController currentAp = null;

		// evolution appearal point.
		[SerializeField]
		private NumberSpriteController evolutionAp = null;

		// skill description image.
		[SerializeField]
		private Image skillDescriptionImage = null;

		// evolution description.
		[SerializeField]
		private Sprite evolutionDescription = null;

		// personal description.
		[SerializeField]
		private Sprite personalDescription = null;

		// skill name text.
		[SerializeField]
		private Text skillName = null;

		// Num of need, which is fan club point or seal.
		[SerializeField]
		private NumberSpriteController needPointNum = null;

		// Num of have, which is fan club point or seal.
		[SerializeField]
		private NumberSpriteController hasPointNum = null;

		// need material parent.
		[SerializeField]
		private GameObject materialRes = null;

		// show skill description button.
		[SerializeField]
		private Button skillDetailButton = null;

		// evolution execute button.
		[SerializeField]
		private Button evolutionButton = null;

		// UI canvas.
		[SerializeField]
		private GameObject uiCanvas = null;

		// rule canvas.
		[SerializeField]
		private GameObject ruleCanvas = null;

		// evolution title sprite.
		[SerializeField]
		private Sprite evolutionTitleSprite = null;

		// break limit title sprite.
		[SerializeField]
		private Sprite limitBreakTitleSprite = null;

		// evolution button text.
		[SerializeField]
		private Image evolutionButtonText = null;

		// evolution start text sprite.
		[SerializeField]
		private Sprite evolutionStartSprtie = null;

		// personal start text sprite.
		[SerializeField]
		private Sprite personalStartSprtie = null;

		// break limit start text sprite.
		[SerializeField]
		private Sprite limitBreakStartSprtie = null;

		// level board.
		[SerializeField]
		private GameObject levelBoard = null;

		// appearal point board
		[SerializeField]
		private GameObject apBoard = null;

		// skill board.
		[SerializeField]
		private GameObject skillBoard = null;

		// need point label
		[SerializeField]
		private GameObject needPointLabel = null;

		// point num label.
		[SerializeField]
		private GameObject pointNumLabel = null;

		// moving offset y on limit break.
		[SerializeField]
		private float offsetY = 30;

		// rule show button.
		[SerializeField]
		private Button ruleButton = null;

		// button text image.
		[SerializeField]
		private Image ruleTextImage = null;

		// button lmit break text.
		[SerializeField]
		private Sprite limitBreakButtonSprite = null;

		// button evololution text.
		[SerializeField]
		private Sprite evolutionButtonSprite = null;

		// enhance rule prefab object parent.
		[SerializeField]
		private GameObject enhanceRuleDataRes = null;

		// enhance rule prefab.
		[SerializeField]
		private BaseRuleController enhanceRulePrefab = null;

		[SerializeField]
		private Image blockImage = null;

		#endregion UnityEditor Property

		#region Private Property

		// Is enable for evolution.
		private bool isEnableEvolution
		{
			get
			{
				// Both flags are set only in CheckEnableEvolution, so this stays false until the
				// info response has arrived, and the button click filter blocks execution before
				// then.
				return isEnoughMaterial && isEnoughFcPoint;
			}
		}

		// evolution card data.
		private CardOverAllData evolutionCardData;

		// evolution base card instance.
		private CardIconController evolutionBaseCard;

		// need material data.
		private EnhanceNeedData needMaterial = null;

		// skill description.
		private string skillDescription;

		// before evlution level.
		private int currentLevelNum;

		// after evolution level.
		private int afterLevelNum;

		// maximum level;
		private int maxLevel;

		// current ap.
		private int currentApNum;

		// after evolution ap.
		private int afterApNum;

		// list
		private List<EnhanceMaterialController> materialControllerList = new List<EnhanceMaterialController>();

		// busy flag.
		private bool isBusy = false;

		// is enough material.
		private bool isEnoughMaterial = false;

		// is enough evolution fp.
		private bool isEnoughFcPoint = false;

		// enhance rule controller.
		private BaseRuleController enhanceRule = null;

		// show rule data.
		private RuleData showRuleData = null;

		#endregion Private Property

		// text show for shortage.
		[SerializeField]
		private Text shortageText = null;

		// result window prefab.
		[SerializeField]
		private EnhanceResultConfirmController enhanceResultPrefs = null;

		// result animator manager prefab.
		[SerializeField]
		private EvolutionAnimatorController evolutionAnimatorPref = null;

		// need material instance.
		[SerializeField]
		private EnhanceMaterialController enhanceMaterialPrefab = null;

		/// <summary>
		/// All subscriptions are tied to this GameObject, so they end when the screen is destroyed.
		/// </summary>
		void Start()
		{
			// skill description.
			skillDetailButton.OnClickAsObservable().Subscribe(_ =>
			{
				PopupWindowManager.Open(skillDescription, null, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
			}).AddTo(gameObject);


			// enhance rule.
			ruleButton.OnClickAsObservable()
					  .Where(_ => enhanceRulePrefab != null)
					  .Subscribe(_ =>
					  {
					  	OpenEnhanceRule();
					  }).AddTo(gameObject);

			// evolution execution.
			evolutionButton.OnClickAsObservable()
						   .Where(_ => !isBusy && isEnableEvolution)
						   .Subscribe(_ =>
						   {
						   	// isBusy is set before the confirm popup so a second click cannot open
						   	// another popup. Cancel clears it here, and EvolutionExe clears it on
						   	// network or download failure.
						   	isBusy = true;
						   	string confirmMessage = GetConfirmText();
						   	PopupWindowManager.Open(confirmMessage,
						   						   () =>
						   						   {
						   							EvolutionExe();
						   						   },
						   						   () =>
						   						   {
						   							isBusy = false;
						   						   },
						   						   null,
						   						   PopupWindow.ButtonSpriteType.Selection,
						   						   PopupWindow.SizeType.Small);
						   }).AddTo(gameObject);
		}

		/// <summary>
		/// Init.
		/// </summary>
		public override void Init(Action finished = null)
		{
			// The data is wrapped in a new CardOverAllData, so this screen reads its own copy of
			// the selected card.
			evolutionCardData = new CardOverAllData(CardDataManager.Instance.EnhanceCard);

			// create evolution card.
			CreateEvolutionCard();

			// Limit break hides the skill board and shifts the layout. Every other enhance type
			// uses the evolution or personal layout.
			if (EnhanceTableController.EnhanceType == EnhanceType.CardLimiteBreak)
			{
				SetLimitBreakUI();
			}
			else
			{
				SetEvolutionOrPersonalUI();
			}

			// Sprites were swapped by the layout methods just above, so native size is applied
			// after them.
			ruleTextImage.SetNativeSize();
			evolutionButtonText.SetNativeSize();

			// set evolution info.
			NwCmdCardEvolutionInfo cmd = new NwCmdCardEvolutionInfo(evolutionBaseCard.CardId);
			cmd.SucceededEvent = data =>
			{
				SetNwEvolutionInfoData(data);
			};
			// base.Init runs whether the call succeeds or fails, so the menu finishes opening
			// either way. An error is only kept in networkError.
			NetworkManager.ExecCmd(cmd, err =>
			{
				if (err != null)
					networkError = err;

				base.Init(finished);
			});
		}

		// set limit break ui pattern.
		private void SetLimitBreakUI()
		{
			TitleSprite = limitBreakTitleSprite;

			ruleTextImage.sprite = limitBreakButtonSprite;

			// set button text.
			evolutionButtonText.sprite = limitBreakStartSprtie;

			// Limit break has no skill change, so the boards move by offsetY to close the gap.
			// Level and AP move down and the point labels move up. With offsetY 30, a board at y
			// 100 ends at 70.
			skillBoard.gameObject.SetActive(false);

			// level board.
			levelBoard.transform.localPosition = new Vector3(levelBoard.transform.localPosition.x,
															 levelBoard.transform.localPosition.y - offsetY,
															 levelBoard.transform.localPosition.z);

			// ap board.
			apBoard.transform.localPosition = new Vector3(apBoard.transform.localPosition.x,
														  apBoard.transform.localPosition.y - offsetY,
														  apBoard.transform.localPosition.z);


			// need sprite board.
			needPointLabel.transform.localPosition = new Vector3(needPointLabel.transform.localPosition.x,
																 needPointLabel.transform.localPosition.y + offsetY,
																 needPointLabel.transform.localPosition.z);


			// point num.
			pointNumLabel.transform.localPosition = new Vector3(pointNumLabel.transform.localPosition.x,
																pointNumLabel.transform.localPosition.y + offsetY,
																pointNumLabel.transform.localPosition.z);
		}

		// set evolution and personal ui pattern.
		private void SetEvolutionOrPersonalUI()
		{
			TitleSprite = evolutionTitleSprite;

			ruleTextImage.sprite = evolutionButtonSprite;

			skillBoard.gameObject.SetActive(true);

			// set sprite each evolution type.
			if (evolutionCardData.DetailData.EvolutionData.NextEvolutionType == CardDetailData.NextEvolutionType.Evolution)
			{
				// set button text.
				evolutionButtonText.sprite = evolutionStartSprtie;

				// descriptin sprite.
				skillDescriptionImage.sprite = evolutionDescription;
			}
			else
			{
				// set button text.
				evolutionButtonText.sprite = personalStartSprtie;

				skillDescriptionImage.sprite = personalDescription;
			}
			skillDescriptionImage.SetNativeSize();
		}

		// set evolution informatin.
		private void SetNwEvolutionInfoData(NwDataCardEvolutionInfo.OutParameter nwData)
		{
			// update user data.
			GameData.Instance.UserData.Set(nwData.user_data);

			// This must be built before CheckEnableEvolution, which reads needFp and materials.
			needMaterial = new EnhanceNeedData();
			needMaterial.Set(nwData.evolution_card_data.need_fan_club_point, nwData.evolution_card_data.material_list);

			// create enhance material.
			CreateEnhanceMaterial(needMaterial.materials);

			// check enable evolution.
			CheckEnableEvolution();

			// before level.
			currentLevelNum = evolutionCardData.Values.Level;

			// set level.
			currentLevel.SetSprite(currentLevelNum, false, false);

			// after level.
			afterLevelNum = nwData.evolution_card_data.level;

			// set level.
			evolutionLevel.SetSprite(afterLevelNum, false, false);

			// max level.
			maxLevel = nwData.evolution_card_data.max_level;

			// set max level.
			evolutionMaxLevel.SetSprite(nwData.evolution_card_data.max_level, false, false);

			// before evolution ap value.
			currentApNum = evolutionCardData.Values.AppealPoint;

			// set current evolution ap num.
			currentAp.SetSprite(currentApNum, false, false);

			// evolution ap nume.
			afterApNum = nwData.evolution_card_data.ap;

			// set evolution ap.
			evolutionAp.SetSprite(afterApNum, false, false);

			// skill.
			if (nwData.evolution_card_data.skill_data != null)
			{
				// An empty skill name is shown as "-". When skill_data is null, skillName keeps
				// its scene value and skillDescription keeps its previous value.
				if (!string.IsNullOrEmpty(nwData.evolution_card_data.skill_data.skill_name))
				{
					skillName.text = nwData.evolution_card_data.skill_data.skill_name;
				}
				else
				{
					skillName.text = "-";
				}

				// detail.
				skillDescription = nwData.evolution_card_data.skill_data.skill_description;
			}

			//　need point
			needPointNum.SetSprite(needMaterial.needFp, false, false);

			// have point.
			hasPointNum.SetSprite(GameData.Instance.UserData.FanClubPoint, false, false);
		}

		// create evolution card.
		private void CreateEvolutionCard()
		{
			// The icon is created inactive. Nothing in this file activates it.
			evolutionBaseCard = Instantiate(CardDataManager.Instance.CreateBaseCardIcon());
			evolutionBaseCard.gameObject.SetActive(false);
			evolutionBaseCard.transform.SetParent(cardRes.transform, false);

			// create card data.
			evolutionBaseCard.SetCardData(evolutionCardData, false, true);

			// show setting.
			evolutionBaseCard.ShowSetting(true, true, false, true);
		}

		// create enhance material icon.
		private void CreateEnhanceMaterial(EnhanceNeedData.EnhanceMaterial[] needMaterials)
		{
			// One icon per required material, kept in order in materialControllerList.
			// PlayAnimation pairs the textures by index with needMaterial.materials.
			int materialCount = needMaterials.Length;
			for (int i = 0; i < materialCount; i++)
			{
				EnhanceMaterialController clone = Instantiate(enhanceMaterialPrefab);
				clone.Set(Icon.IconType.Material,
						  needMaterials[i].materialId,
						  needMaterials[i].materialName,
						  needMaterials[i].possessionCount,
						  needMaterials[i].needCount,
						  new Vector2(110, 110));
				clone.transform.SetParent(materialRes.transform, false);

				materialControllerList.Add(clone);
			}
		}

		// verify material.
		private void CheckEnableEvolution()
		{
			// Fan-club points on hand must be at least the cost. Equal counts as enough.
			isEnoughFcPoint = (GameData.Instance.UserData.FanClubPoint) >= needMaterial.needFp;

			// Enough only when every material passes HasEnough. An empty material list therefore
			// counts as enough.
			isEnoughMaterial = needMaterial.materials.Where(x => x.HasEnough).Count() == needMaterial.materials.Length;

			// button interactiviy
			evolutionButton.interactable = isEnableEvolution;

			// The shortage text is shown only when evolution is disabled. SetShortageText may hide
			// it again when it has no matching format.
			if (!isEnableEvolution)
			{
				// shortage text.
				SetShortageText();

				shortageText.gameObject.SetActive(true);
			}
			else
			{
				shortageText.gameObject.SetActive(false);
			}
		}

		// request evolution execution.
		private void EvolutionExe()
		{
			// The next type is captured now, before the success handler updates card data, so the
			// animation gets the pre-request value.
			NwCmdCardEvolutionPlay cmd = new NwCmdCardEvolutionPlay(evolutionBaseCard.CardId,
																	evolutionCardData.Values.EvolutionType);
			CardOverAllData evolutionCard = null;

			var nextType = evolutionCardData.DetailData.EvolutionData.NextEvolutionType;

			cmd.SucceededEvent = data =>
			{
				// update user data.
				GameData.Instance.UserData.Set(data.user_data);

				// update base evolution card data.
				CardOverAllData baseEvolutionCard = CardDataManager.Instance.GetCardData(data.base_evolution_card_data.card_id);
				// set level.
				baseEvolutionCard.Values.Level = data.base_evolution_card_data.level;
				// set ap.
				baseEvolutionCard.Values.AppealPoint = data.base_evolution_card_data.ap;
				// set pile.
				baseEvolutionCard.Values.PileCount = data.base_evolution_card_data.pile_count;
				// A pile count of zero means no copies of the base card are left, so it is removed
				// from local card data.
				if (baseEvolutionCard.Values.PileCount == 0)
				{
					CardDataManager.Instance.ReMove(baseEvolutionCard);
				}

				// add evolution data.
				evolutionCard = CardDataManager.Instance.AddValueData(data.evolution_card_data);
				 
				// update deck data.
				if (data.evolution_card_data.deck_id_list != null && data.evolution_card_data.deck_id_list.Length > 0)
				{
					DeckDataManager.Instance.UpdateDeckEvolutionCard(data.evolution_card_data);
				}
			};
			// The success handler runs before this callback, so evolutionCard is filled in here
			// when err is null.
			NetworkManager.ExecCmd(cmd, err =>
			{
				if (err != null)
				{
					NwErrorProcess.Analyze(err);

					// Only failures clear isBusy. On success the screen stays busy until it is
					// left through PrevMenu.
					isBusy = false;
				}
				else
				{
					// load high resolution.
					CardDataManager.Instance.LoadNormalSprites(evolutionCard, isSucceed =>
																			  {
						// set active result.
						if (isSucceed)
						{
							// hide ui.
							SetActiveUI(false);

							// create result window.
							EvolutionAnimatorController controller = Instantiate(evolutionAnimatorPref);
							// The animator is parented under this screen, so it is destroyed when
							// the screen goes away. The null check in the close handler covers
							// that case.
							controller.transform.SetParent(gameObject.transform, false);

							// texture convert.
							Texture[] texture = materialControllerList.Select(x => x.GetIconTexture()).ToArray();

							controller.PlayAnimation(needMaterial.materials, texture, nextType, evolutionCard, () =>
							{
								// local method for result show.
								Action resultShow = () =>
								{
									// result instance.
									EnhanceResultConfirmController clone = Instantiate(enhanceResultPrefs);

									//result window title.
									string title = GetTitle();

									clone.Set(title,
											  currentLevelNum,
											  afterLevelNum,
											  maxLevel,
											  currentApNum,
											  afterApNum
											 );

									// open custom window.
									PopupWindowManager.OpenCustom(clone.gameObject,
																  () =>
																  {
											// change bg color.
											Menu.Instance.BackGroundController.gameObject.SetActive(true);
																	  // set delete event.
																	  outAnimeEndEvent += () =>
																  {
																  	// scene move.
																  	Menu.Instance.ChangeActiveCanvas(true);

																  // show home button.
																  Menu.Instance.SetHomeButton(true);

																  	// if not destroied, destroy result window.
																  	if (controller != null)
																  		Destroy(controller.gameObject);

																  // if has clone, destroy.
																  if (clone != null)
																  	Destroy(clone.gameObject);
																  };

																  // prev bgm.
																  BgmManager.Prev();

																  // show card list.
																  Menu.Instance.PrevMenu();
																  }, null, null, PopupWindow.ButtonSpriteType.Close);
								};

								// pile more than two, more message.
								if (evolutionCard.Values.PileCount > 1)
								{
									// show evolution pile many.
									PopupWindowManager.Open(TextManager.Get(TextType.CardEnhance.EvolutionPile), () =>
															{
										// result show
										resultShow();
									}, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
								}
								else
								{
									resultShow();
								}
							});
						}
						else
						{
							// busy end.
							isBusy = false;

							// download error.
							PopupWindowManager.Error(SystemErrorType.DownloadAsset, null, PopupWindow.SizeType.Small);
						}
					});
				}
			});
		}

		// open enhance rule.
		private void OpenEnhanceRule()
		{
			// The enhance type's hash code, which for an enum is its underlying integer, is the
			// index into the read-flag array. Saving happens only when the flag first changes.
			if (!UserDataLoader.SaveData.IsReadEnhanceRules[EnhanceTableController.EnhanceType.GetHashCode()])
			{
				UserDataLoader.SaveData.IsReadEnhanceRules[EnhanceTableController.EnhanceType.GetHashCode()] = true;
				UserDataLoader.Save();
			}

			// The rule view is created once and then reused. It is destroyed one frame after
			// IsClosed becomes true, and the field is cleared so the next open creates a new one.
			Action showRule = () =>
							{
								// if not has rule prefab, set.
								if (enhanceRule == null)
									enhanceRule = Instantiate(enhanceRulePrefab);

								enhanceRuleDataRes.gameObject.SetActive(true);

								enhanceRule.transform.SetParent(enhanceRuleDataRes.transform, false);
								enhanceRule.Create(showRuleData, blockImage);
								
								// enhance rule update.
								this.UpdateAsObservable().Where(unit => enhanceRule.IsClosed)
														 .Take(1)
														 .Subscribe(unit =>
														 {
															// disable enhance rule.
															Destroy(enhanceRule.gameObject);

															// remove instance.
															enhanceRule = null;
														 }).AddTo(gameObject);
							};

			// if rule data, show.
			if (showRuleData != null)
			{
				showRule();
			}
			else
			{
				// Only evolution and limit break have a rule asset. Any other type returns without
				// showing anything.
				string assetName = string.Empty;
				switch (EnhanceTableController.EnhanceType)
				{
					case EnhanceType.CardEvolution:
						assetName = string.Format(GameMaster.GetData<AssetName>().MenuRuleFormat,
												  MenuRule.MenuRule.Evolution.ToString());
						break;
					case EnhanceType.CardLimiteBreak:
						assetName = string.Format(GameMaster.GetData<AssetName>().MenuRuleFormat,
												  MenuRule.MenuRule.LimitBreak.ToString());
						break;
					default:
						return;
				}

				// A null result is ignored, so the load is retried on the next click.
				LoaderManager.LoadData<RuleData>(assetName, (string assetPath, RuleData ruleData) =>
				{
					if (ruleData != null)
					{
						showRuleData = ruleData;

						showRule();
					}
				});
			}
		}

		// get confirmation text.
		private string GetConfirmText()
		{
			// An unmatched type or next-evolution type returns an empty string, and the popup then
			// opens with no message.
			string result = string.Empty;
			if (EnhanceTableController.EnhanceType == EnhanceType.CardEvolution)
			{
				if (evolutionCardData.DetailData.EvolutionData.NextEvolutionType == CardDetailData.NextEvolutionType.Evolution)
				{
					result = TextManager.Get(TextType.CardEvolution.EvolutionConfirm);
				}
				else if (evolutionCardData.DetailData.EvolutionData.NextEvolutionType == CardDetailData.NextEvolutionType.Personal)
				{
					result = TextManager.Get(TextType.CardEvolution.PersonalConfirm);
				}
			}
			else if (EnhanceTableController.EnhanceType == EnhanceType.CardLimiteBreak)
			{
				result = TextManager.Get(TextType.CardLimitBreak.Confirm);
			}
			return result;
		}

		// set shortage message.
		private void SetShortageText()
		{
			// The list order matches the format placeholders: the fan-club point reason goes
			// first, then the material reason.
			List<string> shortageList = new List<string>();

			if (!isEnoughFcPoint)
			{
				shortageList.Add(TextManager.Get(TextType.CardEvolution.ShotageFP));
			}

			if (!isEnoughMaterial)
			{
				shortageList.Add(TextManager.Get(TextType.CardEvolution.ShotageMaterial));
			}

			int shortageCount = shortageList.Count;

			string shortage = TextManager.Get(TextType.CardEvolution.Shortage);

			string reasonFormat = string.Empty;
			// The format is chosen by the number of reasons, one or two. With zero reasons no
			// format is found and the text is hidden.
			switch (shortageCount)
			{
				case 1:
					reasonFormat = TextManager.Get(TextType.CardEvolution.ReasonFormat);
					break;
				case 2:
					reasonFormat = TextManager.Get(TextType.CardEvolution.ReasonsFormat2);
					break;
			}

			if (string.IsNullOrEmpty(reasonFormat))
			{
				shortageText.gameObject.SetActive(false);
				return;
			}

			string reason = string.Format(reasonFormat, shortageList.ToArray());

			shortageText.text = string.Format(shortage, reason);
		}

		// get title.
		private string GetTitle()
		{
			string result = string.Empty;
			// Any next type other than Evolution or Personal gets the limit-break title.
			if (evolutionCardData.DetailData.EvolutionData.NextEvolutionType == CardDetailData.NextEvolutionType.Evolution)
			{
				result = TextManager.Get(TextType.CardEnhance.EvolutionResultTitle);
			}
			else if (evolutionCardData.DetailData.EvolutionData.NextEvolutionType == CardDetailData.NextEvolutionType.Personal)
			{
				result = TextManager.Get(TextType.CardEnhance.PersonalResultTitle);
			}
			else
			{
				result = TextManager.Get(TextType.CardEnhance.LimitBreakResultTitle);
			}

			return result;
		}

		// set up.
		private void SetActiveUI(bool isActive, Sprite titleSprite = null)
		{
			// bg setting.
			Menu.Instance.ChangeActiveCanvas(isActive);

			// A null title sprite is passed when hiding the UI for the animation.
			Menu.Instance.SetHomeButton(isActive);
			Menu.Instance.SetTitleSprite(titleSprite);
			uiCanvas.gameObject.SetActive(isActive);
			ruleCanvas.gameObject.SetActive(isActive);
		}

		// clone destroy.
		private void Destroy()
		{
			// destroy.
			if (evolutionBaseCard != null)
				Destroy(evolutionBaseCard.gameObject);

			// This hides MonoBehaviour.Destroy through overloading by parameter count. It is a
			// private method with no parameters, and the shown code never calls it.
			evolutionBaseCard = null;
		}
	}
}
