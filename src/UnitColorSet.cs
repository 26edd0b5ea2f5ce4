using UnityEngine;

/// <summary>
/// The members' colours, in the order of the member enum values (value 1 is the first colour).
/// </summary>
public class UnitColorSet : ScriptableObject
{
	[SerializeField] Color[] memberColorList;

	public Color[] MemberColorList { get { return memberColorList; } }

	/// <summary>
	/// The colour of the member with the given enum value.
	/// </summary>
	public Color GetMemberColor(int memberValue)
	{
		return memberColorList[memberValue - 1];
	}

	/// <summary>
	/// The colour of the user's favourite member.
	/// </summary>
	public Color GetCurrentMemberColor()
	{
		return GetMemberColor(SingletonClass<GameData>.Instance.UserData.OshimenType.GetHashCode());
	}
}
