/*
 * Creates the shared Triggers in Start and builds and registers a SkillData for each master passed
 * to Regist. Destroying it resets EventRegister, which drops every registered skill.
 */
using UnityEngine;

namespace Skill
{
    public class SkillManager : SingletonMonoBehaviour<SkillManager>
    {
        Triggers trigger;
        private void Start()
        {
            trigger = new Triggers();
        }

        public void Regist(SkillMaster masterData)
        {
            // Only the event subscriptions hold the SkillData, so no list is kept here. Calling
            // Regist before Start runs passes a null trigger.
            var skillData = new SkillData(masterData, trigger);
            skillData.RegistEvent();
        }

        protected override void OnDestroy()
        {
            trigger = null;
            EventRegister.Reset();
            base.OnDestroy();
        }
    }
}
