/*
 * Static helpers that build asset paths from AssetName formats and pass loaded models to
 * callbacks. Costume and accessory meshes go through LoaderManager.LoadData, while hair uses
 * ResourceManager.LoadObject and calls back immediately.
 */
using VELBEVEX;
using System;

public class ModelLoader
{
	private static readonly string hairPathFormat = "CharaModel/Hair/{0}/{1}/Hair";

	private static readonly string defaultHairName = "norm";

	public static void LoadModel(string modelPath, GameUnit.CharaMeshType type, Action<GameUnit.CharaMeshType, CharaMeshData> getEvent)
	{
		string assetPath = string.Format(GameMaster.GetData<AssetName>().CostumePathFormat, modelPath, type);
		LoaderManager.LoadData(assetPath, delegate(string assetName, CharaMeshData asset)
		{
			if (null == asset)
			{
				LHDebug.LogError($"LoadModel(): {modelPath}");
			}
			// The callback runs even when loading failed, receiving null after the error is
			// logged.
			getEvent(type, asset);
		});
	}

	public static void LoadAccessoryModel(string acceName, Action<string, AccessoryMeshData> getEvent)
	{
		string assetPath = string.Format(GameMaster.GetData<AssetName>().AccessoryPathFormat, acceName);
		LoaderManager.LoadData(assetPath, GameMaster.GetData<AssetName>().AccessoryName, delegate(string assetName, AccessoryMeshData asset)
		{
			if (null == asset)
			{
				LHDebug.LogError($"LoadAccessoryModel(): {acceName}");
			}
			getEvent(acceName, asset);
		});
	}

	public static void LoadHairModel(GameUnit.Name charaType, Action<HairModel> getEvent)
	{
		LoadHairModel(charaType, defaultHairName, getEvent);
	}

	public static void LoadHairModel(GameUnit.Name charaType, int hairId, Action<HairModel> getEvent)
	{
		// Zero or negative ids fall back to "norm"; otherwise the name is "acce" plus at least two
		// digits, so 7 gives "acce07" and 123 gives "acce123".
		if (hairId <= 0)
		{
			LoadHairModel(charaType, defaultHairName, getEvent);
		}
		else
		{
			LoadHairModel(charaType, string.Format("acce{0:D2}", hairId), getEvent);
		}
	}

	public static void LoadHairModel(GameUnit.Name charaType, string hairName, Action<HairModel> getEvent)
	{
		// For example, hairName "acce07" loads "CharaModel/Hair/{charaType}/acce07/Hair".
		HairModel asset = ResourceManager.LoadObject<HairModel>(string.Format(hairPathFormat, charaType, hairName));
		getEvent(asset);
	}
}
