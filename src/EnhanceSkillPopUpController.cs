/*
 * Shows a skill's name with its new level, plus the level before and after enhancement.
 */
using UnityEngine;
using VELBEVEX;
using UnityEngine.UI;

public class EnhanceSkillPopUpController : BasePopUpController {

    [SerializeField]
    private Text skillName;
    [SerializeField]
    private Text beforeLevel;
    [SerializeField]
    private Text afterLevel;

    public override void Close() {

        base.Close();
    }

    /// <summary>
    /// The name gets the new level appended in the level format; the after text uses its own
    /// format.
    /// </summary>
    public void Set(string beforeLevel, string level, string skillName) {
        string format = TextManager.Get(TextType.Card.LevelFormat);
        string afterForamt = TextManager.Get(TextType.CardEnhance.AfterLevel);
        this.skillName.text = skillName + string.Format(format, level);
        this.beforeLevel.text = string.Format(format, beforeLevel); ;
        this.afterLevel.text = string.Format(afterForamt, level);
    }
}
