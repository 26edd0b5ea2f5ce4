/*
 * Serializable master record for one skill: card, name, trigger rule, effect duration, fire rule
 * and effect amount. Set fills all fields from raw values such as ints, doubles and
 * comma-separated strings. Type lists and value lists sit at matching indexes, and SkillData reads
 * them in pairs.
 */
using System;
using UnityEngine;

namespace Skill
{
    [System.Serializable]
    public class SkillMaster
    {
        [SerializeField]
        private string cardId;
        public string CardId { get { return cardId; } }
        [SerializeField]
        private int skillId;
        public int SkillId { get { return skillId; } }
        [SerializeField]
        private string skillName;
        public string SkillName { get { return skillName; } }
        [SerializeField]
        private Timing triggerTiming;
        public Timing TriggerTiming { get { return triggerTiming; } }
        [SerializeField]
        private TriggerType[] triggerTypes;
        public TriggerType[] TriggerTypes { get { return triggerTypes; } }
        [SerializeField]
        private float[] triggerValues;
        public float[] TriggerValues { get { return triggerValues; } }
        [SerializeField]
        private float effectTime;
        public float EffectTime { get { return effectTime; } }
        [SerializeField]
        private Timing fireTiming;
        public Timing FireTiming { get { return fireTiming; } }
        [SerializeField]
        private FireType[] fireTypes;
        public FireType[] FireTypes { get { return fireTypes; } }
        [SerializeField]
        private int[] fireValues;
        public int[] FireValues { get { return fireValues; } }
        [SerializeField]
        private EffectType effectType;
        public EffectType EffectType { get { return effectType; } }
        [SerializeField]
        private int effectValue;
        public int EffectValue { get { return effectValue; } }

        /// <summary>
        /// Integer arguments are cast to enums without checking their range, and effectTime is
        /// narrowed from double to float.
        /// </summary>
        public void Set(string cardId, int skillId, string skillName, int triggerTiming, string types, string values, double effectTime,
            int fireTiming, string fireTypes, string fireValues, int effectType, int effectValue)
        {
            this.cardId = cardId;
            this.skillId = skillId;
            this.skillName = skillName;

            this.triggerTiming = (Timing)triggerTiming;
            // Worked example: "1,3" becomes two entries, cast from 1 and 3. An empty or
            // non-numeric token makes int.Parse throw, so an empty types string fails here.
            this.triggerTypes = (Array.ConvertAll(types.Split(','), (str) => (TriggerType)int.Parse(str)));
            this.triggerValues = (values.ToFloatArray(0f));
            this.effectTime = (float)effectTime;

            this.fireTiming = (Timing)fireTiming;
            this.fireTypes = (Array.ConvertAll(fireTypes.Split(','), (str) => (FireType)int.Parse(str)));
            // This must hold at least as many entries as fireTypes, because SkillData reads both
            // with the same index.
            this.fireValues = (fireValues.ToIntArray(0));

            this.effectType = (EffectType)effectType;
            this.effectValue = effectValue;
        }
    }
}
