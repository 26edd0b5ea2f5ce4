/*
 * Drives a footer's decision and return buttons. Start forwards their clicks to the DecisionEvent
 * and ReturnEvent handlers. SetType shows or hides each button, SetEnableButtons and
 * SetInteractable control input, and ResetAction drops all handlers. Because each click reads the
 * event at click time, handlers can be swapped at any point after Start.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;

public class MenuFooter : MonoBehaviour {
	public enum Type {
		ReturnDecision = 0,
		Return,
		Decision,
		None,
	}

	public enum ButtonType {
		Decision = 0,
		Return,
		All,
	}
	
	[SerializeField] private Button decisionBtn;
	[SerializeField] private Button returnBtn;

	public event Action DecisionEvent;
	public event Action ReturnEvent;

	void Start()
	{
		this.decisionBtn.OnClickAsObservable().Subscribe(_ =>
		{
			// The null check covers clicks that arrive with no handler attached, for example after
			// ResetAction.
			if (DecisionEvent != null) {
				DecisionEvent();
			}
		}).AddTo(gameObject);

		this.returnBtn.OnClickAsObservable().Subscribe(_ =>
		{
			if (ReturnEvent != null) {
				ReturnEvent();
			}
		}).AddTo(gameObject);
	}

	/// <summary>
	/// ボタンの有効化状態を設定する
	/// </summary>
	/// <param name="isEnable">If set to <c>true</c> is enable.</param>
	public void SetEnableButtons(bool isEnable)
	{
		// Disabling the Button components stops click handling but leaves the buttons visible and
		// their interactable flags unchanged.
		this.decisionBtn.enabled	= isEnable;
		this.returnBtn.enabled		= isEnable;
	}

	/// <summary>
	/// Buttonにインタラクティブ状態を設定する
	/// </summary>
	/// <param name="buttonType">Button type.</param>
	/// <param name="isInteractable">If set to <c>true</c> is interactable.</param>
	public void SetInteractable(ButtonType buttonType, bool isInteractable)
	{
		switch (buttonType) {
			case ButtonType.Decision:
				this.decisionBtn.interactable = isInteractable;
				break;
			case ButtonType.Return:
				this.returnBtn.interactable = isInteractable;
				break;
			case ButtonType.All:
				this.decisionBtn.interactable = isInteractable;
				this.returnBtn.interactable = isInteractable;
				break;
		}
	}

	/// <summary>
	/// 戻ると決定の有効化の設定
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetType(Type type)
	{
		switch (type) {
			case Type.ReturnDecision:
				this.decisionBtn.gameObject.SetActive(true);
				this.returnBtn.gameObject.SetActive(true);
				break;
			case Type.Return:
				this.decisionBtn.gameObject.SetActive(false);
				this.returnBtn.gameObject.SetActive(true);
				break;
				
			case Type.Decision:
				this.decisionBtn.gameObject.SetActive(true);
				this.returnBtn.gameObject.SetActive(false);
				break;
				
			case Type.None:
				this.decisionBtn.gameObject.SetActive(false);
				this.returnBtn.gameObject.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// アクションをクリア
	/// </summary>
	public void ResetAction() {
		// Assigning null from inside the class removes every subscriber at once, which outside
		// callers using += and -= cannot do.
		this.DecisionEvent = null;
		this.ReturnEvent = null;
	}
}
