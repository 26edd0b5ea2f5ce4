/*
 * Runs the card-acquisition sequence: after PlayAnimation stores the cards, a first click starts
 * it, and each card plays cardGetAnimator from Start through its finish state. Shared fields carry
 * the progress: showIndex picks the current card and showCount counts cards left. Every change of
 * showIndex triggers that card's playback through an ObserveEveryValueChanged stream. A tap jumps
 * the current card to its end and advances after waitTime; the skip button jumps ahead to the next
 * new card or the last premium card. When showCount reaches 0 the update stream completes and the
 * finished callback runs.
 */
using System.Linq;
using AnimatorExtension;
using CRI.Adx2;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 
/// カード獲得演出のコントローラ
/// 
/// </summary>
[RequireComponent(typeof(GachaSoundHelper))]
public class CardGetAnimationController : MonoBehaviour
{
	/// <summary>
	/// 
	/// カード獲得の状況
	/// 
	/// </summary>
	public enum CardGetSituation
	{
		NormalGacha,
		PremiumGacha,
		LimitedTimeGacha,
		RegistCard,
		SpecialPresent,
	}
	CardGetSituation GetSituation { get; set; }
	[SerializeField] float waitTime = 1.5f;
	[SerializeField] Animator cardGetAnimator;
	[SerializeField] GachaSoundHelper soundHelper;
	[SerializeField] SlotEffectController slotEffcter;
	/// <summary>
	/// 
	/// 新規カード獲得時に出るやつのプレハブ
	/// 
	/// </summary>
	[SerializeField] GameObject newIconPref;
	/// <summary>
	/// 特別演出用のアニメーション
	/// </summary>
	[SerializeField] Animator optionalAnimationPref;

	/// <summary>
	/// 獲得したアイテム
	/// </summary>
	[SerializeField] RawImage showGetFrontCard;
	/// <summary>
	/// 
	/// 獲得したアイテムの裏面
	/// 
	/// </summary>
	[SerializeField] RawImage showGetBackCard;

	[SerializeField] Image tapImage;

	[SerializeField] Sprite tapPremiumSprite;

	[SerializeField] Image tapTextImage;
	[SerializeField] Sprite tapPremiumTextSprite;

	[SerializeField] Image brandLogo;
	[SerializeField] Sprite brandNoneLogo;
	[SerializeField] Image categoryLogo;
	/// <summary>
	/// Read with category minus one in SettingAnimation, so category 1 uses element 0.
	/// </summary>
	[SerializeField, Header("[0:Accse 1:Tops 2:Tops&Bottoms 3:Bottoms 4:Shoes]")]
	Sprite[] categorySprites;

	/// <summary>
	/// Tinted from spotLightColors by genre minus one, floored at index 0.
	/// </summary>
	[SerializeField] Image spotLight;
	/// <summary>
	/// 
	/// スポットライトの色、カードのジャンルに応じて色が変わる
	/// 
	/// </summary>
	[SerializeField, Header("[0:Pops 1:Dance 2:Melody 3:Rock]")]
	Color[] spotLightColors;

	/// <summary>
	/// レアリティテキスト
	/// </summary>
	[SerializeField] Image[] rarityTextImages;
	/// <summary>
	/// Read with RarityId minus one; every image in rarityTextImages gets the same sprite.
	/// </summary>
	[SerializeField] Sprite[] rarityTextSprites;

	[SerializeField] Button skipButton;
	GetCardData[] getCards;
	GetCardData currentCard;
	/// <summary>
	/// 演出する対象の数
	/// </summary>
	int maxShowCount;
	/// <summary>
	/// 
	/// 表示用カウント
	/// 
	/// </summary>
	int showCount;
	bool isStart;
	bool isSkip;
	bool isAllSkip;
	/// <summary>
	/// Starting at -1 makes the first PrepareNextAnimation skip the remaining-count update and land
	/// on index 0.
	/// </summary>
	int showIndex = -1;
	bool isPlayingOptionalAnim = false;
	GameObject newIcon;
	/// <summary>
	/// SettingAnimation sets this to the rarity's finish state; completion checks and SingleSkip
	/// use it.
	/// </summary>
	string endStateName = string.Empty;
	bool IsJustOne { get => getCards.Length == 1; }
	/// <summary>
	/// Only premium or limited-time draws with more than one card count; a 10-card premium draw
	/// swaps in the premium tap sprites.
	/// </summary>
	bool IsPremiumTen => (GetSituation == CardGetSituation.PremiumGacha || GetSituation == CardGetSituation.LimitedTimeGacha) && getCards.Length > 1;
	/// <summary>
	/// With 10 cards this holds only while showIndex is 9.
	/// </summary>
	bool IsPremiumJustLast => (GetSituation == CardGetSituation.PremiumGacha || GetSituation == CardGetSituation.LimitedTimeGacha) && !IsJustOne && showIndex == getCards.Length - 1;

	/// <summary>
	/// カード獲得演出を開始する
	/// </summary>
	/// <param name="situation"></param>
	/// <param name="cards"></param>
	/// <param name="finished"></param>
	public void PlayAnimation(CardGetSituation situation, GetCardData[] cards, System.Action finished = null)
	{
		GetSituation = situation;
		getCards = cards;
		if (IsPremiumTen)
		{
			tapImage.sprite = tapPremiumSprite;
			tapTextImage.sprite = tapPremiumTextSprite;
		}

		BgmManager.Change(BgmType.BGM_Gacha_Animation);

		var isEndAnime = false;
		// Before start, a mouse release begins the sequence. After start, the skip button is shown
		// unless a special animation is playing or all-skip was chosen. Completion through
		// TakeWhile runs the handler below.
		this.UpdateAsObservable().TakeWhile(_ => !isEndAnime).Subscribe(_ =>
		{
			if (!isStart)
			{
				if (Input.GetMouseButtonUp(0))
				{
					if (!isEndAnime)
					{
						StartAnimation(getCards.Length);
					}
				}
			}
			else
			{
				if (!isAllSkip)
				{
					// 特別演出の再生中はスキップボタンを非表示にする

					if (isPlayingOptionalAnim)
					{
						skipButton.gameObject.SetActive(false);
					}
					else
					{
						skipButton.gameObject.SetActive(true);
					}
				}
			}

			// すべての演出が終わったら終了
			if (isStart && showCount == 0)
			{
				isStart = false;
				isEndAnime = true;
			}
		},
		// コールバック
		() => {
			// The voice line plays only when a finished callback was supplied.
			if (finished != null)
			{
				if (SingletonMonoBehaviour<CriSoundManager>.Instance != null)
				{
					SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundVoice.vo_runway_023_a);
				}
				finished();
			}
		}).AddTo(gameObject);

		// Blocks the tap-to-skip stream while the all-skip reset is still returning the animator
		// to Idle.
		bool isInitForAllSkip = false;

		skipButton
		.OnPointerDownAsObservable()
		.Where(_ => isStart && !isAllSkip && !isPlayingOptionalAnim)
		.Subscribe(_ =>
		{
			skipButton.gameObject.SetActive(false);
			isAllSkip = true;
			// A pending single-skip timer will call PrepareNextAnimation with isAllSkip now true,
			// so that call does the jump ahead.
			if (isSkip)
			{
				// skip中なのでなにもしない
				return;
			}

			isInitForAllSkip = true;
			// 通常カードの場合、位置、演出をリセットしてからスキップする
			if (!currentCard.IsNewToGet && !IsPremiumJustLast && !IsJustOne)
			{
				InitStartAnim(() => {
					PrepareNextAnimation();
					isInitForAllSkip = false;
				});
			}
			else
			{
				SingleSkip();
				isInitForAllSkip = false;
			}
		}).AddTo(gameObject);

		// A click during a card's playback jumps it to its end. The click is ignored while a skip,
		// a special animation or an all-skip reset is in progress.
		this.LateUpdateAsObservable()
		.Where(_ => isStart && Input.GetMouseButtonDown(0) && !isSkip && !isPlayingOptionalAnim && !isInitForAllSkip)
		.Subscribe(_ => {
			SingleSkip();
		})
		.AddTo(gameObject);


		/*
			順番にカード演出を流しているシーケンスのトリガー
			表示しようとしているインデックスが、獲得カード数より小さいこと
		*/
		this.ObserveEveryValueChanged(_ => showIndex)
		.TakeWhile(cnt => !isEndAnime)
		.Where(cnt => isStart && getCards.Length > showIndex)
		.Subscribe(anim => {
			// Clears the skip flag so taps apply to the newly started card.
			isSkip = false;

			if (newIcon != null)
			{
				newIcon.gameObject.SetActive(false);
			}

			// プレミアムガチャ10回目でURなどレアカードが出た場合は特別演出に差し替える
			if (IsPremiumJustLast && currentCard.CardData.Values.Rare >= Card.Rarity.SuperRare.GetHashCode() ||
				currentCard.AnimationPrefab != null)
			{
				PlayAnimationWithOptionalAnim();
			}
			else
			{
				PlayAnimation(currentCard, currentCard.IsNewToGet);
			}
		}).AddTo(gameObject);
	}

	// リストを用意して、 Index を表示件数分進めて、
	// ひとつ演出をスタートさせる
	void StartAnimation(int cardNum)
	{
		// 表示枚数分の演出をするのでここで決定しておく
		showCount = cardNum;
		maxShowCount = cardNum;

		// With showIndex at -1 this loads card 0. The watcher samples showIndex once per frame, so
		// it sees the new index after isStart is set below.
		PrepareNextAnimation();

		// この時点で一連のアクションが始まるので、再生スタート扱い
		isStart = true;

		cardGetAnimator.enabled = true;
		bool isUsingAnimationPrefab = currentCard.AnimationPrefab != null;
		// The skip button stays hidden when the first card brings its own animation prefab.
		skipButton.gameObject.SetActive(!isUsingAnimationPrefab);
	}

	/// <summary>
	/// 一つ獲得演出を進めるとき
	/// </summary>
	void PrepareNextAnimation()
	{
		// With 10 cards, after index 3 showCount becomes 10-3-1 = 6 and showIndex becomes 10-6 =
		// 4. After index 9, showCount is 0 and the method returns with the index unchanged, which
		// ends the sequence.
		if(showIndex >= 0)
		{
			showCount = maxShowCount - showIndex - 1;
			if (0 >= showCount)
			{
				return;
			}
		}

		// 表示するカードを取ってきて、出力の準備
		showIndex = maxShowCount - showCount;
		currentCard = getCards[showIndex];

		// 全スキップ中は新規カードかプレミアムガチャの最後のカードまで飛ばす
		if (isAllSkip){
			// IsPremiumJustLast reads showIndex, so it turns true when the scan reaches the last
			// card of a multi-card premium draw.
			bool isFinish = false;
			for (int i = showIndex; i < getCards.Length; i++)
			{
				showIndex = i;

				if (getCards[showIndex].IsNewToGet
					|| IsPremiumJustLast)
				{
					currentCard = getCards[showIndex];
					isFinish = true;
					break;
				}
			}

			// 表示すべきカードがなければ終了
			if (!isFinish)
			{
				showIndex = getCards.Length;
				showCount = 0;
			}
		}

	}

	/// <summary>
	/// 
	/// 獲得演出の本当の中身
	/// カードを手に入れた演出
	/// 
	/// </summary>
	void PlayAnimation(GetCardData getCard, bool isNew = false)
	{
		// Sound and slot effects are pointed at this card before the animator starts.
		soundHelper.CurrentCard = getCard.CardData;
		slotEffcter.CurrentCard = getCard.CardData;
		SettingAnimation(getCard.CardData);
		// 演出の始まり
		cardGetAnimator.Play(startState, 0, 0f);

		// 新規獲得かを判定してアイコン再生する
		if (isNew)
		{
			// The new-card icon is created once and reused; it appears when the animator enters
			// the finish state.
			this.UpdateAsObservable().Where(_ => cardGetAnimator.GetCurrentAnimatorStateInfo(0).IsName(endStateName)).Take(1)
			.Subscribe(_ => {
				if (newIcon == null)
				{
					newIcon = Instantiate(newIconPref);
					newIcon.gameObject.transform.SetParent(showGetBackCard.gameObject.transform, false);
				}
				newIcon.gameObject.SetActive(true);
			}).AddTo(gameObject);
		}

		// Advances once the finish state has played through (normalizedTime ≥ 1). If a tap set
		// isSkip, SingleSkip's timer advances instead, so the step is not taken twice.
		this.UpdateAsObservable().Where(_ =>
		{
			var state = cardGetAnimator.GetCurrentAnimatorStateInfo(0);
			return state.IsName(endStateName) && cardGetAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
		
		}).Take(1)
		.Subscribe(_ => {
			if (!isSkip)
			{
				PrepareNextAnimation();
			}
		}).AddTo(gameObject);
	}

	/// <summary>
	/// 特別演出を再生してから獲得演出を再生する
	/// </summary>
	void PlayAnimationWithOptionalAnim()
	{
		// The flag hides the skip button and blocks taps until the special animation is destroyed.
		isPlayingOptionalAnim = true;
		InitStartAnim(() => {
			// A card's own prefab takes priority over the shared optionalAnimationPref.
			Animator animator = currentCard.AnimationPrefab == null
				? Instantiate(optionalAnimationPref)
				: Instantiate(currentCard.AnimationPrefab).GetComponent<Animator>();
			animator.transform.SetParent(gameObject.transform, false);
			// 特別演出が終わったら、獲得演出を再生する
			StartCoroutine(animator.Play(definiteState,
				() => {
					Destroy(animator.gameObject);
					isPlayingOptionalAnim = false;
					PlayAnimation(currentCard, currentCard.IsNewToGet); }, 0, 0f, 1f));
		});
	}

	/// <summary>
	/// 演出データを設定する
	/// </summary>
	/// <param name="card"></param>
	void SettingAnimation(CardOverAllData card)
	{
		// ノーマル以外のとき裏表を逆にする
		showGetFrontCard.texture = card.Values.Rare - Card.Rarity.Normal.GetHashCode() == 0 ? card.Resource.NormalTexs.FrontTex : card.Resource.NormalTexs.BackTex;
		showGetBackCard.texture = card.Values.Rare - Card.Rarity.Normal.GetHashCode() == 0 ? card.Resource.NormalTexs.BackTex : card.Resource.NormalTexs.FrontTex;
		// Brand 0 or below, or past BrandDataCount (brand 5 with 4 entries gives 4 ≥ 4), falls
		// back to brandNoneLogo.
		brandLogo.sprite = card.Values.Brand <= 0 || card.Values.Brand - 1 >= SingletonClass<BrandDataManager>.Instance.BrandDataCount ?
			this.brandNoneLogo : SingletonClass<BrandDataManager>.Instance.GetBrandData(card.Values.Brand).MonitorLogo;
		categoryLogo.sprite = categorySprites[card.Values.Category - 1];

		// Genre 1 or below maps to index 0; genre 3 maps to 2.
		var index = 0 < card.Values.Genre - 1 ? card.Values.Genre - 1 : 0; // 1 より小さい場合は 0
		spotLight.color = spotLightColors[index];

		foreach (var image in rarityTextImages)
		{
			image.sprite = rarityTextSprites[card.RarityId - 1];
		}

		// SuperRare and above set IsUR and end on Finish_UR; lower rarities end on Finish.
		if (card.Values.Rare >= Card.Rarity.SuperRare.GetHashCode())
		{
			cardGetAnimator.SetBool(animParamIsSR, true);
			endStateName = endURState;
		}
		else
		{
			cardGetAnimator.SetBool(animParamIsSR, false);
			endStateName = endState;
		}
	}

	void InitStartAnim(System.Action finished)
	{
		// Plays Idle from time 0 and invokes finished through the Animator extension coroutine.
		StartCoroutine(cardGetAnimator.Play(idleState, finished, 0, 0f, 0f));
	}

	void SingleSkip()
	{
		isSkip = true;
		// Normalized time 1 jumps to the finish state's last frame.
		cardGetAnimator.Play(endStateName, 0, 1);
		brandLogo.sprite = currentCard.CardData.Values.Brand <= 0 || currentCard.CardData.Values.Brand - 1 >= SingletonClass<BrandDataManager>.Instance.BrandDataCount ?
			this.brandNoneLogo : SingletonClass<BrandDataManager>.Instance.GetBrandData(currentCard.CardData.Values.Brand).MonitorLogo;

		WaitInterval();
		// Stops any sound source held by CardDataManager.
		if (SingletonClass<CardDataManager>.Instance.AtomSource != null)
		{
			SingletonClass<CardDataManager>.Instance.AtomSource.Stop();
		}

	}

	void WaitInterval()
	{
		// Fires once after waitTime seconds (1.5 by default) and advances to the next card.
		Observable.Interval(System.TimeSpan.FromSeconds(waitTime)).Take(1).Subscribe(
		time => {
			PrepareNextAnimation();
		}).AddTo(gameObject);
	}

	#region StateMachine条件と再生に使うストリング

	const string startState = "Start";
	const string idleState = "Idle";
	const string endState = "Finish";
	const string endURState = "Finish_UR";
	const string definiteState = "Definite";
	const string animParamIsSR = "IsUR";

	#endregion
}
