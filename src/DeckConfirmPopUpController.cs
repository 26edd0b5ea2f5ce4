/*
 * Yes/no/close confirmation popup that records the first button pressed in SelectType. Each button
 * stream passes clicks only while SelectType is None and takes a single click, so once any button
 * is pressed, later clicks on every button are ignored. Closing the popup any other way destroys
 * its object.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class DeckConfirmPopUpController : BasePopUpController
{
	//どのボタンが押されたかチェック
	public enum ButtonType
	{
		None,
		Yes,
		No,
		Close,
	}

	public ButtonType SelectType { get; private set;}


	[SerializeField]
	Button noButton;
	[SerializeField]
	Button yesButton;
	[SerializeField]
	Button closeButton;


	//初期化
	void Start ()
	{
		//何も押していない状態で初期化
		SelectType = ButtonType.None;

		//スワイプ系で勝手に閉じた場合それを処理
		OnClosed = () => 
		{
			Destroy(gameObject);
		};

		yesButton.OnClickAsObservable()
			.Where(_ => SelectType == ButtonType.None)
			.Take (1)
			.Subscribe (_ => SelectType = ButtonType.Yes)
			.AddTo (gameObject);

		noButton.OnClickAsObservable ()
			.Where (_ => SelectType == ButtonType.None)
			.Take (1)
			.Subscribe (_ => SelectType = ButtonType.No)
			.AddTo (gameObject);

		closeButton.OnClickAsObservable ()
			.Where (_ => SelectType == ButtonType.None)
			.Take (1)
			.Subscribe (_ => SelectType = ButtonType.Close)
			.AddTo (gameObject);
	}
}
