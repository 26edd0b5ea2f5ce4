/*
 * Opens the Android store review URL read from the game's default string data.
 */
using UnityEngine;

public class UniStoreOpener {
	public static void OpenStore(){
		StringBundleData stringBundleData = SingletonClass<GameData>.Instance.DefaultAsset.GetData<StringBundleData> ();
		Application.OpenURL (stringBundleData.StoreReviewUrlAndroid);
	}

}
