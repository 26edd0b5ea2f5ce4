/*
 * Drives the quantity picker in the purchase confirmation popup. Init shows the item's details,
 * the player's current fan club points and a starting quantity of 1, then wires four buttons that
 * step the quantity by ±1 or ±10 through AddNum. AddNum clamps the quantity and, when it changes,
 * refreshes the digits and total cost and reports the new quantity through the count callback.
 */
namespace Shop
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	using VELBEVEX;
	using UniRx;

	public class ShopBuyConfirmPopup: MonoBehaviour
	{
		private const int minValue = 1;
		private const int maxValue = 99;

		[SerializeField] Transform iconParent;
		[SerializeField] Text numText;
		[SerializeField] Text nameText;
		[SerializeField] GameObject[] rareStars;
		[SerializeField] Text seriesText;
		[SerializeField] Text descriptionText;
		[SerializeField] Icon.IconBoard iconPrefab;
		[SerializeField] Button tensMinusButton;
		[SerializeField] Button tensPlusButton;
		[SerializeField] Button unitsMinusButton;
		[SerializeField] Button unitsPlusButton;
		[SerializeField] Text tensText;
		[SerializeField] Text unitsText;
		[SerializeField] Text haveFPText;
		[SerializeField] Text totalFPText;
		private int currentNum;
		private int unitFP;
		private int haveFP;
		private int possessionCount;

		/// <summary>
		/// Subscribes to the buttons on every call, so call it once per popup instance; the
		/// subscriptions end with the popup's GameObject.
		/// </summary>
		public void Init(int id, NwDataShopList.OutParameter.ShopItem itemData, Action<int> count)
		{
			unitFP = itemData.need_fan_club_point;

			currentNum = 1;
			// The initial total shows one unit's cost.
			SetNumText(currentNum, unitFP);
			nameText.text = itemData.item_name;
			seriesText.text = itemData.series_name;
			descriptionText.text = itemData.description;
			numText.text = string.Format(TextManager.Get(TextType.Shop.Value), itemData.need_fan_club_point);
			haveFP = SingletonClass<GameData>.Instance.UserData.FanClubPoint;
			haveFPText.text = string.Format(TextManager.Get(TextType.Shop.Value), haveFP);
			possessionCount = itemData.possession_count;

			//レアリティ表示
			//ステッカーを除いて3段階
			if(1 <= itemData.rare && itemData.rare <= 3){
				// A rare value of 1 to 3 switches on the matching star object; any other value
				// shows none.
				rareStars[itemData.rare - 1].SetActive(true);
			}
			
			//アイコン作成
			Icon.IconBoard iconItem = Instantiate(iconPrefab);
			iconItem.transform.SetParent(iconParent);
			iconItem.transform.localScale = Vector3.one;
			iconItem.transform.localPosition = Vector3.zero;
			iconItem.SetData(id, itemData.item_id, 1);
			iconItem.HideCount();


			//ボタン初期化
			tensMinusButton.OnClickAsObservable().Subscribe(_ => 
			{
				AddNum(-10, count);
			}).AddTo(this.gameObject);

			tensPlusButton.OnClickAsObservable().Subscribe(_ => 
			{
				AddNum(10, count);
			}).AddTo(this.gameObject);

			unitsMinusButton.OnClickAsObservable().Subscribe(_ => 
			{
				AddNum(-1, count);
			}).AddTo(this.gameObject);

			unitsPlusButton.OnClickAsObservable().Subscribe(_ => 
			{
				AddNum(1, count);
			}).AddTo(this.gameObject);


		}

		public void AddNum(int addNum, Action<int> count)
		{
			// Clamps in order: at least 1, then owned plus new at most 99, then no more than
			// haveFP can afford. E.g. with possession 95 and current 1, +10 gives 11, which is
			// capped to 4; at 300 FP each with 1000 FP, 1200 exceeds it, so 1000/300 = 3.
			int nextNum = currentNum + addNum;

			if(nextNum < 1)
			{
				nextNum = 1;
			}

			if(nextNum + possessionCount  > 99)
			{
				nextNum = 99 - possessionCount;
			}

			int nextFP = nextNum * unitFP;

			if(nextFP > haveFP)
			{
				nextNum = haveFP / unitFP;
			}
			
			int setFP = nextNum * unitFP;

			// Only a real change plays the sound and notifies the caller, so clicks already at a
			// limit are silent.
			if(nextNum != currentNum)
			{
				currentNum = nextNum;

				//効果音再生
				SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_option_01, false);

				SetNumText(currentNum, setFP);

				count(currentNum);
			}
		}

		private void SetNumText(int num, int val)
		{
			// Splits the number into two digits, e.g. 37 shows 3 and 7.
			int temp = num;
			int tensPlace = temp / 10;
			int unitsPlace = temp % 10;

			tensText.text = tensPlace.ToString();
			unitsText.text = unitsPlace.ToString();

			totalFPText.text = string.Format(TextManager.Get(TextType.Shop.Value), val);
		}
	}
}
