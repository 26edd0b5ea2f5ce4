/*
 * Shows one store product's title and price and passes clicks on its buy button to a callback.
 * SetData supplies the product and the callback. The click subscription made in Start fires only
 * while a product is set and can be bought, and it is disposed together with the GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UniRx;

public class IAPBoard : MonoBehaviour
{
	private Action<Product> ClickEvent;

	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text priceText;

	[SerializeField]
	private Button buyBtn;

	private Product product;

	private void Start()
	{
		(from _ in this.buyBtn.OnClickAsObservable()
		 where this.product != null && this.product.availableToPurchase
		 select _).Subscribe(delegate(Unit _)
		{
			this.ClickEvent.Invoke(this.product);
		}).AddTo(base.gameObject);
	}

	public void SetData(Product product, Action<Product> clickEvent)
	{
		this.product = product;
		this.ClickEvent = clickEvent;
		this.nameText.text = product.metadata.localizedTitle;
		this.priceText.text = product.metadata.localizedPriceString;
		this.buyBtn.interactable = product.availableToPurchase;
	}
}
