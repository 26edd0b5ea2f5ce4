/*
 * Drives one refine toggle button whose on/off state is stored in a shared array in the card data
 * manager's sort setting, indexed by the hash code of refineType. IsRefine holds a pending value.
 * ButtonActiveChange sets it, UpdateRefine writes it to the shared array and reports whether it
 * changed, and BackSettingBeforeChange discards it by rereading the array. Update swaps the button
 * and text sprites between lit and gray every frame, so the image follows IsRefine without
 * explicit refresh calls.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// 洗練のボタンになるクラス
/// </summary>
public class RefineController : MonoBehaviour
{
    [SerializeField]
    private Sprite refineSprite;

    [SerializeField]
    private Sprite refineGraySprite;

    [SerializeField]
    private Sprite refineTextSprite;

    [SerializeField]
    private Sprite refineTextGraySprite;

    [SerializeField]
    private Image image;

    [SerializeField]
    private Image textImage;

    [SerializeField]
    private RefineType refineType;

    /// <summary>
    /// ボタンを取得
    /// </summary>
    public Button Button { get { return this.GetComponent<Button>(); } }

    /// <summary>
    /// 対象の洗練情報の取得
    /// </summary>
    public bool IsRefine { get; set; }

    /// <summary>
    /// ドレス設定データ
    /// </summary>
    private CardSortSetting SettingData { get { return SingletonClass<CardDataManager>.Instance.SortSetting; } }

    /// <summary>
    /// 初回起動時の処理
    /// </summary>
    private void Awake()
    {
        // データから洗練状態を取得
        this.IsRefine = this.SettingData.IsRefines[this.refineType.GetHashCode()];

        // Awake always starts gray; OnEnable and Update then choose the sprites from the stored
        // state.
        this.image.sprite = this.refineGraySprite;
        this.textImage.sprite = this.refineTextGraySprite;
    }

    /// <summary>
    /// 表示した際に一番最初に呼ばれます
    /// </summary>
    private void OnEnable()
    {
        // データから洗練状態を取得
        this.IsRefine = this.SettingData.IsRefines[this.refineType.GetHashCode()];

        // Setting the sprites here makes the button correct as soon as it is enabled, before the
        // first Update.
        if (IsRefine)
        {
            this.image.sprite = this.refineSprite;
            this.textImage.sprite = this.refineTextSprite;
        }
        else
        {
            this.image.sprite = this.refineGraySprite;
            this.textImage.sprite = this.refineTextGraySprite;
        }
    }

    /// <summary>
    /// 洗練情報を現状データに反映させます
    /// </summary>
    public bool UpdateRefine()
    {
        // 差分があれば更新します
        if (this.SettingData.IsRefines[this.refineType.GetHashCode()] != this.IsRefine)
        {
            // Only a real difference writes through, so a true result tells the caller that the
            // shared setting changed.
            this.SettingData.IsRefines[this.refineType.GetHashCode()] = this.IsRefine;
            return true;
        }

        return false;
    }

    // 変更前の設定に戻します
    public void BackSettingBeforeChange()
    {
        // 洗練状態を取得
        this.IsRefine = this.SettingData.IsRefines[this.refineType.GetHashCode()];
    }

    /// <summary>
    /// ボタンのアクティブ状態の変更
    /// </summary>
    /// <param name="isRefine">洗練状態</param>
    public void ButtonActiveChange(bool isRefine)
    {
        // Only the pending state changes; the shared setting stays untouched until UpdateRefine.
        this.IsRefine = isRefine;
    }

    /// <summary>
    /// 毎フレーム呼ばれる処理
    /// </summary>
    private void Update()
    {
        // 洗練状態に合わせて画像を切り替える
        if (this.IsRefine)
        {
            this.image.sprite = this.refineSprite;
            this.textImage.sprite = this.refineTextSprite;
        }
        else
        {
            this.image.sprite = this.refineGraySprite;
            this.textImage.sprite = this.refineTextGraySprite;
        }
    }
}
