/*
 * Holds game-wide state as a singleton: the user identity, character info rows, per-character max
 * levels, state-key flags, product ids and a cache of file hashes. Character info, file hashes and
 * the fallback max levels are read through DefaultAsset, so it must be set before those paths run.
 * SetUserInfo loads a user reply from the server into this class and several other managers. It
 * then hands completedEvent on to the brand data load.
 */
using System;
using System.Collections.Generic;
using UniLinq;

public class GameData : SingletonClass<GameData>
{
	private UserIdentity userData;

	private List<CharacterInfo.Param> characterInfos;

	public int[] charaMaxLevelList;

	private Dictionary<StateKey, bool> stateKeyList = new Dictionary<StateKey, bool>();

	public UserIdentity UserData
	{
		get
		{
			return this.userData;
		}
	}

	public DefaultAssetBundle DefaultAsset { get; set; }

	public Dictionary<StateKey, bool> StateKeyList
	{
		get
		{
			return this.stateKeyList;
		}
	}

	private List<CharacterInfo.Param> CharacterInfos
	{
		get
		{
            // Falls back to the CharacterInfo asset in DefaultAsset whenever the field is null,
            // which is also its state after Refresh.
            return this.characterInfos ?? DefaultAsset.GetData<CharacterInfo>().param;
        }
    }

	private Dictionary<string, string> cpkHashData;

	public GameData()
	{
		this.userData = new UserIdentity();
	}

	public string[] ProductIdList { get; private set; }

	/// <summary>
	/// Clears the caches so the next GetCpkHash rebuilds its hashes from the current DefaultAsset.
	/// </summary>
	public void Refresh()
	{
		this.characterInfos = null;
		this.cpkHashData = null;
	}

	/// <summary>
	/// The enum value is treated as 1-based, so a value of 3 reads row index 2. An index at or past
	/// Count returns default(CharacterInfo.Param).
	/// </summary>
	public CharacterInfo.Param GetCharacterInfo(GameUnit.Name charaType)
	{
		var param = default(CharacterInfo.Param);
		if (charaType.GetHashCode() - 1 < this.CharacterInfos.Count)
		{
			param = this.CharacterInfos[charaType.GetHashCode() - 1];
		}
		return param;
	}

	/// <summary>
	/// Uses the same 1-based lookup as the GameUnit.Name overload, but for Scenario.CharaType
	/// values.
	/// </summary>
	public CharacterInfo.Param GetCharacterInfo(Scenario.CharaType charaType)
	{
		var param = default(CharacterInfo.Param);
		if (charaType.GetHashCode() - 1 < this.CharacterInfos.Count)
		{
			param = this.CharacterInfos[charaType.GetHashCode() - 1];
		}
		return param;
	}

	/// <summary>
	/// Builds the file-name-to-hash cache on first use. With no DefaultAsset or no CpkVersionData,
	/// the cache stays empty until Refresh. Unknown keys return an empty string.
	/// </summary>
	public string GetCpkHash(string key)
	{
        if (this.cpkHashData == null)
		{
			this.cpkHashData = new Dictionary<string, string>();
			if (this.DefaultAsset != null)
			{
				CpkVersionData data = this.DefaultAsset.GetData<CpkVersionData>();
				if (data != null)
				{
					foreach (CpkVersionData.Version version in data.Versions)
					{
						this.cpkHashData.Add(version.FileName, version.Hash);
					}
				}
			}
		}
		return (!this.cpkHashData.ContainsKey(key)) ? string.Empty : this.cpkHashData[key];
	}

	/// <summary>
	/// Rebuilds the flags so that every StateKey gets an entry. A flag is true when any given
	/// string matches the key's name, ignoring case; for example, "waitingforreview" sets
	/// WaitingForReview. Strings that match no key are ignored.
	/// </summary>
	public void SetStateKeys(string[] stateKeys)
	{
		List<string> targetKeyList = new List<string>(stateKeys);
		this.stateKeyList.Clear();
		foreach (var gameDataStateKey in Enum.GetValues(typeof(StateKey)))
		{
			StateKey key = (StateKey)gameDataStateKey;
			this.stateKeyList.Add(key, null != targetKeyList.FirstOrDefault(l => l.ToLower() == key.ToString().ToLower()));
		}
	}

	public void SetUserInfo(NwDataTitleGetUser.OutParameter data, Action completedEvent)
	{
		this.UserData.Set(data.user_data);
		SingletonClass<CardDataManager>.Instance.InitSettingDatas(data.latest_card_version, data.card_list);
		SingletonClass<DeckDataManager>.Instance.InitSettingsDatas(data.deck_list);
		this.UserData.Set(new UnreadFlags(data.is_unread_main, data.is_unread_charas, data.is_unread_event));
        this.ProductIdList = CSVExtentions.CSVSplit(data.product_ids);

        // Max levels sent as CSV are parsed into ints. Otherwise every character gets
        // BasicData.CharaMaxLevel, with one slot per GameUnit.Name value.
        if (!string.IsNullOrEmpty(data.chara_max_levels)) {
			this.charaMaxLevelList = CSVExtentions.ToIntArray(data.chara_max_levels, 0);
		} else {
			var charaNum = Enum.GetValues (typeof(GameUnit.Name)).Length;
			this.charaMaxLevelList = new int[charaNum];
			for (int i = 0; i < charaNum; i++) {
				this.charaMaxLevelList [i] = SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData> ().CharaMaxLevel;
			}
		}
		SingletonClass<BrandDataManager>.Instance.LoadBrandDataList(completedEvent);
	}

	/// <summary>
	/// Uses the same 1-based index as GetCharacterInfo but has no range check, so SetUserInfo must
	/// have filled charaMaxLevelList first.
	/// </summary>
	public int GetMaxLevel(GameUnit.Name charaType)
	{
		return charaMaxLevelList[charaType.GetHashCode() - 1];
	}

	public enum StateKey
	{
		WaitingForReview
	}
}
