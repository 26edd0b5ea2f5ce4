/*
 * Fills the greeting-finished screen. The friend's name is enlarged to a fixed font size and
 * inserted into the localized message, and three number sprites show the points gained, the points
 * before the greeting and the points after it.
 */
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;
using RichTextUtility;

/// <summary>
/// フレンド挨拶完了シーンスクリプト
/// </summary>
public class FriendGreetingComplete : MonoBehaviour
{
    // フォントサイズ設定
    private const int nameFontSize = 36;

    /// <summary>
    /// メッセージテキスト
    /// </summary>
    [SerializeField]
    private Text messageText;

    /// <summary>
    /// 増加ポイント画像コントローラー
    /// </summary>
    [SerializeField]
    private NumberSpriteController addFpImage;

    /// <summary>
    /// 挨拶前結果画像コントローラー
    /// </summary>
    [SerializeField]
    private NumberSpriteController resultBeforeFpImage;

    /// <summary>
    /// 挨拶後結果画像コントローラー
    /// </summary>
    [SerializeField]
    private NumberSpriteController resultAfterFpImage;

    /// <summary>
    /// 初期化　挨拶完了用
    /// 　リクエスト送信で起こったエラー以外は全てポップアップで制御
    /// </summary>
    public void Init(string name, int beforeFp, int addFp)
    {
        // フレンド名のフォントサイズ変更
        string changeSizeName = StringExtensions.ChangeFontSize(name, nameFontSize);
        messageText.text = string.Format(TextManager.Get(TextType.Friend.GreetFinished), changeSizeName);

        // 増加ポイント
        addFpImage.SetSprite(addFp, false, false);

        // 挨拶前結果
        resultBeforeFpImage.SetSprite(beforeFp, false, false);

        // 挨拶後結果を求める
        int afterAddFp = SingletonClass<GameData>.Instance.UserData.FanClubPoint;
        // The after value is read from stored user data rather than computed as beforeFp + addFp,
        // so that data must already hold the updated total when Init runs.
        resultAfterFpImage.SetSprite(afterAddFp, false, false);
    }
}
