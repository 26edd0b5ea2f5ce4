/*
 * Shows a paged rule viewer: one image and description per page, over a dimming block image. A
 * mouse release turns the page, and a close button appears after the last page. Create sets page
 * 1, the page-count sprites and the first page's content, then InitSetting opens the panel and
 * subscribes to the close button and to per-frame clicks. Open and Close animate scale and block
 * alpha over animationTime. Both inputs are ignored until the open animation has finished.
 */
using System;
using CRI.Adx2;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class BaseRuleController : MonoBehaviour 
{
	#region properties

	public bool IsClosed { get; set; }
		
	#endregion

	#region fields

	[SerializeField]
	protected Image blockImage;

	[SerializeField]
	protected RawImage showImage;

	[SerializeField]
	protected Text ruleText;

	[SerializeField]
	protected Button closeButton;

	[SerializeField]
	protected Image arrow;

	[SerializeField]
	protected Image currentPageImage;

	[SerializeField]
	protected Image maxPageImage;

	[SerializeField]
	protected Sprite[] pageSprites;

	[SerializeField]
	protected AnimationCurve curve;

	[SerializeField]
	protected float animationTime = 0.2f;

	protected RuleData ruleData;
	protected bool isOpened = false;
	protected int currentPage;
	protected int maxPage;

	#endregion

	#region public

	/// <summary>
	/// pageSprites is indexed directly by page number, so it needs at least maxPage + 1 entries. A
	/// null blockImage argument keeps the serialized one.
	/// </summary>
	public virtual void Create(RuleData ruleData, Image blockImage)
	{
		this.blockImage = (null != blockImage) ? blockImage : this.blockImage;
		this.blockImage.gameObject.SetActive(true);

		IsClosed = false;
		isOpened = false;
		currentPage = 1;

		maxPage = ruleData.RuleTexts.Length;
		maxPageImage.sprite = pageSprites[maxPage];
		currentPageImage.sprite = pageSprites[currentPage];

		this.ruleData = ruleData;

		if(null != this.ruleData)
		{
			showImage.texture = ruleData.Textures[currentPage - 1];
			ruleText.text = ruleData.RuleTexts[currentPage - 1].Description;
			InitSetting();
		}
	}

	#endregion

	#region protected, private

	protected virtual void InitSetting()
	{
		Open();

		closeButton.OnClickAsObservable()
			.Where(_ => isOpened)
			.Subscribe(_ => 
			{ 
				Close();
			}).AddTo(gameObject);

		// Each release while open advances one page, up to one past maxPage. With three rule texts
		// the clicks go 1 to 2 to 3, and the third click makes it 4, which shows the close button
		// and hides the arrow. From then on currentPage <= maxPage is false and clicks are
		// ignored.
		this.UpdateAsObservable()
			.Where (_ => isOpened && Input.GetMouseButtonUp (0) && currentPage <= maxPage)
			.Subscribe (_ => {
				currentPage++;

				// The sound-effect enum value is looked up by its name on every click and then
				// played locally.
				var se = (CRI.Adx2.SoundSe)Enum.Parse(typeof(CRI.Adx2.SoundSe), "se_option_01");
				CriSoundManager.Instance.PlayLocal(se, false);

				// Page numbers start at 1 while Textures and RuleTexts start at 0, hence
				// currentPage - 1.
				if(currentPage <= maxPage)
				{
					currentPageImage.sprite = pageSprites[currentPage];
					showImage.texture = ruleData.Textures[currentPage - 1];
					ruleText.text = ruleData.RuleTexts[currentPage - 1].Description;
				}

				if(currentPage > maxPage)
				{
					closeButton.gameObject.SetActive(true);
					arrow.gameObject.SetActive(false);
				}
			}).AddTo (gameObject);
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
	
	void OnDestory()
	{
		blockImage.sprite = null;
		showImage.texture = null;

		if(null != ruleData)
		{
			ruleData.Release();
		}
		ruleData = null;
	}

	#endregion
}
