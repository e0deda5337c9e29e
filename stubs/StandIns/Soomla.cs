// Stand-in for Soomla: the Store's virtual economy for real (balances kept in PlayerPrefs), market
// billing that answers unpaid, and plain Profile (Facebook sign-in) and GROW services whose results
// arrive in a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla
{
	public class Reward { }
}

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem
	{
		public string Name, Description, ID;
		protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ID = itemId; }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCategory { }

	public abstract class PurchaseType
	{
		internal abstract void Buy(PurchasableVirtualItem item);
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;
		public string MarketPriceAndCurrency;
		public MarketItem(string productId, double price) { ProductId = productId; Price = price; }
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;
		public PurchaseWithMarket(string productId, double price) : this(new MarketItem(productId, price)) { }
		public PurchaseWithMarket(MarketItem marketItem) { MarketItem = marketItem; }

		/// <summary>Billing: no payment service here, so every market purchase answers unpaid unless a test says otherwise.</summary>
		internal override void Buy(PurchasableVirtualItem item)
		{
			if (!SoomlaStore.billingPays)
			{
				Debug.Log("Billing > " + MarketItem.ProductId + " not paid");
				return;
			}
			StoreInventory.GiveItem(item.ID, 1);
		}
	}

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;
		public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }

		internal override void Buy(PurchasableVirtualItem item)
		{
			if (StoreInventory.GetItemBalance(TargetItemId) < Amount) throw new InsufficientFundsException(TargetItemId);
			StoreInventory.TakeItem(TargetItemId, Amount);
			StoreInventory.GiveItem(item.ID, 1);
		}
	}

	public class InsufficientFundsException : Exception
	{
		public InsufficientFundsException(string itemId) : base("Not enough " + itemId) { }
	}

	public static class SoomlaStore
	{
		internal static bool billingPays;
		internal static IStoreAssets assets;
		public static void Initialize(IStoreAssets storeAssets) { assets = storeAssets; Debug.Log("Soomla > Store initialized"); }
	}

	public static class StoreInfo
	{
		private static IEnumerable<VirtualItem> Items()
		{
			IStoreAssets a = SoomlaStore.assets;
			return a.GetCurrencies().Cast<VirtualItem>().Concat(a.GetGoods()).Concat(a.GetCurrencyPacks());
		}

		public static VirtualItem GetItemByItemId(string itemId) { return Items().FirstOrDefault(i => i.ID == itemId); }

		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
		{
			return Items().OfType<PurchasableVirtualItem>().FirstOrDefault(i => (i.PurchaseType as PurchaseWithMarket)?.MarketItem.ProductId == productId);
		}
	}

	public static class StoreInventory
	{
		/// <summary>
		/// Returns 0 for an item ID the store does not define, where Soomla throws
		/// VirtualItemNotFoundException.
		/// </summary>
		public static int GetItemBalance(string itemId) { return PlayerPrefs.GetInt("soomla.balance." + itemId); }

		/// <summary>
		/// Balances change here with no store events, unlike Soomla, which raises balance-changed
		/// events in StoreEvents when items are given or taken.
		/// </summary>
		public static void GiveItem(string itemId, int amount)
		{
			VirtualItem item = StoreInfo.GetItemByItemId(itemId);
			if (item is VirtualCurrencyPack pack) { GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount); return; }
			int balance = GetItemBalance(itemId) + amount;
			if (item is LifetimeVG) balance = Math.Min(balance, 1);
			PlayerPrefs.SetInt("soomla.balance." + itemId, balance);
		}

		public static void TakeItem(string itemId, int amount)
		{
			PlayerPrefs.SetInt("soomla.balance." + itemId, Math.Max(0, GetItemBalance(itemId) - amount));
		}

		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
			item.PurchaseType.Buy(item);
		}
	}
}

namespace Soomla.Profile
{
	public enum Provider { FACEBOOK }
	public enum SocialActionType { UPLOAD_IMAGE }

	public class UserProfile
	{
		public Provider Provider;
		public string ProfileId;
	}

	public class SocialPageData<T>
	{
		public List<T> PageData = new List<T>();
	}

	public static class ProfileEvents
	{
		public static Action<Provider, bool, string> OnLoginStarted = delegate { };
		public static Action<UserProfile, bool, string> OnLoginFinished = delegate { };
		public static Action<Provider, string, bool, string> OnLoginFailed = delegate { };
		public static Action<Provider, bool, string> OnLoginCancelled = delegate { };
		public static Action<Provider, SocialActionType, string> OnSocialActionFinished = delegate { };
		public static Action<Provider, SocialActionType, string, string> OnSocialActionFailed = delegate { };
		public static Action<Provider, SocialPageData<UserProfile>, string> OnGetContactsFinished = delegate { };
	}

	/// <summary>Sign-in stand-in: login succeeds as a local profile; contacts are a list the host fills.</summary>
	public static class SoomlaProfile
	{
		private static bool loggedIn;
		public static readonly List<UserProfile> contacts = new List<UserProfile>();

		public static void Initialize() { loggedIn = false; Debug.Log("Soomla > Profile initialized"); }
		public static bool IsLoggedIn(Provider provider) { return loggedIn; }

		/// <summary>
		/// The start and the finish arrive in later posted steps, the finish one post after the
		/// start, and the result is always a successful login with profile ID local. Soomla instead
		/// opens the provider's sign-in, which can fail or be cancelled.
		/// </summary>
		public static void Login(Provider provider, string payload, Reward reward)
		{
			Engine.Post(() => ProfileEvents.OnLoginStarted(provider, false, payload));
			Engine.Post(() => Engine.Post(() =>
			{
				loggedIn = true;
				ProfileEvents.OnLoginFinished(new UserProfile { Provider = provider, ProfileId = "local" }, false, payload);
			}));
		}

		public static void GetContacts(Provider provider, bool fromStart, string payload)
		{
			SocialPageData<UserProfile> page = new SocialPageData<UserProfile> { PageData = contacts.ToList() };
			Engine.Post(() => ProfileEvents.OnGetContactsFinished(provider, page, payload));
		}

		/// <summary>
		/// Logs instead of uploading and always reports success, where Soomla posts the image to
		/// the provider and can raise OnSocialActionFailed.
		/// </summary>
		public static void UploadImage(Provider provider, string message, string fileName, Texture2D image, string payload, Reward reward)
		{
			Debug.Log("Profile > upload " + fileName + ": " + message);
			Engine.Post(() => ProfileEvents.OnSocialActionFinished(provider, SocialActionType.UPLOAD_IMAGE, payload));
		}
	}
}

namespace Grow.Highway
{
	public static class GrowHighway
	{
		public static void Initialize() { Debug.Log("GROW > Highway initialized"); }
	}
}

namespace Grow.Sync
{
	public static class GrowSync
	{
		public static void Initialize(bool modelSync, bool stateSync) { Debug.Log("GROW > Sync initialized"); }
	}
}
