using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Skill
{
    public class SkillBoard : MonoBehaviour
    {
        [SerializeField] private Text levelText;
        [SerializeField] private Text nameText;
        [SerializeField] private Image typeImage;
        [SerializeField] private Sprite[] typeSprites;
        private System.IDisposable endSubscription;

        /// <summary>
        /// Shows the banner for one skill. endEvent receives idx when the animation state has
        /// played past its end.
        /// </summary>
        public void Play(int idx, SkillData skillData, System.Action<int> endEvent)
        {
            levelText.text = skillData.Level.ToString();
            nameText.text = skillData.Name;
            // CardCategoryType is used as a 1-based index into typeSprites: category 1 maps to
            // sprite 0. A value of zero, or one larger than the array, throws.
            typeImage.sprite = typeSprites[(int)skillData.CardCategoryType - 1];

            var trigger = GetComponent<Animator>().GetBehaviour<ObservableStateMachineTrigger>();
            // normalizedTime goes above 1 only after one full play of the state. The filter stays
            // true every update after that, so only the first match is taken.
            if (endSubscription != null) endSubscription.Dispose();
            endSubscription = trigger.OnStateUpdateAsObservable()
                .Where(info => 1f < info.StateInfo.normalizedTime)
                .Take(1)
                .Subscribe(_ => { endEvent(idx); })
                .AddTo(this.gameObject);
        }
    }
}
