/*
 * Drives a boost button whose sprite and interactivity follow the boost timer and the item count.
 * Clicks go to the caller's callback unless the menu is busy. SetButton refreshes the look once,
 * then again whenever boostTime.IsFinishedBoostTime changes, which is checked every frame.
 */
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class BoostButton : MonoBehaviour
{
	[SerializeField]
	Button button;

	[SerializeField]
	Image image;

	[SerializeField]
	Sprite noPossessionSprite;

	[SerializeField]
	Sprite availableSprite;

	[SerializeField]
	Sprite boostSprite;

	[SerializeField]
	GameObject availableEffect;

	[SerializeField]
	BoostTime boostTime;

	public void SetButton(Action pressedEvent)
	{
		ChangeButtonSprite();

		this.ObserveEveryValueChanged(x => boostTime.IsFinishedBoostTime).Subscribe( v => {
			ChangeButtonSprite();
		}).AddTo(gameObject);

		button.OnClickAsObservable().Where(_ => !Menu.IsBusy).Subscribe(_ => {
			pressedEvent();
		}).AddTo(gameObject);
	}

	/// <summary>
	/// Picks one of three states in priority order. A running boost gives a red disabled tint and
	/// the boost sprite. Items in stock make the button clickable and show the effect. Otherwise
	/// the button gets a grey disabled tint.
	/// </summary>
	void ChangeButtonSprite()
	{
		var colors = button.colors;

		if(boostTime.EventBoostTime > 0){
			colors.disabledColor = new Color(1f, 0f, 0f, 1f);
			button.colors = colors;
			button.interactable = false;
			image.sprite = boostSprite;
			availableEffect.SetActive(false);
		}else if(0 < LiveSelect.BoostItemCount){
			image.sprite = availableSprite;
			button.interactable = true;
			availableEffect.SetActive(true);
		}else{
			colors.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			button.colors = colors;
			button.interactable = false;
			image.sprite = noPossessionSprite;
			availableEffect.SetActive(false);
		}
	}
}
