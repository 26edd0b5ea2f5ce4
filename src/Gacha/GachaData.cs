/*
 * Holds one gacha's settings and its purchasable packs. SetGachaData builds it from a network
 * gacha-list entry and also starts loading the gacha's texture asset by image id. Pack lookups by
 * id use First, so an unknown id throws InvalidOperationException. Pack.CanTicketPlay decides
 * whether a pack is affordable by comparing its ticket cost with the ticket balance that matches
 * the gacha type, read from the shared GameData singleton.
 */
using System;
using System.Linq;
using Card;

namespace Gacha
{
	public class GachaData
	{
		public int GachaId { get; private set; }
		public int ImageId { get; private set; }
		public GachaType GachaType { get; private set; }
		public string GachaName { get; private set; }
		public string Description { get; private set; }
		public string StartDate { get; private set; }
		public string EndDate { get; private set; }
		public bool isDailyOnce { get; private set; }

		public Pack[] PackList { get; private set; }

		public GachaResouceData GachaResource { get; private set; }
		public Pack GetPack(int packId)
		{
			return PackList.First(pack => pack.PackId == packId);
		}

		/// <summary>
		/// Finds the pack the same way as GetPack, then asks it whether the user's tickets cover it
		/// for this gacha's type.
		/// </summary>
		public bool CanTicketPlay(int packId)
		{
			return PackList.First(pack => pack.PackId == packId).CanTicketPlay(GachaType);
		}
		public class Pack
		{
			public Pack(int packId,string productId,int ticket,int getCardCount,string presentName)
			{
				PackId = packId;
				ProductId = productId;
				UseTicket = ticket;
				GetCardCount = getCardCount;
				PresentName = presentName;
			}

			public int PackId { get; private set; }
			public string ProductId { get; private set; }
			public int UseTicket { get; private set; }
			public int GetCardCount { get; private set; }
			public string PresentName { get; private set; }

			/// <summary>
			/// Replaces every field at once; PackBoardController uses it during the tutorial to
			/// clear PresentName on the shared pack instance.
			/// </summary>
			public void SetOverride(int packId, string productId, int ticket, int getCardCount, string presentName)
			{
				PackId = packId;
				ProductId = productId;
				UseTicket = ticket;
				GetCardCount = getCardCount;
				PresentName = presentName;
			}

			public bool CanTicketPlay(GachaType gachaType)
			{
				var ret = false;

				// A negative ticket cost marks a pack that cannot be played with tickets, so it
				// returns false; gacha types without a case below also return false.
				if (UseTicket < 0)
				{
					return ret;
				}

				switch (gachaType)
				{
					case GachaType.Free:
						ret = SingletonClass<GameData>.Instance.UserData.CarddassTicket >= UseTicket;
						break;
					case GachaType.Premium:
					case GachaType.LimitedTime:
						// Pack 3 is paid from a separate ten-pack premium ticket balance, and
						// every other premium or limited-time pack uses the ordinary premium
						// ticket count.
						if (PackId == 3)
						{
							ret = SingletonClass<GameData>.Instance.UserData.PremiumTenPackGachaTicket >= UseTicket;
						}
						else
						{
							ret = SingletonClass<GameData>.Instance.UserData.PremiumGachaTicket >= UseTicket;
						}
						break;
					case GachaType.Event:
						ret = SingletonClass<GameData>.Instance.UserData.EventGachaTicket >= UseTicket;
						break;
				}

				return ret;
			}
		}

		public void SetGachaData(NwDataGachaList.OutParameter.Gacha gachaData)
		{
			GachaId = gachaData.gacha_id;
			ImageId = gachaData.img_id;

			// GetHashCode on an int-backed enum returns its underlying value, so the server's
			// numeric gacha_type is matched against the enum values, and a number with no matching
			// member makes First throw.
			var gachaTypes = Enum.GetValues(typeof(GachaType)).Cast<GachaType>().ToArray();

			GachaType = gachaTypes.First(gachaType => gachaType.GetHashCode() == gachaData.gacha_type);
			GachaName = gachaData.gacha_name;
			Description = gachaData.description;
			StartDate = gachaData.start_at;
			EndDate = gachaData.end_at;
			isDailyOnce = gachaData.is_daily_once;

			var packCount = gachaData.pack_list.Length;
			// PackList is rebuilt rather than appended to, so calling SetGachaData again replaces
			// the previous packs.
			PackList = new Pack[packCount];

			for (var i = 0; i < packCount; i++)
			{
				var pack = gachaData.pack_list[i];
				PackList[i] = new Pack(pack.pack_id, pack.product_id, pack.use_ticket_count,
										pack.get_card_count, pack.present_name);
			}

			var path = string.Format(GameMaster.GetData<AssetName>().GachaDataPathFormat, ImageId);
			var name = GameMaster.GetData<AssetName>().GachaDataFileName;
			// GachaResource is assigned only when the loader invokes this callback, so it keeps
			// its previous value until then.
			LoaderManager.LoadData<GachaResouceData>(path, name, (assetName, asset) =>
			{
				GachaResource = asset;
			});
		}
	}
}
