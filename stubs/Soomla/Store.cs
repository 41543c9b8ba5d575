// Stand-in for the Soomla store SDK (Soomla.Store): the game's virtual economy. The catalogue
// comes from an IStoreAssets; balances live in PlayerPrefs. A good priced in a virtual item takes
// that amount of its currency and gives one good, and fails when the balance is short. A market
// (real-money) purchase goes to MarketBilling, the billing stand-in, which answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public static class SoomlaStore
    {
        public static bool Initialized { get; private set; }

        public static void Initialize(IStoreAssets assets)
        {
            StoreInfo.Currencies = new List<VirtualCurrency>(assets.GetCurrencies());
            StoreInfo.Goods = new List<VirtualGood>(assets.GetGoods());
            StoreInfo.CurrencyPacks = new List<VirtualCurrencyPack>(assets.GetCurrencyPacks());
            StoreInfo.Categories = new List<VirtualCategory>(assets.GetCategories());
            Initialized = true;
        }
    }

    public static class StoreInfo
    {
        public static List<VirtualCurrency> Currencies { get; internal set; }
        public static List<VirtualGood> Goods { get; internal set; }
        public static List<VirtualCurrencyPack> CurrencyPacks { get; internal set; }
        public static List<VirtualCategory> Categories { get; internal set; }

        public static VirtualCategory GetCategoryForVirtualGood(string goodItemId) =>
            Categories.Find(c => c.GoodItemIds.Contains(goodItemId));

        internal static PurchasableVirtualItem GetPurchasableItem(string itemId) =>
            (PurchasableVirtualItem)Goods.Find(g => g.ItemId == itemId) ?? CurrencyPacks.Find(p => p.ItemId == itemId)
            ?? throw new VirtualItemNotFoundException(itemId);
    }

    public static class StoreInventory
    {
        public static int GetItemBalance(string itemId) => PlayerPrefs.GetInt("balance." + itemId);

        public static void GiveItem(string itemId, int amount)
        {
            PlayerPrefs.SetInt("balance." + itemId, GetItemBalance(itemId) + amount);
        }

        internal static void TakeItem(string itemId, int amount) => GiveItem(itemId, -amount);

        public static void BuyItem(string itemId) => StoreInfo.GetPurchasableItem(itemId).PurchaseType.Buy(StoreInfo.GetPurchasableItem(itemId));
    }

    public abstract class VirtualItem
    {
        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }

        public string Name { get; }
        public string Description { get; }
        public string ItemId { get; }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }

        public PurchaseType PurchaseType { get; }

        internal abstract void Give();
    }

    /// <summary>A good bought one at a time into the balance.</summary>
    public class VirtualGood : PurchasableVirtualItem
    {
        public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }

        internal override void Give() => StoreInventory.GiveItem(ItemId, 1);
    }

    /// <summary>An amount of a currency, usually bought on the market.</summary>
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }

        public int CurrencyAmount { get; }
        public string CurrencyItemId { get; }

        internal override void Give() => StoreInventory.GiveItem(CurrencyItemId, CurrencyAmount);
    }

    public class VirtualCategory
    {
        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }

        public string Name { get; }
        public List<string> GoodItemIds { get; }
    }

    public abstract class PurchaseType
    {
        internal abstract void Buy(PurchasableVirtualItem item);
    }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }

        public string TargetItemId { get; }
        public int Amount { get; set; }

        internal override void Buy(PurchasableVirtualItem item)
        {
            if (StoreInventory.GetItemBalance(TargetItemId) < Amount) {
                throw new InsufficientFundsException(TargetItemId);
            }
            StoreInventory.TakeItem(TargetItemId, Amount);
            item.Give();
        }
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        public string ProductId { get; }
        public double Price { get; }

        internal override void Buy(PurchasableVirtualItem item)
        {
            if (MarketBilling.Purchase(ProductId)) {
                item.Give();
            }
        }
    }

    /// <summary>
    /// The billing stand-in: no real payment can be made here, so every purchase answers unpaid
    /// and gives nothing, unless a test sets AnswersPaid itself.
    /// </summary>
    public static class MarketBilling
    {
        public static bool AnswersPaid { get; set; }

        internal static bool Purchase(string productId)
        {
            Debug.Log("[Billing] " + productId + (AnswersPaid ? ": paid" : ": unpaid"));
            return AnswersPaid;
        }
    }

    public class InsufficientFundsException : Exception
    {
        public InsufficientFundsException(string itemId) : base("Not enough " + itemId) { }
    }

    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string itemId) : base("No item " + itemId) { }
    }
}
