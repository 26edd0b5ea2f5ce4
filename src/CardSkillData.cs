/*
 * Plain holder for a card's skill id, current level and maximum level, all written together by Set
 * with no range checks.
 */
using UnityEngine;

public class CardSkillData
{
	/// <summary>スキルのID.</summary>
	public int SkillId{ get; set; }
	/// <summary>スキルレベル.</summary>
	public int SkillLevel{ get; set; }
	/// <summary>スキルの最大レベル.</summary>
	public int MaxSkillLevel{ get; set; }

	/// <summary>値をセットする.</summary>
	/// <param name="skillId">skillId.</param>
	/// <param name="skillLevel">skillLevel.</param>
	/// <param name="maxSkillLevel">MaxSkillLevel.</param>
	public void Set(int skillId, int skillLevel, int maxSkillLevel)
	{
		this.SkillId = skillId;
		this.SkillLevel = skillLevel;
		this.MaxSkillLevel = maxSkillLevel;
	}
}
