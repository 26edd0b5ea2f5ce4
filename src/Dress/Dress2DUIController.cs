/*
 * Drives the 2D screen of a dress battle between the player and an opponent: names, decks,
 * battle-point counters, bonus popups, fill gauges, style and secret labels, and the choice of
 * result animation. Awake builds a hash for every DressAnimation value and starts an async load of
 * the label asset into labelsData. Init then fills the screen and wires the skip button, which
 * only takes effect after SetStartFlag(true). GaugeUp waits a delay that depends on the animation
 * type, then moves both gauges a little each frame over requireTime and raises IsReflected when
 * done. The shared skip flag cancels both the pending start and a running gauge animation.
 */
using VELBEVEX.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Dress
{
    public class Dress2DUIController : MonoBehaviour
    {
        /// <summary>
        /// The four delay fields are read only through GetDelayTime, which maps card, style, theme
        /// and matching animations to them; any other animation type waits zero seconds.
        /// </summary>
        [SerializeField]
        private float cardShowDelaySecs = 0.3f;

        [SerializeField]
        private float styleDelaySecs = 0.3f;

        [SerializeField]
        private float themeDelaySecs = 0.3f;

        [SerializeField]
        private float matchDelaySecs = 0.3f;

        [SerializeField]
        private Button skipButton = null;

        [SerializeField]
        private Text title = null;

        [SerializeField]
        private UnitDeckController myDeckControler = null;

        [SerializeField]
        private UnitDeckController opponentDeckControler = null;

        [SerializeField]
        private Text userName = null;

        [SerializeField]
        private Text opponentName = null;

        [SerializeField]
        private Image myGauge = null;

        [SerializeField]
        private Image opponentGauge = null;

        [SerializeField]
        private Animator dressAnimator = null;

        /// <summary>
        /// Seconds a GaugeUp animation takes to go from the current fill to the target. At 0, the
        /// TakeWhile check fails on the first frame, so the gauges are not moved and IsReflected
        /// stays false.
        /// </summary>
        [SerializeField]
        private float requireTime = 0f;

        /// <summary>
        /// Objects switched off by HideForResult; this class never switches them back on.
        /// </summary>
        [SerializeField]
        private GameObject[] resultExcludes = null;

        /// <summary>
        /// Receives both players' data and the style ids in Init, and the current bonus state
        /// through SetBonusState.
        /// </summary>
        [SerializeField]
        private DressBattleAnimationEvent animationEvent = null;

        [SerializeField]
        private NumberSpriteController myBattlePoint = null;

        [SerializeField]
        private NumberSpriteController opponentBattlePoint = null;

        /// <summary>
        /// Set once in Init from getCoordPoint, with no count-up animation.
        /// </summary>
        [SerializeField]
        private NumberSpriteController resultBattlePoint = null;

        /// <summary>
        /// GaugeUp picks the style or the theme controller of each side, depending on the animation
        /// type.
        /// </summary>
        [SerializeField]
        private NumberSpriteController myStyleBonusPoint = null;

        [SerializeField]
        private NumberSpriteController opponentStyleBonusPoint = null;

        [SerializeField]
        private NumberSpriteController myThemeBonusPoint = null;

        [SerializeField]
        private NumberSpriteController opponentThemeBonusPoint = null;

        /// <summary>
        /// Shown together with the matching bonus counter, only when that side's added point is
        /// non-zero.
        /// </summary>
        [SerializeField]
        private GameObject myStyleParticle = null;

        [SerializeField]
        private GameObject opponentStyleParticle = null;

        [SerializeField]
        private GameObject myThemeParticle = null;

        [SerializeField]
        private GameObject opponentThemeParticle = null;

        /// <summary>
        /// The label images are hidden by clearing the sprite and setting a fully transparent
        /// color, and shown again by setting a sprite with opaque white.
        /// </summary>
        [SerializeField]
        private Image leftStyleLabel = null;

        [SerializeField]
        private Image rightStyleLabel = null;

        [SerializeField]
        private Image leftThemeLabel = null;

        [SerializeField]
        private Image rightThemeLabel = null;

        /// <summary>
        /// Turned on at most once, by the skip button subscription made in Init. Nothing in this
        /// class turns it off again.
        /// </summary>
        private bool isSkip;

        private bool isStart;
        /// <summary>
        /// Stays null until the load callback from Awake runs with a non-null asset. The label
        /// methods index into it, so they need that load to have finished.
        /// </summary>
        private DressLabels labelsData;

        /// <summary>
        /// True only when both deck controllers report ready.
        /// </summary>
        public bool IsReady
        {
            get
            {
                return myDeckControler.IsReady && opponentDeckControler.IsReady;
            }
        }

        public bool IsSkip { get { return isSkip; } }

        /// <summary>
        /// Set to false at the start of each GaugeUp and to true on the frame the gauge animation
        /// reaches requireTime. It is not set if the animation is skipped.
        /// </summary>
        public bool IsReflected { get; private set; }

        public Animator DressAnimator
        {
            get { return dressAnimator; }
        }

        public Dictionary<DressAnimation, int> AnimationHashList { get; private set; }

        private void Awake()
        {
            // Enum.GetValues yields every declared value, so each DressAnimation gets an entry.
            var values = Enum.GetValues(typeof(DressAnimation)).Cast<DressAnimation>().ToArray();

            AnimationHashList = new Dictionary<DressAnimation, int>();

            foreach (var val in values)
            {
                // The hash is taken from the enum name, so each name has to match a name in the
                // animator for the hash to be useful.
                AnimationHashList.Add(val, Animator.StringToHash(val.ToString()));
            }
            string assetPath;
            // エラーが表示されても、ダミー表示を抑えるためにロードする
            if (!NetworkSetting.IsNetworkConnection)
            {
                // When not connected, the configured path is used twice around a slash, so a path
                // "P" becomes "P/P".
                assetPath = string.Format("{0}/{0}", GameMaster.GetData<AssetName>().DressLabelPath);
            }
            else
            {
                assetPath = GameMaster.GetData<AssetName>().DressLabelPath;
            }

            // A null asset leaves labelsData as it was, so a failed load leaves it null.
            LoaderManager.LoadData<DressLabels>(assetPath, (string AssetName, DressLabels asset) =>{
                if (asset != null)
                {
                    labelsData = asset;
                }
            });

        }

        /// <summary>
        /// Each call adds another skip subscription, so this is meant to run once per screen.
        /// </summary>
        public void Init(string title, int getCoordPoint, DressUnitData myInfo, DressUnitData opponentInfo, int style1Id, int style2Id, string styleIds)
        {
            this.title.text = title;
            userName.text = myInfo.UserData.UserName;
            myDeckControler.Init(myInfo.DeckCards);
            resultBattlePoint.SetSprite(getCoordPoint, false, false);
            opponentName.text = opponentInfo.UserData.UserName;
            opponentDeckControler.Init(opponentInfo.DeckCards);

            animationEvent.Set(myInfo, opponentInfo, style1Id, style2Id, styleIds);

            // Clicks before SetStartFlag(true) are filtered out before Take(1) and do not use it
            // up. The first accepted click flips isSkip from false to true and ends the
            // subscription. AddTo ties its disposal to this GameObject.
            skipButton.OnClickAsObservable().Where(_ => !isSkip && isStart)
                .Take(1)
                .Subscribe(_ => isSkip = !isSkip)
                .AddTo(gameObject);
        }

        public void SetStartFlag(bool isStart)
        {
            this.isStart = isStart;
        }

        public void SetBonusState(BattleBonusState currentState)
        {
            animationEvent.CurrentState = currentState;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ShowSkipButton()
        {
            skipButton.gameObject.SetActive(true);
        }

        public void HideSkipButton()
        {
            skipButton.gameObject.SetActive(false);
        }

        public void ShowCards()
        {
            myDeckControler.gameObject.SetActive(true);
            opponentDeckControler.gameObject.SetActive(true);
        }

        public void HideCards()
        {
            myDeckControler.gameObject.SetActive(false);
            opponentDeckControler.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets the gauge.
        /// </summary>
        /// <param name="myCurrentPoint">My current point.</param>
        /// <param name="opponentCurrentPoint">Opponent current point.</param>
        /// <param name="myVal">My value. plz 0 to 1</param>
        /// <param name="opponentVal">Opponent value. plz 0 to 1</param>
        /// <param name="userAddPoint">My bonus point.</param>
        /// <param name="opponentAddPoint">Opponent bonus point.</param>
        /// <param name="animType">Animation type.</param>
        public void GaugeUp(int myCurrentPoint, int opponentCurrentPoint, float myVal, float opponentVal, int userAddPoint, int opponentAddPoint, DressAnimation animType)
        {
            // Bonus counters and particles are updated only for style and theme animations. Other
            // animation types leave them as they are.
            if (animType == DressAnimation.DB_Style || animType == DressAnimation.DB_Theme)
            {
                var isStyle = animType == DressAnimation.DB_Style;
                var myStyleBonus = isStyle ? myStyleBonusPoint : myThemeBonusPoint;
                var myParticle = isStyle ? myStyleParticle : myThemeParticle;
                // A zero added point hides that side's counter and particle but still writes the
                // zero into the counter.
                var isMyBonus = userAddPoint != 0;
                myStyleBonus.SetSprite(userAddPoint, false, false);
                myStyleBonus.gameObject.SetActive(isMyBonus);
                myParticle.SetActive(isMyBonus);
                var opponentStyleBonus = isStyle ? opponentStyleBonusPoint : opponentThemeBonusPoint;
                var opponentParticle = isStyle ? opponentStyleParticle : opponentThemeParticle;
                var isOpponentBonus = opponentAddPoint != 0;
                opponentStyleBonus.SetSprite(opponentAddPoint, false, false);
                opponentStyleBonus.gameObject.SetActive(isOpponentBonus);
                opponentParticle.SetActive(isOpponentBonus);
            }

            var delay = GetDelayTime(animType);

            // Reset here so a caller that polls IsReflected waits for this call's animation, not
            // an earlier one.
            IsReflected = false;

            float elapsedTime = 0f;
            // The start fills are captured when GaugeUp is called, not when the timer fires.
            var startMyFillAmount = myGauge.fillAmount;
            var startOpponentFillAmount = opponentGauge.fillAmount;

            // The timer fires once after the delay. If skip was pressed by then, the gauges and
            // the point counters are not touched at all.
            Observable.Timer(TimeSpan.FromSeconds(delay))
                .Where(_ => !IsSkip)
                .Subscribe(_ =>
                {
                    this.UpdateAsObservable()
                        .TakeWhile(__ => requireTime > elapsedTime && !IsSkip)
                        .Subscribe(__ =>
                        {
                            elapsedTime += Time.deltaTime;

                            // Clamping makes the last rate exactly 1, so the gauges land on the
                            // targets. Example: start 0.2, target 0.8, requireTime 1; after 0.5 s
                            // the rate is 0.5 and the fill is 0.5, and at the end it is 0.8.
                            if (elapsedTime >= requireTime)
                            {
                                elapsedTime = requireTime;
                                IsReflected = true;
                            }

                            var rate = elapsedTime / requireTime;

                            myGauge.fillAmount = Mathf.Lerp(startMyFillAmount, myVal, rate);
                            opponentGauge.fillAmount = Mathf.Lerp(startOpponentFillAmount, opponentVal, rate);
                        })
                        .AddTo(gameObject);

                    // The counters start in the same callback that subscribes to the frame
                    // updates, so they count up alongside the gauges, not after them.
                    myBattlePoint.CountUp(myCurrentPoint, false, false);
                    opponentBattlePoint.CountUp(opponentCurrentPoint, false, false);
                });
        }

        private float GetDelayTime(DressAnimation animType)
        {
            float delay = 0f;

            switch (animType)
            {
                case DressAnimation.DB_Card:
                    delay = cardShowDelaySecs;
                    break;
                case DressAnimation.DB_Style:
                    delay = styleDelaySecs;
                    break;
                case DressAnimation.DB_Theme:
                    delay = themeDelaySecs;
                    break;
                case DressAnimation.DB_Matching:
                    delay = matchDelaySecs;
                    break;
                default:
                    break;
            }

            return delay;
        }

        /// <summary>
        /// A style id of 0 or below hides that side's label; a positive id picks from StyleLabels.
        /// </summary>
        public void SetStyleLabel(int leftStyleId, int rightStyleId)
        {
            if (0 >= leftStyleId)
            {
                leftStyleLabel.sprite = null;
                leftStyleLabel.color = new Color(0f,0f,0f,0f);
            }
            else
            {
                // Style ids are 1-based here: id 1 maps to StyleLabels[0]. An id of 0 or below
                // clears the label.
                leftStyleLabel.sprite = labelsData.StyleLabels[leftStyleId - 1];
                leftStyleLabel.color = new Color(1f,1f,1f,1f);
            }

            // The right side uses the same 1-based rule as the left: for example, id 3 shows
            // StyleLabels[2].
            if (0 >= rightStyleId)
            {
                rightStyleLabel.sprite = null;
                rightStyleLabel.color = new Color(0f,0f,0f,0f);
            }
            else
            {
                rightStyleLabel.sprite = labelsData.StyleLabels[rightStyleId - 1];
                rightStyleLabel.color = new Color(1f,1f,1f,1f);
            }

        }

        /// <summary>
        /// Only the style labels or only the theme labels change, chosen by secretType. The sprite
        /// comes from SecretLabels at the numeric value of secretType, so that array has to line up
        /// with the enum.
        /// </summary>
        public void SetSecretLabel(bool leftShow, bool rightShow, SecretType secretType)
        {
            if (secretType == SecretType.Style)
            {
                if (!leftShow)
                {
                    leftStyleLabel.sprite = null;
                    leftStyleLabel.color = new Color(0f,0f,0f,0f);
                }
                else
                {
                    leftStyleLabel.sprite = labelsData.SecretLabels[(int)secretType];
                    leftStyleLabel.color = new Color(1f,1f,1f,1f);
                }

                if ( !rightShow)
                {
                    rightStyleLabel.sprite = null;
                    rightStyleLabel.color = new Color(0f,0f,0f,0f);
                }
                else
                {
                    rightStyleLabel.sprite = labelsData.SecretLabels[(int)secretType];
                    rightStyleLabel.color = new Color(1f,1f,1f,1f);
                }
            }
            else if (secretType == SecretType.Theme)
            {
                if (!leftShow)
                {
                    leftThemeLabel.sprite = null;
                    leftThemeLabel.color = new Color(0f,0f,0f,0f);
                }
                else
                {
                    leftThemeLabel.sprite = labelsData.SecretLabels[(int)secretType];
                    leftThemeLabel.color = new Color(1f,1f,1f,1f);
                }

                if ( !rightShow)
                {
                    rightThemeLabel.sprite = null;
                    rightThemeLabel.color = new Color(0f,0f,0f,0f);
                }
                else
                {
                    rightThemeLabel.sprite = labelsData.SecretLabels[(int)secretType];
                    rightThemeLabel.color = new Color(1f,1f,1f,1f);
                }

            }
            else
            {
                leftStyleLabel.sprite = null;
                leftStyleLabel.color = new Color(0f,0f,0f,0f);
                rightThemeLabel.sprite = null;
                rightThemeLabel.color = new Color(0f,0f,0f,0f);
            }
        }

        /// <summary>
        /// Uses each entry's own gameObject, so every slot of resultExcludes must be filled.
        /// </summary>
        public void HideForResult()
        {
            foreach (var obj in resultExcludes)
            {
                obj.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Looks up AnimationHashList, which Awake has to have built. A result value with no case
        /// of its own falls back to the S-win hash.
        /// </summary>
        public int GetResultAnimationHash(ResultType result)
        {
            int hash = 0;

            switch (result)
            {
                case ResultType.SWin:
                    hash = AnimationHashList[DressAnimation.DB_Win_S];
                    break;
                case ResultType.AWin:
                    hash = AnimationHashList[DressAnimation.DB_Win_A];
                    break;
                case ResultType.BWin:
                    hash = AnimationHashList[DressAnimation.DB_Win_B];
                    break;
                case ResultType.Draw:
                    hash = AnimationHashList[DressAnimation.DB_Draw];
                    break;
                case ResultType.Lose:
                    hash = AnimationHashList[DressAnimation.DB_Lose];
                    break;
                default:
                    hash = AnimationHashList[DressAnimation.DB_Win_S];
                    break;
            }

            return hash;
        }
    }
}
