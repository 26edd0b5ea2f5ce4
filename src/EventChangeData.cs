/*
 * An editor-created asset that holds an exchange rule, a dedicate display texture and a sprite. It
 * exposes them through read-only properties and drops them all on Release.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "ScriptableObject/EventChangeData", fileName = "EventChangeData", order = 212)]
public class EventChangeData : ScriptableObject 
{
	#region SerializeFields
	/// <summary>
	/// 交換ルールデータ
	/// </summary>
	[SerializeField]
	private RuleData changeRuleData;

	/// <summary>
	/// 天井演出
    /// 16:9の上下左右 4096(w) x 1244(h) png
	/// </summary>
	[SerializeField]
	private Texture2D dedicateTexture;

	[SerializeField]
	private Sprite moveDshopSprite;
	#endregion

	#region Fields
	#endregion

	#region Properties
	public RuleData ChangeRuleData { get { return changeRuleData; } }
	public Texture2D DedicateTexture { get { return dedicateTexture; } }
	public Sprite MoveDshopSprite { get { return moveDshopSprite; } }
	#endregion

	#region PublicMethods

	/// <summary>
	/// Releases the rule data before nulling it, then clears the texture and sprite references. A
	/// second call skips the rule step because of the null check.
	/// </summary>
	public void Release()
	{
		if(changeRuleData != null)
		{
			changeRuleData.Release();
			changeRuleData = null;
		}
		dedicateTexture = null;
		moveDshopSprite = null;
	}

	#endregion
}
