/*
 * Holds one static multicast delegate per game moment: trigger checks, elapsed time, appeal and
 * score bonuses, rhythm evaluation and effect display. Skills subscribe handlers, and callers
 * invoke the fields directly. Every field starts as an empty lambda, so invoking it with no
 * subscribers does nothing and needs no null check. Reset puts every field back to that empty
 * state and drops all subscribers.
 */
using UnityEngine;

namespace Skill
{
    public static class EventRegister
    {
        /// <summary>
        /// Callers pass the elapsed time per call, and subscribers add it to their own running
        /// totals.
        /// </summary>
        public delegate void TimerTriggerHandler(float time);
        public delegate void TriggerHandler(params int[] vals);
        public delegate void EvaluateTriggerHandler(RhythmEvaluateType type);
        public delegate void LimitTimeHandler(float time);
        /// <summary>
        /// Because the amount is passed by ref, all handlers in the invocation list share it, so
        /// bonuses stack: ap 100 with two handlers adding 10 and 20 ends at 130.
        /// </summary>
        public delegate void AppealBonusHandler(ref int ap, PartsType partsType, bool isEffect = true);
        public delegate void ScoreBonusHandler(ref int score, params int[] compares);
        /// <summary>
        /// Each handler may overwrite the shared value, so when several assign it, the last one in
        /// the invocation list decides the result.
        /// </summary>
        public delegate void ChangeEvaluateHandler(ref RhythmEvaluateType type);
        public delegate void TriggerEffectHandler(SkillData skill, bool isFire);
        /// <summary>
        /// When isVoice is left out, it is true.
        /// </summary>
        public delegate void FireEffectHandler(SkillData skill, bool isVoice = true);

        public static TimerTriggerHandler TimerTriggerEvent;
        public static TriggerHandler NoteTriggerEvent;
        public static EvaluateTriggerHandler EvaluateTriggerEvent;
        public static TriggerHandler FanserTriggerEvent;

        public static LimitTimeHandler LimitTimeEvent;

        public static AppealBonusHandler AccessoryBonusEvent;
        public static AppealBonusHandler TopsBonusEvent;
        public static AppealBonusHandler BottomsBonusEvent;
        public static AppealBonusHandler ShoesBonusEvent;

        public static ScoreBonusHandler NoteBonusEvent;
        public static ScoreBonusHandler FanserBonusEvent;
        public static ScoreBonusHandler ResultBonusEvent;

        public static ChangeEvaluateHandler ChangeEvaluateEvent;

        public static TriggerEffectHandler TriggerEffectEvent;
        public static FireEffectHandler FireEffectEvent;

        /// <summary>
        /// The empty lambdas must list every parameter of their delegate, including the optional
        /// ones, and they never run any logic.
        /// </summary>
        static EventRegister()
        {
            TimerTriggerEvent = (float a) => { };
            NoteTriggerEvent = (int[] a) => { };
            EvaluateTriggerEvent = (RhythmEvaluateType a) => { };
            FanserTriggerEvent = (int[] a) => { };

            LimitTimeEvent = (float a) => { };

            AccessoryBonusEvent = (ref int a, PartsType b, bool c) => { };
            TopsBonusEvent = (ref int a, PartsType b, bool c) => { };
            BottomsBonusEvent = (ref int a, PartsType b, bool c) => { };
            ShoesBonusEvent = (ref int a, PartsType b, bool c) => { };

            NoteBonusEvent = (ref int a, int[] b) => { };
            FanserBonusEvent = (ref int a, int[] b) => { };
            ResultBonusEvent = (ref int a, int[] b) => { };

            ChangeEvaluateEvent = (ref RhythmEvaluateType a) => { };

            TriggerEffectEvent = (SkillData a, bool b) => { };
            FireEffectEvent = (SkillData a, bool b) => { };
        }

        /// <summary>
        /// 各イベントをリセットする
        /// </summary>
        public static void Reset()
        {
            // Reset assigns new delegates instead of removing handlers, so it discards every
            // subscriber, including active duration handlers, in one step and leaves the same
            // state as the static constructor.
            TimerTriggerEvent = (float a) => { };
            NoteTriggerEvent = (int[] a) => { };
            EvaluateTriggerEvent = (RhythmEvaluateType a) => { };
            FanserTriggerEvent = (int[] a) => { };

            LimitTimeEvent = (float a) => { };

            AccessoryBonusEvent = (ref int a, PartsType b, bool c) => { };
            TopsBonusEvent = (ref int a, PartsType b, bool c) => { };
            BottomsBonusEvent = (ref int a, PartsType b, bool c) => { };
            ShoesBonusEvent = (ref int a, PartsType b, bool c) => { };

            NoteBonusEvent = (ref int a, int[] b) => { };
            FanserBonusEvent = (ref int a, int[] b) => { };
            ResultBonusEvent = (ref int a, int[] b) => { };

            ChangeEvaluateEvent = (ref RhythmEvaluateType a) => { };

            TriggerEffectEvent = (SkillData a, bool b) => { };
            FireEffectEvent = (SkillData a, bool b) => { };
        }
    }
}
