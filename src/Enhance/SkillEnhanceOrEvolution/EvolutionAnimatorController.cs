/*
 * Plays the card evolution, personal evolution or limit-break animation on a single Animator.
 * PlayAnimation first configures everything through SettingAnimation: the end state, the material
 * textures, the card faces, the spotlight colour and the stamp renderers. It then switches the BGM
 * and waits for a mouse release to start playback through Play. The instance flags isStart, isSkip
 * and isEnd are shared by the per-frame watchers and the skip path. The finished callback fires
 * once the animation has started, has reached its end and is not in the middle of a skip. Skipping
 * jumps to the last frame of the end state and sets isEnd only after waitTime through
 * WaitInterval.
 */
using CRI.Adx2;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Enhance.SkillEnhanceOrEvolution {
    /// <summary>
    /// 進化シーンアニメーション制御クラス
    /// </summary>
    public class EvolutionAnimatorController : MonoBehaviour {
        //AnimationName
        const string startClip = "Start";
        /// <summary>
        /// These are Animator state names. Play starts from startClip, and the end state is chosen
        /// per evolution kind.
        /// </summary>
        const string middleClip = "ItemDivein";

        /// <summary>
        /// Animator integer parameter names, set from the material count and from the
        /// NextEvolutionType value.
        /// </summary>
        const string needTypeNum = "NeedMaterialTypeNum";
        const string evolutionType = "EvolutionType";

        /// <summary>
        /// These are the possible values of endStateName, matched with IsName to detect the final
        /// state.
        /// </summary>
        const string endEvolutionClip = "FinishEvolution";
        const string endPersonalClip = "FinishDedicated";
        const string endLimitBreakClip = "FinishLimitBreak";

        /// <summary>
        /// 強化アニメーター
        /// </summary>
        [SerializeField]
        Animator evolutionAnimator = null;

        /// <summary>
        /// カードレンダラー
        /// </summary>
        [SerializeField]
        MeshRenderer cardRenderer = null;

        /// <summary>
        /// マテリアルレンダラー
        /// </summary>
        [SerializeField]
        MeshRenderer[] materialRenderers = null;

        /// <summary>
        /// キャラクター毎の色
        /// </summary>
        [SerializeField]
        Color[] characterColor = null;

        /// <summary>
        /// スキップボタン
        /// </summary>
        [SerializeField]
        Button skipButton = null;

        /// <summary>
        /// スポットライトイメージ
        /// </summary>
        [SerializeField]
        Image spotLight = null;

        /// <summary>
        /// 光った円イメージ
        /// </summary>
        [SerializeField]
        Image spotCircle = null;

        /// <summary>
        /// 発行体(表向き)
        /// </summary>
        [SerializeField]
        MeshRenderer frontStamp = null;

        /// <summary>
        /// 発行体(裏向き)
        /// </summary>
        [SerializeField]
        MeshRenderer backStamp = null;

        /// <summary>
        /// 発行体(裏向きのURタグ)
        /// </summary>
        [SerializeField]
        MeshRenderer backStampUR = null;

        /// <summary>
        /// 背景
        /// </summary>
        [SerializeField]
        RawImage backGround = null;

        /// <summary>
        /// 終了時間
        /// </summary>
        [SerializeField]
        float waitTime = 1.5f;

        /// <summary>
        /// 終了時のアニメーション名
        /// </summary>
        string endStateName = string.Empty;

        /// <summary>
        /// 始まったかどうか
        /// </summary>
        bool isStart = false;

        /// <summary>
        /// スキップしたかどうか
        /// </summary>
        bool isSkip = false;

        /// <summary>
        /// 終わったかどうか
        /// </summary>
        bool isEnd = false;

        /// <summary>
        /// アームエンド時に発行体(表が表示されるかどうか)
        /// </summary>
        bool isFrontStampActive = false;

        /// <summary>
        /// アームエンド時に発行体(裏が表示されるかどうか)
        /// </summary>
        bool isBackStampActive = false;

        /// <summary>
        /// アームエンド時に発行体(URが表示されるかどうか)
        /// </summary>
        bool isBackStampActiveUR = false;

        /// <summary>
        /// アニメーション開始
        /// </summary>
        public void PlayAnimation(EnhanceNeedData.EnhanceMaterial[] materialDatas, Texture[] textures, CardDetailData.NextEvolutionType nextType, CardOverAllData card, Action finished = null) {
            // Configuration runs before any input is watched, so endStateName is set before Play
            // or the skip button use it.
            SettingAnimation(materialDatas, textures, nextType, card);
            BgmManager.Change(BgmType.BGM_002);
            // The local isFinished flag stops the per-frame watcher after finished has fired once.
            var isFinished = false;

            // 更新監視
            this.UpdateAsObservable()
                .Where(_ => { return !isFinished; })
                .Subscribe(_ =>
                {
                    // クリックされたら開始
                    if (!this.isStart && Input.GetMouseButtonUp(0)) {
                        // Only the first mouse release after setup starts playback. The skip
                        // button appears and the Animator is enabled at that point.
                        this.isStart = true;
                        this.skipButton.gameObject.SetActive(true);
                        this.evolutionAnimator.enabled = true;
                        this.Play();
                    }

                    // 再生終了
                    if (this.isStart && !this.isSkip && this.isEnd) {
                        // A skip holds isSkip true until WaitInterval clears it and sets isEnd, so
                        // a skipped animation still ends here after the interval.
                        isFinished = true;
                        finished?.Invoke();
                    }
                })
                .AddTo(this.gameObject);

            // スキップボタン押下監視
            this.skipButton
                .OnPointerDownAsObservable()
                .Where(_ => { return !isSkip; })
                .Subscribe(_ =>
                {
                    this.isSkip = true;
                    this.skipButton.interactable = false;
                    // Plays the end state on layer 0 at normalized time 1, its last frame. The
                    // stamps are then shown at once, because the delayed reveal in Play is
                    // filtered out while isSkip is set.
                    this.evolutionAnimator.Play(this.endStateName, 0, 1);
                    this.frontStamp.gameObject.SetActive(isFrontStampActive);
                    this.backStamp.gameObject.SetActive(isBackStampActive);
                    this.backStampUR.gameObject.SetActive(isBackStampActiveUR);
                    // Completion is deferred by waitTime rather than marked right away.
                    WaitInterval();
                })
                .AddTo(this.gameObject);

        }

        /// <summary>
        /// 再生
        /// </summary>
        void Play() {
            // Starts from the beginning of the Start state on layer 0. Two watchers then follow
            // the end state: one shows the stamps with a delay, and one sets isEnd once, when its
            // normalizedTime reaches 1.
            this.evolutionAnimator.Play(startClip, 0, 0);

            // 終了ステートを見ている
            this.UpdateAsObservable()
                .Where(_ => { return evolutionAnimator.GetCurrentAnimatorStateInfo(0).IsName(endStateName); })
                .Subscribe(_ =>
                {
                    // While the end state is current, each frame schedules a one-shot three-second
                    // timer. When the timer fires, it shows the stamps only if no skip has
                    // happened.
                    Observable.Interval(TimeSpan.FromSeconds(3))
                        .Take(1)
                        .Where(unit => { return !isSkip; })
                        .Subscribe(unit =>
                        {
                            // The stamp visibility flags come from SetEvolutionStamp. A stamp that
                            // was not configured stays hidden.
                            this.frontStamp.gameObject.SetActive(isFrontStampActive);
                            this.backStamp.gameObject.SetActive(isBackStampActive);
                            this.backStampUR.gameObject.SetActive(isBackStampActiveUR);
                        })
                        .AddTo(this.gameObject);
                })
                .AddTo(this.gameObject);

            // 終了ステートの終わりを見ている
            this.UpdateAsObservable()
                .Where(_ => { return evolutionAnimator.GetCurrentAnimatorStateInfo(0).IsName(endStateName) && evolutionAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1; })
                .Take(1)
                .Subscribe(_ => { isEnd = true; })
                .AddTo(this.gameObject);
        }

        /// <summary>
        /// アニメーション設定
        /// </summary>
        void SettingAnimation(EnhanceNeedData.EnhanceMaterial[] materialDatas, Texture[] textures, CardDetailData.NextEvolutionType nextType, CardOverAllData card) {
            // The end state and the Animator parameters are set first, then the materials, the
            // card faces, the spotlight and the stamps.
            SetEndStateName(nextType);
            SetMaterialData(materialDatas, textures);
            SetCardMaterial(card);
            // Compatibility is a comma-separated string. With several entries, characterId stays
            // 0. With a single entry such as "3", it parses to 3 and selects characterColor[3].
            var characterId = 0;

            if (!card.Values.Compatibility.Contains(",")) {
                characterId = card.Values.Compatibility.ToIntArray(0)[0];
            }

            // characterColor must have an entry for every characterId that can appear.
            SetSpotLight(characterId);

            //限界突破以外の場合
            if (nextType != CardDetailData.NextEvolutionType.LimitBreak) {
                // Evolution and personal evolution always configure the stamps. They are revealed
                // later, in Play or on skip.
                SetEvolutionStamp(card, characterId);

                if (nextType == CardDetailData.NextEvolutionType.Personal) {
                    // Personal evolution also replaces the background with the personal background
                    // for this card's compatibility value.
                    this.backGround.texture = SingletonClass<CardDataManager>.Instance.OptionGraphicData.GetPersonalBackGround(card.Values.Compatibility);
                }
            } else {
                // For limit break, stamps are configured and shown immediately only when the
                // card's evolution type is beyond Dash. Otherwise all three stamps are hidden.
                if (Card.Evolution.Dash < (Card.Evolution)card.Values.EvolutionType) {
                    SetEvolutionStamp(card, characterId);
                    this.frontStamp.gameObject.SetActive(isFrontStampActive);
                    this.backStamp.gameObject.SetActive(isBackStampActive);
                    this.backStampUR.gameObject.SetActive(isBackStampActiveUR);
                } else {
                    this.frontStamp.gameObject.SetActive(false);
                    this.backStamp.gameObject.SetActive(false);
                    this.backStampUR.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 素材を設定
        /// </summary>
        void SetMaterialData(EnhanceNeedData.EnhanceMaterial[] materialDatas, Texture[] textures) {
            // The Animator receives the material count. materialRenderers and textures must each
            // have at least that many entries.
            evolutionAnimator.SetInteger(needTypeNum, materialDatas.Length);

            for (int i = 0; i < materialDatas.Length; ++i) {
                // Each renderer gets its own copy of the material, so setting the texture does not
                // change the shared asset used by other renderers.
                Material tempMat = Instantiate(materialRenderers[i].sharedMaterial);
                tempMat.mainTexture = textures[i];
                materialRenderers[i].sharedMaterial = tempMat;
            }
        }

        /// <summary>
        /// アニメーションに応じたEndStateの設定
        /// </summary>
        void SetEndStateName(CardDetailData.NextEvolutionType nextType) {
            // The integer value of nextType drives the Animator. A value not listed below leaves
            // endStateName as it was.
            evolutionAnimator.SetInteger(evolutionType, (int)nextType);
            switch (nextType) {
                case CardDetailData.NextEvolutionType.LimitBreak:
                    this.endStateName = endLimitBreakClip;
                    break;
                case CardDetailData.NextEvolutionType.Evolution:
                    this.endStateName = endEvolutionClip;
                    break;
                case CardDetailData.NextEvolutionType.Personal:
                    this.endStateName = endPersonalClip;
                    break;
            }
        }

        /// <summary>
        /// カードのマテリアルを設定
        /// </summary>
        void SetCardMaterial(CardOverAllData card) {
            // Both card materials are copied before their textures are set, so the renderer needs
            // at least two shared materials.
            Material frontMat = Instantiate(cardRenderer.sharedMaterials[0]);
            Material backMat = Instantiate(cardRenderer.sharedMaterials[1]);
            cardRenderer.sharedMaterials = new Material[2] {
                frontMat,
                backMat
            };

            // 進化先がダッシュ型の場合は裏表逆に貼る
            if (card.BaseRarity == Card.Rarity.Normal && card.Values.EvolutionType == (int)Card.Evolution.Dash) {
                // A Normal card whose evolution type is Dash gets its front and back textures
                // swapped.
                backMat.mainTexture = card.Resource.NormalTexs.FrontTex;
                frontMat.mainTexture = card.Resource.NormalTexs.BackTex;
            } else {
                frontMat.mainTexture = card.Resource.NormalTexs.FrontTex;
                backMat.mainTexture = card.Resource.NormalTexs.BackTex;
            }
        }

        /// <summary>
        /// 進化スタンプの初期化
        /// </summary>
        void SetEvolutionStamp(CardOverAllData card, int characterId) {
            // 表スタンプ設定
            Material frontMat = Instantiate(frontStamp.sharedMaterial);
            // The front stamp always takes the texture from GetBackStamp and is always marked to
            // be shown.
            frontMat.mainTexture = SingletonClass<CardDataManager>.Instance.GetBackStamp(card).texture;
            frontStamp.sharedMaterial = frontMat;
            isFrontStampActive = true;

            // 裏スタンプ設定
            Material backMat = Instantiate(backStamp.sharedMaterial);
            // The back stamp comes from GetFrontStamp for CardB. When it is null, the back stamp
            // flags are left unchanged.
            var showStamp = SingletonClass<CardDataManager>.Instance.GetFrontStamp(card, Card.CardDataType.CardB);

            if (showStamp != null) {
                backMat.mainTexture = showStamp.texture;

                // Ultra Rare cards use the separate backStampUR renderer instead of backStamp.
                if (card.BaseRarity != Card.Rarity.UltraRare) {
                    backStamp.sharedMaterial = backMat;
                    isBackStampActive = true;
                } else {
                    backStampUR.sharedMaterial = backMat;
                    isBackStampActiveUR = true;
                }
            }
        }

        /// <summary>
        /// スポットライトの初期化
        /// </summary>
        void SetSpotLight(int characterId) {
            // The spotlight and the circle share the character's colour.
            spotLight.color = characterColor[characterId];
            spotCircle.color = characterColor[characterId];
        }

        /// <summary>
        /// アニメーション終了時、スキップボタンを押す間のインターバル
        /// </summary>
        void WaitInterval() {
            // After waitTime seconds (1.5 by default), one tick clears isSkip and sets isEnd,
            // which lets the update watcher in PlayAnimation invoke finished.
            Observable.Interval(TimeSpan.FromSeconds(this.waitTime))
                      .Take(1)
                      .Subscribe(time =>
                      {
                          this.isSkip = false;
                          this.isEnd = true;
                      })
                      .AddTo(this.gameObject);
        }
    }
}
