/*
 * Refreshes displayText on every enable with the SpecifiedTrancationsAndroid string from the
 * default asset's StringBundleData.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplaySpecifiedTrancationsPopup : MonoBehaviour
{
    [SerializeField] Text displayText;
    public void OnEnable()
    {
        // StringBundleData の SpecifiedTrancationsAndroid を表示。
        StringBundleData stringBundleData = SingletonClass<GameData>.Instance.DefaultAsset.GetData<StringBundleData>();
        displayText.text = stringBundleData.SpecifiedTrancationsAndroid;
    }
}
