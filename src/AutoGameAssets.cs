using System.Collections.Generic;

namespace Soomla.Store.Example {
    /// <summary>
    /// The store's catalogue: gold (currency 0) and gems (currency 1), the upgrades (category
    /// General) priced in gold, the revive (category Revive, last) priced in gems, and a gem pack
    /// bought on the market.
    /// </summary>
    public class AutoGameAssets : IStoreAssets {
        public const string GOLD_CURRENCY_ITEM_ID = "currency_gold";
        public const string GEM_CURRENCY_ITEM_ID = "currency_gems";
        public const string REVIVE_ITEM_ID = "revive";
        public const string GEM_PACK_ITEM_ID = "gems_50";
        const int UPGRADE_PRICE = 500;

        public VirtualCurrency[] GetCurrencies() {
            return new VirtualCurrency[] {
                new VirtualCurrency("Gold", "Coins picked up on the road", GOLD_CURRENCY_ITEM_ID),
                new VirtualCurrency("Gems", "Buy revives", GEM_CURRENCY_ITEM_ID)
            };
        }

        public VirtualGood[] GetGoods() {
            return new VirtualGood[] {
                Upgrade("Flight Time", "Fly twice as long", "flight_time"),
                Upgrade("Turbo Time", "Turbo lasts twice as long", "turbo_time"),
                Upgrade("Shield Time", "The turbo shield lasts twice as long", "super_time"),
                Upgrade("Magnet Time", "The magnet lasts twice as long", "magnet_time"),
                Upgrade("Magnet Range", "The magnet pulls from twice as far", "magnet_range"),
                // Death sets the amount: each revive of a run costs twice the one before.
                new VirtualGood("Revive", "Go on from the crash", REVIVE_ITEM_ID, new PurchaseWithVirtualItem(GEM_CURRENCY_ITEM_ID, 1))
            };
        }

        public VirtualCurrencyPack[] GetCurrencyPacks() {
            return new VirtualCurrencyPack[] {
                new VirtualCurrencyPack("50 Gems", "A pouch of gems", GEM_PACK_ITEM_ID, 50, GEM_CURRENCY_ITEM_ID, new PurchaseWithMarket("gems_50", 0.99))
            };
        }

        public VirtualCategory[] GetCategories() {
            return new VirtualCategory[] {
                new VirtualCategory("General", new List<string> { "flight_time", "turbo_time", "super_time", "magnet_time", "magnet_range" }),
                new VirtualCategory("Revive", new List<string> { REVIVE_ITEM_ID })
            };
        }

        VirtualGood Upgrade(string name, string description, string itemId) {
            return new VirtualGood(name, description, itemId, new PurchaseWithVirtualItem(GOLD_CURRENCY_ITEM_ID, UPGRADE_PRICE));
        }
    }
}
