using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one skill's level before and after an upgrade.
/// </summary>
public class EnhancePopUpController : BasePopUpController
{
    [SerializeField]
    private Text skillName;
    [SerializeField]
    private Text beforeLevel;
    [SerializeField]
    private Text afterLevel;

    /// <summary>
    /// Only calls the base Close; nothing is added.
    /// </summary>
    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// 強化メッセージ設定
    /// </summary>
    public void Set(string beforeLevel, string level, string skillName)
    {
        string skillLevelText = TextManager.Get(VELBEVEX.TextType.CardEnhance.SkillLevel);
        string afterLevelText = TextManager.Get(VELBEVEX.TextType.CardEnhance.AfterLevel);

        // Both the skill name line and the before line use the skill level template, with the new
        // level and the old one respectively.
        this.skillName.text = skillName + string.Format(skillLevelText, level);

        this.beforeLevel.text = string.Format(skillLevelText, beforeLevel);
        // The after line uses its own template with the new level.
        this.afterLevel.text = string.Format(afterLevelText, level);
    }
}
