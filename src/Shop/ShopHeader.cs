/*
 * Keeps the shop header's three counters (fan club points, live tickets and carddass tickets) in
 * step with the user data. Each value is polled by ObserveEveryValueChanged, and a change redraws
 * its number without count animation and updates its comma images.
 */
namespace Shop
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	using UniRx;

	public class ShopHeader : MonoBehaviour
	{
		[SerializeField] NumberSprites fpCount;
		[SerializeField] NumberSprites ticketCount;
		[SerializeField] NumberSprites carddassCount;
		[SerializeField] Image[] fpCountComma;
		[SerializeField] Image[] ticketCountComma;
		[SerializeField] Image[] carddassCountComma;

		public void Init()
		{
			//それぞれ変更を検知した時だけ更新
			this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.FanClubPoint).Subscribe(v => 
			{
				fpCount.SetScore(v);
				fpCount.SkipCountAnimation();
				SetComma(fpCount.Digit, fpCountComma);
			});

			this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.LiveTicket).Subscribe(v => 
			{
				ticketCount.SetScore(v);
				ticketCount.SkipCountAnimation();
				SetComma(ticketCount.Digit, ticketCountComma);
			});

			this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.CarddassTicket).Subscribe(v => 
			{
				carddassCount.SetScore(v);
				carddassCount.SkipCountAnimation();
				SetComma(carddassCount.Digit, carddassCountComma);
			});
		}

		private void SetComma(int digit, Image[] comma)
		{
			for(int i = 0; i < comma.Length; i++)
			{
				// Shows (digit - 1) / 3 commas from the start of the array: 7 digits show 2, 4 to
				// 6 digits show 1, and 3 or fewer show none.
				comma[i].gameObject.SetActive(i < ((digit - 1) / 3));
			}
		}
	}
}
