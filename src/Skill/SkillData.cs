/*
 * Runs one skill as a small state machine driven by EventRegister. RegistEvent subscribes one
 * trigger handler chosen by TriggerTiming and one effect handler chosen by FireTiming. When every
 * trigger check passes, isFire turns on, the duration handler joins LimitTimeEvent, and a start
 * notice goes out. While isFire holds, effect handlers change the shared ref values when their
 * fire checks pass. After EffectTime has passed, the duration handler clears isFire and removes
 * itself, so the skill can trigger again.
 */
using System;
using UnityEngine;

namespace Skill
{
    public class SkillData
    {
        public SkillMaster MasterData { get; private set; }
        public int Level { get; private set; }
        public string Name { get; private set; }
        public CategoryType CardCategoryType { get; private set; }

        /// <summary>
        /// This gates both sides: trigger handlers return early while it is true, and effect
        /// handlers return early while it is false.
        /// </summary>
        private bool isFire;
        /// <summary>
        /// This is used only by the timer trigger and keeps growing across failed checks until the
        /// skill fires.
        /// </summary>
        private float triggerProgress;
        private float effectProgress;
        TriggerChecker TriggerChecker;
        FireChecker FireChecker;

        public SkillData(SkillMaster masterData, Triggers triggers)
        {
            MasterData = masterData;
            var cardData = SingletonClass<CardDataManager>.Instance.GetCardData(MasterData.CardId);
            // If the card lookup finds nothing, Level, Name and CardCategoryType keep their
            // default values.
            if (cardData != null)
            {
                Level = cardData.SkillValues.SkillLevel;
                Name = masterData.SkillName;
                CardCategoryType = (CategoryType)cardData.Values.Category;
            }
            TriggerChecker = new TriggerChecker(triggers.IsTrigger);
            FireChecker = new FireChecker(triggers.IsFire);
        }

        /// <summary>
        /// 発動タイミングとスキル効果を登録する
        /// </summary>
        public void RegistEvent()
        {
            // 発動タイミングを登録
            switch (MasterData.TriggerTiming)
            {
                // The skill is active from registration. No duration handler is attached, so
                // nothing ever sets isFire back to false.
                case Timing.None:
                    {
                        isFire = true;
                    }
                    break;
                case Timing.EveryFrame:
                    {
                        EventRegister.TimerTriggerEvent += OnTimerTrigger;
                    }
                    break;
                case Timing.EvaluateRhythm:
                    {
                        EventRegister.EvaluateTriggerEvent += OnEvaluateTrigger;
                    }
                    break;
                case Timing.NoteScore:
                    {
                        EventRegister.NoteTriggerEvent += OnNoteTrigger;
                    }
                    break;
                case Timing.Fanser:
                    {
                        EventRegister.FanserTriggerEvent += OnFanserTrigger;
                    }
                    break;
                default: break;
            }

            // スキル効果を登録
            switch (MasterData.FireTiming)
            {
                case Timing.ChangeCostume:
                    {
                        // The card category picks which costume-part event receives the appeal
                        // bonus.
                        switch (CardCategoryType)
                        {
                            case CategoryType.Accessory:
                                EventRegister.AccessoryBonusEvent += OnAppealBonusFire;
                                break;
                            case CategoryType.Tops:
                                EventRegister.TopsBonusEvent += OnAppealBonusFire;
                                break;
                            // TopsBottoms cards add to the tops event only.
                            case CategoryType.TopsBottoms:
                                EventRegister.TopsBonusEvent += OnAppealBonusFire;
                                break;
                            case CategoryType.Bottoms:
                                EventRegister.BottomsBonusEvent += OnAppealBonusFire;
                                break;
                            case CategoryType.Shoes:
                                EventRegister.ShoesBonusEvent += OnAppealBonusFire;
                                break;
                            default: break;
                        }
                    }
                    break;
                case Timing.EvaluateRhythm:
                    {
                        EventRegister.ChangeEvaluateEvent += OnEvaluateFire;
                    }
                    break;
                case Timing.NoteScore:
                    {
                        EventRegister.NoteBonusEvent += OnScoreBonusFire;
                    }
                    break;
                case Timing.Fanser:
                    {
                        EventRegister.FanserBonusEvent += OnScoreBonusFire;
                    }
                    break;
                case Timing.Result:
                    {
                        EventRegister.ResultBonusEvent += OnScoreBonusFire;
                    }
                    break;
                default: break;
            }

        }

        /// <summary>
        /// 経過時間によるトリガー判定
        /// </summary>
        /// <param name="time"></param>
        private void OnTimerTrigger(float time)
        {
            // While an effect is running, elapsed time is not counted toward the next trigger.
            if (isFire) { return; }
            triggerProgress += time;
            // The checks are ANDed together: the first failure returns. An empty TriggerTypes
            // array passes at once. TriggerValues is read with the same index, so it must be at
            // least as long.
            for (int i = 0; i < MasterData.TriggerTypes.Length; i++)
            {
                if (!TriggerChecker.Invoke(MasterData.TriggerTypes[i], MasterData.TriggerValues[i], triggerProgress))
                {
                    return;
                }
            }
            // The duration countdown starts only at this point, so LimitTimeEvent calls reach the
            // skill only while it is active.
            EventRegister.LimitTimeEvent += OnLimitTime;
            // The count restarts from zero, so after the effect ends the next trigger must build
            // up its full time again.
            triggerProgress = 0;
            isFire = true;

            EventRegister.TriggerEffectEvent(this, true);
        }
        /// <summary>
        /// ノーツ判定によるトリガー判定
        /// </summary>
        /// <param name="vals"></param>
        private void OnNoteTrigger(params int[] vals)
        {
            if (isFire) { return; }

            for (int i = 0; i < MasterData.TriggerTypes.Length; i++)
            {
                // The int arguments are converted to floats again for each check in the loop.
                if (!TriggerChecker.Invoke(MasterData.TriggerTypes[i], MasterData.TriggerValues[i], Array.ConvertAll(vals, (v) => (float)v)))
                {
                    return;
                }
            }
            EventRegister.LimitTimeEvent += OnLimitTime;
            isFire = true;

            EventRegister.TriggerEffectEvent(this, true);
        }
        /// <summary>
        /// ライブ評価によるトリガー判定
        /// </summary>
        /// <param name="type"></param>
        private void OnEvaluateTrigger(RhythmEvaluateType type)
        {
            if (isFire) { return; }
            for (int i = 0; i < MasterData.TriggerTypes.Length; i++)
            {
                if (!TriggerChecker.Invoke(MasterData.TriggerTypes[i], MasterData.TriggerValues[i], (int)type))
                {
                    return;
                }
            }
            EventRegister.LimitTimeEvent += OnLimitTime;
            isFire = true;

            EventRegister.TriggerEffectEvent(this, true);
        }
        /// <summary>
        /// レーンファンサービス穴埋めによるトリガー判定
        /// </summary>
        /// <param name="vals"></param>
        private void OnFanserTrigger(params int[] vals)
        {
            if (isFire) { return; }
            for (int i = 0; i < MasterData.TriggerTypes.Length; i++)
            {
                if (!TriggerChecker.Invoke(MasterData.TriggerTypes[i], MasterData.TriggerValues[i], Array.ConvertAll(vals, (v) => (float)v)))
                {
                    return;
                }
            }
            EventRegister.LimitTimeEvent += OnLimitTime;
            isFire = true;

            EventRegister.TriggerEffectEvent(this, true);
        }
        /// <summary>
        /// 発動した効果が持続する時間の経過
        /// </summary>
        /// <param name="time"></param>
        private void OnLimitTime(float time)
        {
            // Worked example: with EffectTime 5 and a step of 2 per call, the total goes 2, 4, 6,
            // so the effect ends on the third call. A total of exactly 5 does not end it, because
            // the comparison is strict.
            effectProgress += time;
            if (MasterData.EffectTime < effectProgress)
            {
                // Removing the handler stops the count. effectProgress is then zeroed, so the next
                // activation starts fresh.
                EventRegister.LimitTimeEvent -= OnLimitTime;
                effectProgress = 0;
                isFire = false;

                // The end notice uses the same event as the start, with false in place of true.
                EventRegister.TriggerEffectEvent(this, false);
            }
        }
        /// <summary>
        /// アピール値ボーナスの効果発動
        /// </summary>
        /// <param name="val"></param>
        /// <param name="partsType"></param>
        /// <param name="isEffect"></param>
        private void OnAppealBonusFire(ref int val, PartsType partsType, bool isEffect = true)
        {
            // The fire checks use the same AND rule as the trigger checks, here against the part
            // type as an int.
            if (!isFire) { return; }
            for (int i = 0; i < MasterData.FireTypes.Length; i++)
            {
                if (!FireChecker.Invoke(MasterData.FireTypes[i], MasterData.FireValues[i], (int)partsType))
                {
                    return;
                }
            }
            // Worked example: with EffectValue 30, an incoming 100 leaves as 130. Later handlers
            // in the list see 130.
            val += MasterData.EffectValue;
            // When isEffect is false, the bonus is still added, but FireEffectEvent is not raised.
            if (isEffect)
            {
                EventRegister.FireEffectEvent(this, true);
            }
        }
        /// <summary>
        /// スコアボーナスの効果発動
        /// </summary>
        /// <param name="val"></param>
        /// <param name="compares"></param>
        private void OnScoreBonusFire(ref int val, params int[] compares)
        {
            if (!isFire) { return; }
            for (int i = 0; i < MasterData.FireTypes.Length; i++)
            {
                if (!FireChecker.Invoke(MasterData.FireTypes[i], MasterData.FireValues[i], compares))
                {
                    return;
                }
            }
            // Unlike the appeal bonus, a score bonus always raises FireEffectEvent once its checks
            // pass.
            val += MasterData.EffectValue;
            EventRegister.FireEffectEvent(this, true);
        }
        /// <summary>
        /// ライブ評価（リズムスキルの最小値）の効果発動
        /// </summary>
        /// <param name="type"></param>
        private void OnEvaluateFire(ref RhythmEvaluateType type)
        {
            if (!isFire) { return; }
            for (int i = 0; i < MasterData.FireTypes.Length; i++)
            {
                if (!FireChecker.Invoke(MasterData.FireTypes[i], MasterData.FireValues[i], (int)type))
                {
                    return;
                }
            }
            // This replaces the evaluation outright with EffectValue cast to the enum, instead of
            // adjusting it.
            type = (RhythmEvaluateType)MasterData.EffectValue;
            EventRegister.FireEffectEvent(this, true);
        }
    }
}
