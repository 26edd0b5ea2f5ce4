/*
 * One row showing an entered serial. Its delete button asks the RegistController given to SetText
 * to remove that serial, then destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class InputSerialController : MonoBehaviour
{
	[SerializeField]
	private Button deleteButton = null;
	[SerializeField]
	private Text inputText = null;

	private RegistController register = null;
	public string InputSerial { get { return inputText.text; } }

	void OnDestroy()
	{
		inputText.text = string.Empty;
		Destroy(inputText);
	}

	void Awake()
	{
		// delete button click.
		deleteButton.OnClickAsObservable()
					.Subscribe(_ =>
		{
			// Double spaces are stripped, so the value removed can differ from the text shown.
			string deleteSerialCode = inputText.text.Replace("  ", string.Empty);

			register.DeleteSerialFromList(deleteSerialCode);

			Destroy(gameObject);
		}).AddTo(gameObject);
	}

	/// <summary>
	/// Until this is called, register is null and a delete click fails.
	/// </summary>
	public void SetText(RegistController register, string inputSerial)
	{
		this.register = register;
		inputText.text = inputSerial;
	}
}
