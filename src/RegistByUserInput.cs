/*
 * Lets the user type a serial code, mirrors it into a display label, and hands it to Register.
 * Start wires three subscriptions. A per-frame check enables the button only when Register is not
 * full, not busy, and the text without spaces is exactly Register.SerialCodeLength long. A
 * value-changed handler caps and uppercases the text. A click handler strips spaces and calls
 * RegistCard.
 */
using VELBEVEX;

using UniRx;
using UniRx.Triggers;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユーザーが入力して登録を行うクラス
/// </summary>
public class RegistByUserInput : BaseRegist
{

	/// <summary>
	/// Caps typed input at 16 non-space characters; the button check compares against
	/// Register.SerialCodeLength instead.
	/// </summary>
	private const int limitCodeCount = 16;

	#region Seriallize
	[SerializeField]
	private InputField inputField;
	[SerializeField]
	private Button registButton;
	[SerializeField]
	private Text serialCode;
	#endregion

	#region Monobehaviour Methods

	private void Start()
	{
		// 登録ボタンの非活性処理
		this.UpdateAsObservable()
				.TakeUntilDestroy(this.gameObject)
				.Subscribe(_ =>
				{
					if (!Register.IsMaxInput && CheckTextsLength() && !Register.IsBusy)
					{
						registButton.interactable = true;
					}
					else
					{
						registButton.interactable = false;
					}

					if (Register.IsMaxInput)
					{
						inputField.interactable = false;
					}
					else
					{
						inputField.interactable = true;
					}
				});

		// 入力欄の値が変更された時の処理
		inputField.OnValueChangedAsObservable()
			.Subscribe(inputText =>
			{
				// Input with more than 16 non-space characters is cut to its first 16, spaces removed;
				// this branch skips ToUpper, so lowercase survives here until RegistCard uppercases it.
				if (inputText.Replace(" ", string.Empty).Length > limitCodeCount)
				{
					inputText = inputText.Replace(" ", string.Empty).Substring(0, limitCodeCount);
					// Setting inputField.text inside its own value-changed handler raises the
					// event again; that second pass sees at most 16 characters and takes the else
					// branch.
					inputField.text = inputText;
					serialCode.text = inputText;
				}
				else
				{
					inputText = inputText.ToUpper();
					inputField.text = inputText;
					serialCode.text = inputText;
				}
			})
			.AddTo(this.gameObject);

		// 登録ボタンが押された時の処理
		registButton.OnClickAsObservable()
			.TakeUntilDestroy(this.gameObject)
			.Subscribe(_ =>
			{
				string serialcode = inputField.text;
				serialcode = serialcode.Replace(" ", string.Empty);
				RegistCard(serialcode);
			})
			.AddTo(this.gameObject);
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// 登録処理のメソッド
	/// </summary>
	/// <param name="targetSerialCode"></param>
	protected override void RegistCard(string targetSerialCode)
	{
		// Only full-length codes reach SetSerialCode, and the field is cleared only when Register
		// reports the code was added, so a rejected code stays for editing.
		if (targetSerialCode.Length == Register.SerialCodeLength && Register.SetSerialCode(targetSerialCode.ToUpper()))
		{
			inputField.text = string.Empty;
		}
		// The per-frame check in Start turns the button back on next frame if the conditions still
		// hold.
		registButton.interactable = false;

	}

	protected override void FinishRegist()
	{
		inputField.text = string.Empty;
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// 入力された文字数が条件を満たしているかを確認するメソッド
	/// </summary>
	/// <returns></returns>
	private bool CheckTextsLength()
	{
		int totalLength = inputField.text.Replace(" ", string.Empty).Length;
		return totalLength == Register.SerialCodeLength;
	}
	#endregion
}
