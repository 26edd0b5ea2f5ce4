/*
 * Keeps, for every card on both sides of a dress battle, which card animator should play each
 * performance, and plays the cheering "voltage up" voice line. Set must run first: it lays out the
 * player's cards, then the opponent's, in one index space and fills one index array per kind of
 * bonus. Play reads the array for the requested CardAnimation; for style bonuses the array is
 * chosen by CurrentState. PlayPointUpVoice uses the character id and the voice flags filled in by
 * Set.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Dress
{
    public class DressBattleAnimationEvent : MonoBehaviour
    {
        // 声援のセリフ番号の最大
        private const int voiceNum = 4;

        // 「ボルテージがあがった！」のフォーマット
        private const string pointUpFormat = "vo_voltageup_{0:D2}_{1:D2}_{2:D2}";

        // 全カード分のアニメーター
        [SerializeField] private Animator[] animators;

        // 演じるキャラの番号
        private int charaId = 0;

        // デッキ1枚目のドレスをどのカードの番号で処理をするかを格納する
        private int[] deckDefaultCardIdxs = new int[8];

        // 1枚目の属性を持つドレスをどのカードの番号で処理をするかを格納する
        private int[] style1BonusCardIdxs = new int[8];

        // 2枚目の属性を持つドレスをどのカードの番号で処理をするかを格納する
        private int[] style2BonusCardIdxs = new int[8];

        // 秘蔵属性を持つドレスをどのカードの番号で処理をするかを格納する
        private int[] secretStyleBonusCardIdxs = new int[8];

        // テーマに合ったカードをどのカードの番号で処理をするかを格納する
        private int[] themeBonusCardIdxs = new int[8];

        // 得意ドレスをどのカードの番号で処理をするかを格納する
        private int[] matchBonusCardIdxs = new int[8];

        // ボーナス中の声援を再生すべきかを保持する
        private bool[] isPlayVoices = new bool[5];

        /// <summary>
        /// 現在のボーナスの状態
        /// </summary>
        public BattleBonusState CurrentState { private get; set; }

        /// <summary>
        /// カードの行動を決めるための情報をセットする
        /// </summary>
        /// <param name="myInfo">自分の情報</param>
        /// <param name="opponentInfo">対戦相手の情報</param>
        /// <param name="style1Id">ボーナス属性の1属性目</param>
        /// <param name="style2Id">ボーナス属性の2属性目</param>
        /// <param name="styleIds">秘蔵属性のID一覧</param>
        public void Set(Dress.DressUnitData myInfo, Dress.DressUnitData opponentInfo, int style1Id, int style2Id, string styleIds)
        {
            // Model type cast to int becomes the character number; a value of 0 makes
            // PlayPointUpVoice stay silent.
            charaId = (int)myInfo.UserData.ModelType;

            // 全てのカードについて処理をする
            int deckNum = myInfo.DeckCards.Length + opponentInfo.DeckCards.Length;
            // Slots 0 to (own deck length − 1) are the player's cards, and the opponent's follow.
            // With 4 cards each, slot 5 is opponent card 1. The index arrays hold 8 entries, so a
            // combined deck longer than 8 throws IndexOutOfRangeException.
            for (int i = 0; i < deckNum; i++)
            {
                // こちら側のカードかを判定する
                bool isMine = (myInfo.DeckCards.Length > i);
                // Every array entry is either -1 (no animation) or the slot number itself, which
                // is used directly as an index into animators, so animators must follow the same
                // own-then-opponent order.
                if (isMine)
                {
                    // 基本値の演技の設定
                    this.deckDefaultCardIdxs[i] = myInfo.DeckCards[i] == null ? -1 : i;

                    // 属性1のボーナスに関する情報の設定
                    if (myInfo.DeckCards[i] == null
                        || (style1Id != myInfo.DeckCards[i].StyleId1
                        && style1Id != myInfo.DeckCards[i].StyleId2))
                    {
                        this.style1BonusCardIdxs[i] = -1;
                    }
                    else
                    {
                        // A card qualifies if either of its two style ids equals style1Id; with
                        // style1Id 5, a card with styles (2, 5) keeps index i.
                        this.style1BonusCardIdxs[i] = i;
                        // Voice flags are raised only for the player's own cards and are never
                        // cleared in this method, so a flag stays true after any earlier Set call
                        // that raised it.
                        this.isPlayVoices[(int)BattleBonusState.Style1] = true;
                    }

                    // 属性2のボーナスに関する情報の設定
                    if (myInfo.DeckCards[i] == null
                        || (style2Id != myInfo.DeckCards[i].StyleId2
                        && style2Id != myInfo.DeckCards[i].StyleId1))
                    {
                        // Style 2 uses the same either-slot test as style 1, so one card can
                        // qualify for both bonuses.
                        this.style2BonusCardIdxs[i] = -1;
                    }
                    else
                    {
                        this.style2BonusCardIdxs[i] = i;
                        this.isPlayVoices[(int)BattleBonusState.Style2] = true;
                    }

                    // テーマのボーナスに関する情報の設定
                    if (myInfo.DeckCards[i] == null || myInfo.DeckCards[i].ThemeMatchCount <= 0)
                    {
                        // A card counts as a theme match only with a positive ThemeMatchCount; a
                        // null card or a count of 0 gives -1.
                        this.themeBonusCardIdxs[i] = -1;
                    }
                    else
                    {
                        this.themeBonusCardIdxs[i] = i;
                        this.isPlayVoices[(int)BattleBonusState.Theme] = true;
                    }

                    // 得意ドレスのボーナスに関する情報の設定
                    if (myInfo.DeckCards[i] == null || !myInfo.DeckCards[i].IsMatchDrica)
                    {
                        // Favourite-dress bonus depends only on the card's IsMatchDrica flag.
                        this.matchBonusCardIdxs[i] = -1;
                    }
                    else
                    {
                        this.matchBonusCardIdxs[i] = i;
                        this.isPlayVoices[(int)BattleBonusState.Match] = true;
                    }
                }
                else
                {
                    // 自分側のカード番号から敵側のカード番号に変更する
                    int index = i - myInfo.DeckCards.Length;

                    // 基本値の演技の設定
                    this.deckDefaultCardIdxs[i] = opponentInfo.DeckCards[index] == null ? -1 : i;

                    // 属性1のボーナスに関する情報の設定
                    if (opponentInfo.DeckCards[index] == null
                        || (style1Id != opponentInfo.DeckCards[index].StyleId1
                        && style1Id != opponentInfo.DeckCards[index].StyleId2))
                    {
                        this.style1BonusCardIdxs[i] = -1;
                    }
                    else
                    {
                        // Opponent cards get the same index rules but never set voice flags, so
                        // cheering follows only the player's side.
                        this.style1BonusCardIdxs[i] = i;
                    }

                    // 属性2のボーナスに関する情報の設定
                    if (opponentInfo.DeckCards[index] == null
                        || (style2Id != opponentInfo.DeckCards[index].StyleId1
                        && style2Id != opponentInfo.DeckCards[index].StyleId2))
                    {
                        this.style2BonusCardIdxs[i] = -1;
                    }
                    else
                    {
                        this.style2BonusCardIdxs[i] = i;
                    }

                    // テーマのボーナスに関する情報の設定
                    if (opponentInfo.DeckCards[index] == null || opponentInfo.DeckCards[index].ThemeMatchCount <= 0)
                    {
                        this.themeBonusCardIdxs[i] = -1;
                    }
                    else
                    {
                        this.themeBonusCardIdxs[i] = i;
                    }

                    // 得意ドレスのボーナスに関する情報の設定
                    if (opponentInfo.DeckCards[index] == null || !opponentInfo.DeckCards[index].IsMatchDrica)
                    {
                        this.matchBonusCardIdxs[i] = -1;
                    }
                    else
                    {
                        this.matchBonusCardIdxs[i] = i;
                    }
                }
            }

            // 秘蔵属性の情報を設定する
            if (!string.IsNullOrEmpty(styleIds))
            {
                // Style ids are compared as strings against the CSVSplit result, so each id is
                // matched through its ToString form.
                string[] ids = styleIds.CSVSplit();
                for (int i = 0; i < deckNum; i++)
                {
                    bool isMine = (myInfo.DeckCards.Length > i);
                    if (isMine)
                    {
                        // Because && binds tighter than ||, this reads "null, or neither style id
                        // is in the list". With styleIds "3,7" and card styles (7, 2), "7" is
                        // found and the card keeps its index.
                        if (myInfo.DeckCards[i] == null
                            || (!(ids.Contains(myInfo.DeckCards[i].StyleId1.ToString())))
                            && (!(ids.Contains(myInfo.DeckCards[i].StyleId2.ToString()))))
                        {
                            this.secretStyleBonusCardIdxs[i] = -1;
                        }
                        else
                        {
                            this.secretStyleBonusCardIdxs[i] = i;
                            this.isPlayVoices[(int)BattleBonusState.SecretStyle] = true;
                        }
                    }
                    else
                    {
                        // 自分側のカード番号から敵側のカード番号に変更する
                        int index = i - myInfo.DeckCards.Length;

                        if (opponentInfo.DeckCards[index] == null
                            || (!(ids.Contains(opponentInfo.DeckCards[index].StyleId1.ToString())))
                            && (!(ids.Contains(opponentInfo.DeckCards[index].StyleId2.ToString()))))
                        {
                            this.secretStyleBonusCardIdxs[i] = -1;
                        }
                        else
                        {
                            this.secretStyleBonusCardIdxs[i] = i;
                        }
                    }
                }
            }
            else
            {
                // なければ全てリセットする
                for (int i = 0; i < deckNum; i++)
                {
                    // With no secret-style list, every slot in use is set to -1, so the
                    // SecretStyle state plays nothing.
                    this.secretStyleBonusCardIdxs[i] = -1;
                }
            }
        }

        /// <summary>
        /// 指定した演技名のアニメを再生する
        /// </summary>
        public void Play(CardAnimation stateName)
        {
            // GetIdxs returns null for animations that have no index array, and also for
            // Style_Bonus outside a style state. In that case nothing plays.
            int[] idxs = GetIdxs(stateName);
            if (idxs == null)
            {
                return;
            }

            string animName = stateName.ToString();
            for (int i = 0; i < idxs.Length; i++)
            {
                // The loop covers all 8 array entries, and only entries of -1 or less are skipped.
                if (idxs[i] <= -1)
                {
                    continue;
                }
                // The Animator state name must equal the CardAnimation member name. Each animator
                // restarts that state on layer 0 from normalized time 0.
                this.animators[idxs[i]].Play(animName, 0, 0.0f);
            }
        }

        /// <summary>
        /// 指定した演技の配列番号を取得する
        /// </summary>
        private int[] GetIdxs(CardAnimation anim)
        {
            int[] idxs = null;
            switch (anim)
            {
                case CardAnimation.Card_Default_Value:
                    idxs = this.deckDefaultCardIdxs;
                    break;
                // The style array depends on CurrentState, so the state must be assigned before
                // Play is called.
                case CardAnimation.Style_Bonus:
                    idxs = GetStyleIdxs();
                    break;
                case CardAnimation.Theme_Bonus:
                    idxs = this.themeBonusCardIdxs;
                    break;
                case CardAnimation.Matching_Bonus:
                    idxs = this.matchBonusCardIdxs;
                    break;
                // Any other CardAnimation value has no card mapping.
                default:
                    idxs = null;
                    break;
            }

            return idxs;
        }

        /// <summary>
        /// 属性ボーナスの配列の内どれを取得するかを判定する
        /// </summary>
        private int[] GetStyleIdxs()
        {
            if (this.CurrentState == BattleBonusState.Style1)
            {
                return this.style1BonusCardIdxs;
            }
            else if (this.CurrentState == BattleBonusState.Style2)
            {
                return this.style2BonusCardIdxs;
            }
            else if (this.CurrentState == BattleBonusState.SecretStyle)
            {
                return this.secretStyleBonusCardIdxs;
            }

            // For states other than Style1, Style2 and SecretStyle (for example Theme), no style
            // array applies.
            return null;
        }

        /// <summary>
        /// ボーナスで振り分けられた声援のパスを呼ぶ
        /// </summary>
        public void PlayPointUpVoice(BattleVoice voice)
        {
            // Plays nothing when Set left the character number at 0 or when no own card qualified
            // for the requested bonus.
            if ((this.charaId == 0) || (!GetPlayFlag(voice)))
            {
                return;
            }

            CriSoundManager criSoundManager = SingletonMonoBehaviour<CriSoundManager>.Instance;
            // The integer overload of Random.Range excludes its upper bound, so this picks 1 to
            // voiceNum, that is 1 to 4.
            int num = UnityEngine.Random.Range(1, DressBattleAnimationEvent.voiceNum + 1);
            // With character 3 and pick 2, the path is "vo_voltageup_03_02_01"; the last field is
            // always 1.
            string voicePath = string.Format(pointUpFormat, this.charaId, num, 1);
            criSoundManager.PlayLocal(voicePath, false, 1f, 1f, 0f, 0f, false);
        }

        /// <summary>
        /// 声援の再生フラグを取得する
        /// </summary>
        private bool GetPlayFlag(BattleVoice voice)
        {
            bool isPlay = false;
            switch (voice)
            {
                case BattleVoice.Style:
                    // The Style voice uses the flag of whichever bonus state is current, so
                    // Style1, Style2 and SecretStyle each need their own flag raised by Set.
                    isPlay = this.isPlayVoices[(int)CurrentState];
                    break;
                case BattleVoice.Theme:
                    isPlay = this.isPlayVoices[(int)BattleBonusState.Theme];
                    break;
                case BattleVoice.Match:
                    isPlay = this.isPlayVoices[(int)BattleBonusState.Match];
                    break;
                default:
                    isPlay = false;
                    break;
            }

            return isPlay;
        }
    }
}
