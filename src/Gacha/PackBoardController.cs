/*
 * Lays out one purchase board for a gacha pack. The board colour, pack sprite, cost text, present
 * balloon and play button depend on whether the gacha is premium (Premium or LimitedTime) and
 * whether the tutorial has finished. Set picks the layout, then calls SetCost, then
 * SetShowPresent. That order matters because SetCost clears the pack's present name during the
 * tutorial, which makes SetShowPresent hide the balloon. Pressing the play button hands the pack
 * id to the caller's playEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using Gacha;
using System;
using RichTextUtility;
using Tutorial;

namespace Gacha
{
	public class PackBoardController : MonoBehaviour
	{
		private const int maxBalloonWidth = 535;
		private const string presentFormat = "+ {0}";
		private const float tutorialLineSpace = 0.35f;
		private const int tutorialFontSize = 18;
		private const int tutorialPositionY = -6;

		[SerializeField] private Image packCount;
		[SerializeField] private Sprite[] freePackSprites;
		[SerializeField] private Sprite[] premiumPackSprites;
		[SerializeField] private Sprite blueBoardSprite;
		[SerializeField] private Sprite orangdeBoardSprite;
		[SerializeField] private Text presentName;
		[SerializeField] private Text needCost;
		[SerializeField] private Text premiumText;
		[SerializeField] private Image boardImage;
		[SerializeField] private PlayButtonForIntValue playButton;
		[SerializeField] private Image ticketIcon;
		[SerializeField] private int premiumFrontFontSize = 30;
		[SerializeField] private int premiumEndFontSize = 34;
		[SerializeField] private int freeFrontFontSize = 40;
		[SerializeField] private int normalTextPositionY = -17;
		[SerializeField] private int premiumTextPositionY = -13;
		[SerializeField] private Image dailyLimit;
		[SerializeField] private Image balloon;

		public PlayButtonForIntValue PlayButton { get { return playButton; } }

		public void Set(GachaType gachaType, GachaData.Pack pack, bool isDailyOnce, Action<int> playEvent)
		{
			bool isPremium = gachaType == GachaType.Premium || gachaType == GachaType.LimitedTime;
			var isMoneyPlay = false;

			if (isPremium)
			{
				SetPremiumLayOut(pack, isDailyOnce);
				boardImage.sprite = orangdeBoardSprite;
				// For premium packs the cost is shown in tickets only when the user's matching
				// ticket balance covers it; otherwise SetCost shows the store price.
				isMoneyPlay = pack.CanTicketPlay(gachaType);
			}
			else
			{
				SetFreeLayOut(pack);
				// Free and event packs show a ticket cost whenever the pack has one (a
				// non-negative UseTicket), whether or not the user can afford it; affordability
				// only affects the button in SetFreeLayOut.
				isMoneyPlay = pack.UseTicket >= 0;
				boardImage.sprite = blueBoardSprite;
			}

			SetCost(gachaType, pack, isMoneyPlay);
			SetShowPresent(pack.PresentName);
			// The null check lets callers omit playEvent, in which case the wrapper forwards
			// nothing.
			playButton.Set(pack.PackId, val =>
			{
				if (playEvent != null)
				{
					playEvent(val);
				}
			}, null);
		}

		private void SetPremiumLayOut(GachaData.Pack pack, bool isDailyOnce)
		{
			Sprite spr = null;
			// For pack 2 the button is enabled only while isDailyOnce is true, and the daily-limit
			// badge is shown. Packs 1 and 2 share the first sprite, and all other ids use the
			// second.
			if (pack.PackId == 2)
			{
				spr = premiumPackSprites[0];
				playButton.PlayButton.interactable = isDailyOnce;
				dailyLimit.gameObject.SetActive(true);
			}
			else
			{
				playButton.PlayButton.interactable = true;
				if (pack.PackId == 1)
				{
					spr = premiumPackSprites[0];
				}
				else
				{
					spr = premiumPackSprites[1];
				}
			}

			packCount.sprite = spr;
			ticketIcon.gameObject.SetActive(false);
		}

		private void SetFreeLayOut(GachaData.Pack pack)
		{
			Sprite spr = null;
			// Ids above 1 use the second sprite, and the button is enabled only when the user's
			// Carddass tickets cover the cost.
			if (pack.PackId > 1)
			{
				spr = freePackSprites[1];
			}
			else
			{
				spr = freePackSprites[0];
			}

			playButton.PlayButton.interactable = pack.CanTicketPlay(GachaType.Free);
			packCount.sprite = spr;
			ticketIcon.gameObject.SetActive(true);
		}

		private void SetCost(GachaType gachaType, GachaData.Pack pack, bool isTicketPlay)
		{
			var costText = string.Empty;
			// TicketUnit is used as a format with an amount slot and a suffix slot, and each
			// branch below fills both.
			var tutorialText = TextManager.Get(TextType.DricaShop.TicketUnit);
			var normalPosY = (gachaType != GachaType.Free && gachaType != GachaType.Event)
							? premiumTextPositionY
							: normalTextPositionY;

			// After the tutorial the text shows a cost; during the tutorial it shows the present
			// name instead.
			if (TutorialManager.IsEnd)
			{
				if (isTicketPlay)
				{
					if (gachaType != GachaType.Premium && gachaType != GachaType.LimitedTime)
					{
						var useStr = GetCostText(pack.UseTicket.ToString(), freeFrontFontSize);
						costText = string.Format(tutorialText, useStr, TextManager.Get(TextType.DricaShop.UseStr));
					}
					else
					{
						// Example: a UseTicket of 10 becomes "×10", which GetCostText wraps in the
						// UseTicket format and sizes at premiumEndFontSize. Meanwhile premiumText
						// names the ticket kind, which is the ten-pack ticket for pack 3.
						var useStr = GetCostText($"×{pack.UseTicket}", premiumEndFontSize);
						var type = pack.PackId == 3 ? TextType.DricaShop.PremiumTenPackTicket : TextType.DricaShop.PremiumTicket;
						var ticketStr = TextManager.Get(type);

						costText = string.Format(tutorialText, useStr, string.Empty);
						premiumText.text = ticketStr.ChangeFontSize(premiumFrontFontSize);
						premiumText.gameObject.SetActive(true);
					}
				}
				else
				{
					// Falls back to the literal "¥120" when the purchase manager returns no price
					// string for the product id.
					costText = string.Format(tutorialText, !string.IsNullOrEmpty(Purchase.PurchaseManager.Instance.GetPriceString(pack.ProductId) )?Purchase.PurchaseManager.Instance.GetPriceString(pack.ProductId):"¥120", string.Empty);
				}
			}
			else
			{
				premiumText.gameObject.SetActive(false);
				needCost.lineSpacing = tutorialLineSpace;
				costText = pack.PresentName.ChangeFontSize(tutorialFontSize);
				normalPosY = tutorialPositionY;
				// The cleared PresentName stays on the shared Pack, so any later reader of the
				// same GachaData sees it too, not just this board.
				pack.SetOverride(pack.PackId, pack.ProductId, pack.UseTicket, pack.GetCardCount, string.Empty);
			}

			// Only y changes; x and z keep their current local values.
			needCost.transform.localPosition = new Vector3(needCost.transform.localPosition.x, normalPosY, needCost.transform.localPosition.z);
			needCost.text = costText;
		}

		private string GetCostText(string costValue, int fontSize)
		{
			// The amount is inserted into the UseTicket format first, and font sizing is then
			// applied to the whole result.
			var costText = costValue.ToString();
			var genericFormat = TextManager.Get(TextType.DricaShop.UseTicket);

			costText = string.Format(genericFormat, costText);
			costText = costText.ChangeFontSize(fontSize);
			return costText;
		}

		private void SetShowPresent(string presentName)
		{
			if (!string.IsNullOrEmpty(presentName))
			{
				this.presentName.text = string.Format(presentFormat, presentName);
				// The length is taken before ReplaceSeparateChar, so the width follows the
				// formatted "+ name" text.
				var nameLength = this.presentName.text.Length;
				this.presentName.text = this.presentName.text.ReplaceSeparateChar(' ');
				balloon.gameObject.SetActive(true);

				// The width is font size times character count, capped at 535. For example, font
				// size 30 with a 7-character text gives 210, while 20 characters at size 30 would
				// give 600 and be clamped to 535.
				var balloonWidth = this.presentName.fontSize * nameLength;
				if (balloonWidth > maxBalloonWidth)
				{
					balloonWidth = maxBalloonWidth;
				}

				balloon.rectTransform.sizeDelta = new Vector2(balloonWidth, balloon.rectTransform.sizeDelta.y);

				this.presentName.gameObject.SetActive(true);
			}
			else
			{
				balloon.gameObject.SetActive(false);
				this.presentName.gameObject.SetActive(false);
			}
		}
	}
}
