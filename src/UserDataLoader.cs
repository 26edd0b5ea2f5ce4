using UnityEngine;

/// <summary>
/// Loads and saves the UserSaveData in PlayerPrefs under the key of MasterConfig.userDataKey.
/// </summary>
public static class UserDataLoader
{
	static UserSaveData saveData;

	/// <summary>
	/// The saved data, loaded on first use; with nothing saved, the values of InitUserData.
	/// </summary>
	public static UserSaveData SaveData
	{
		get
		{
			if (saveData == null)
			{
				saveData = Load();
			}
			return saveData;
		}
	}

	/// <summary>
	/// Writes the data to PlayerPrefs.
	/// </summary>
	public static void Save()
	{
		PlayerPrefs.SetString(GameMaster.Config.userDataKey, JsonUtility.ToJson(SaveData));
		PlayerPrefs.Save();
	}

	static UserSaveData Load()
	{
		var json = PlayerPrefs.GetString(GameMaster.Config.userDataKey, string.Empty);
		if (string.IsNullOrEmpty(json))
		{
			var init = GameMaster.GetData<InitUserData>();
			if (init == null || init.data == null)
			{
				return new UserSaveData();
			}
			// A copy, so the asset keeps its first values.
			json = JsonUtility.ToJson(init.data);
		}
		return JsonUtility.FromJson<UserSaveData>(json);
	}
}
