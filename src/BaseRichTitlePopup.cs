/*
 * Shows a title texture in a popup that scales in over a dimming block image and scales out again
 * when its OK or cancel button is pressed. Create stores the callbacks and texture, then Init
 * starts the open animation and wires up the buttons. Each button runs its callback before calling
 * Close. Open and Close run per-frame subscriptions that stop once isOpened or IsClosed is set,
 * and every subscription is disposed along with this GameObject.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class BaseRichTitlePopup : MonoBehaviour
{
	#region properties

	/// <summary>
	/// Close sets this true when its animation ends, so callers can poll it to learn that the popup
	/// has finished closing.
	/// </summary>
	public bool IsClosed { get; set; }

	#endregion

	#region fields

	[SerializeField]
	Button cancelButton;

	[SerializeField]
	Button okButton;

	[SerializeField]
	protected Image blockImage;

	[SerializeField]
	protected RawImage titleImage;

	[SerializeField]
	protected AnimationCurve curve;

	[SerializeField]
	protected float animationTime = 0.2f;

	protected bool isOpened = false;
	
	protected Action okEvent;
	protected Action cancelEvent;

	#endregion

	#region public

	/// <summary>
	/// The blockImage argument replaces the serialized one and is switched on here, so it must not
	/// be null.
	/// </summary>
	public void Create(Texture2D titleTex, Image blockImage, Action okEvent = null, Action cancelEvent = null)
	{
		this.blockImage = blockImage;
		this.blockImage.gameObject.SetActive(true);
		this.okEvent = okEvent;
		this.cancelEvent = cancelEvent;

		IsClosed = false;
		isOpened = false;
		titleImage.texture = titleTex;

		Init();
	}

	#endregion

	#region protected, private
	
	protected void Init()
	{
		Open();

		if(null != cancelButton){
			cancelButton.OnClickAsObservable().Subscribe(x => {
				if(null != cancelEvent){
					cancelEvent();
				}

				Close();
			}).AddTo(gameObject);
		}

		if(null != okButton){
			okButton.OnClickAsObservable().Subscribe(x => {
				if(null != okEvent){
					okEvent();
				}

				Close();
			}).AddTo(gameObject);
		}
	}

	protected void Open()
	{
		float time = 0;
		float elapsedTime = 0;

		this.UpdateAsObservable()
			.TakeWhile(unit => !isOpened)
			.Subscribe(unit=>
			{
				time += Time.deltaTime;
				if(time > animationTime)
				{
					time = animationTime;
					isOpened = true;
				}

				// Progress runs from 0 to 1. With animationTime 0.2, after 0.1 s it is 0.5, which
				// gives scale curve(0.5) and block alpha 0.25, so the dimming peaks at half
				// opacity.
				elapsedTime = time / animationTime;
				transform.localScale = Vector3.one * curve.Evaluate(elapsedTime);
				blockImage.color = new Color(blockImage.color.r, blockImage.color.g, blockImage.color.b, elapsedTime * 0.5f);
			}).AddTo(gameObject);
	}

	protected void Close()
	{
		float time = 0;
		float elapsedTime = 0;

		this.UpdateAsObservable()
			.TakeWhile(unit => !IsClosed)
			.Subscribe(unit=>
			{
				time += Time.deltaTime;
				if(time > animationTime)
				{
					time = animationTime;
					IsClosed = true;
					blockImage.gameObject.SetActive(false);
				}

				elapsedTime = time / animationTime;
				transform.localScale = Vector3.one * (1 - curve.Evaluate(elapsedTime));
				blockImage.color = new Color(blockImage.color.r, blockImage.color.g, blockImage.color.b, (1 - elapsedTime) * 0.5f);
			}).AddTo(gameObject);
	}

	#endregion
}
