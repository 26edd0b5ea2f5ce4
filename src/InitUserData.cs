/*
 * Asset holding the initial UserSaveData values, creatable from the ScriptableObject/InitUserData
 * menu.
 */
using UnityEngine;
/// <summary>
/// ユーザーデータ初期値ScriptableObject
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/InitUserData", fileName = "UserSaveData", order = 100)]
public class InitUserData : ScriptableObject
{
    public UserSaveData data;
}
