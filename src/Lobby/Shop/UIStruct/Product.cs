using StaticData;

namespace Lobby.Shop.UIStruct
{
	/// <summary>
	/// 상점 화면의 상품 한 줄: 서버의 캐시 상품, 정적 데이터의 골드 상품, 길드 상점 상품, 인벤토리의 아이템(산 것, 가진 아바타)에서 만든다.
	/// </summary>
	public class Product
	{
		public string ProductId;
		public string ItemId;
		public Locale.Locale Name;
		public string IconPath;
		public string AtlasPath;
		public int Count = 1;
		public int Price;
		// 할인 가격 (없으면 -1)
		public int SalePrice = -1;
		// 실제 돈으로 사는 상품의 가격 표시 (통화 기호 포함)
		public string PriceString;
		public PayType PaymentType = PayType.Gold;
		// 스토어 결제 통화 코드
		public string PaymentCode;
		public bool IsNew;
		public bool IsHot;
		public bool IsSale;
		// 스토어 결제(인앱) 상품이면 true
		public bool IsRealCash;
		// 가진 아이템이면 그 인벤토리 id
		public long UniqueId;
		// 가진 아이템의 강화 단계
		public int enhanceLevel;
		// 가진 아이템의 남은 시간 (초, SlotData.remainTime과 같다: 만료가 없으면 0)
		public long RemainTime;
		public AvataStateType avataState = AvataStateType.OnSale;
		// 서버에서 받은 상품이면 그 원본
		public KritikaMobile.Network.Model.Product productServerData;

		public Product()
		{
		}

		/// <summary>
		/// 서버의 캐시 상품
		/// </summary>
		public Product(KritikaMobile.Network.Model.Product product)
		{
			productServerData = product;
			ProductId = product.productId.ToString();
			SetItem(product.itemId);
			if (!string.IsNullOrEmpty(product.productName))
			{
				Name = product.productName;
			}
			Count = product.productPcs;
			Price = product.productPrice;
			SalePrice = product.salePrice > 0 ? product.salePrice : -1;
			PaymentType = PayType.Cash;
			IsNew = product.newItem;
			IsHot = product.hotSale;
			IsSale = (product.sale || product.discount) && SalePrice >= 0 && IsInSalePeriod(product.saleStart, product.saleEnd);
		}

		/// <summary>
		/// 정적 데이터의 골드 상품
		/// </summary>
		public Product(StaticData.Shop.Product product)
		{
			ProductId = product.ProductId;
			SetItem(product.ItemId);
			if (!string.IsNullOrEmpty(product.ProductName))
			{
				Name = product.ProductName;
			}
			Count = product.Count;
			Price = product.Price;
			PaymentType = PayType.Gold;
		}

		/// <summary>
		/// 길드 상점 상품 (길드 포인트로 산다)
		/// </summary>
		public Product(GuildShopProduct product)
		{
			ProductId = product.Id;
			SetItem(product.ItemId);
			Price = product.Gsp;
			PaymentType = PayType.Gold;
			avataState = AvataStateType.Guild;
		}

		/// <summary>
		/// 인벤토리의 아이템 (산 결과, 상점에 없는 가진 아바타)
		/// </summary>
		public Product(Lobby.Inventory.SlotData slotData)
		{
			SetItem(slotData.itemData.Id);
			ProductId = slotData.itemData.Id;
			Count = slotData.StackCount;
			UniqueId = slotData.UniqueId;
			enhanceLevel = slotData.enhanceLevel;
			RemainTime = slotData.remainTime;
			avataState = AvataStateType.NotSale;
		}

		public System.TimeSpan remainTimeSpan
		{
			get { return System.TimeSpan.FromSeconds(RemainTime > 0 ? RemainTime : 0); }
		}

		/// <summary>
		/// 지금 내야 하는 가격: 할인 중이면 할인 가격.
		/// </summary>
		public int GetCurrentPrice()
		{
			return (IsSale && SalePrice >= 0) ? SalePrice : Price;
		}

		private void SetItem(string itemId)
		{
			ItemId = itemId;
			StaticDataManager data = StaticDataManager.Instance;
			if (!string.IsNullOrEmpty(itemId) && data.itemInfo.ContainKey(itemId))
			{
				ItemData itemData = data.itemInfo[itemId];
				Name = itemData.Name;
				IconPath = itemData.IconPath;
				AtlasPath = itemData.AtlasPath;
			}
			else
			{
				Name = itemId;
			}
		}

		// 할인 기간(밀리초 unix time). 0이면 그쪽 끝이 없다.
		private static bool IsInSalePeriod(long saleStart, long saleEnd)
		{
			long now = TimeUtil.GetCurrentUnixTime();
			return (saleStart <= 0 || saleStart <= now) && (saleEnd <= 0 || now < saleEnd);
		}
	}
}
