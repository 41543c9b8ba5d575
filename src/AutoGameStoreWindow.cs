using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Soomla.Store.Example {
    /// <summary>
    /// The store window on the StoreCanvas object of every scene. Economy panel 0 holds the
    /// upgrades and panel 1 the gems; each item is a child of its panel named by its item id, with
    /// a Button and a "Counter" Text.
    /// </summary>
    public class AutoGameStoreWindow : MonoBehaviour {
        public GameObject[] economyPanels;
        // A bought upgrade multiplies its powerup's time (or the magnet's range) for this many
        // pickups.
        public float upgradeFactor = 2f;
        public int upgradeCharges = 3;

        void Awake() {
            if (!SoomlaStore.Initialized) {
                SoomlaStore.Initialize(new AutoGameAssets());
            }
        }

        // An upgrade bought before this scene stays off with its charges shown until they are spent.
        void Start() {
            foreach (VirtualGood good in StoreInfo.Goods) {
                int charges = PlayerPrefs.GetInt(good.ItemId + "Activ");
                if (charges > 0) {
                    updateCounter(good.ItemId, charges);
                    Item(good.ItemId).GetComponent<Button>().interactable = false;
                }
            }
        }

        public void showEconomyPanel(int i) {
            for (int p = 0; p < economyPanels.Length; p++) {
                economyPanels[p].SetActive(p == i);
            }
        }

        /// <summary>
        /// Upgrades are bought with gold when the balance allows; anything else is a gem pack and
        /// goes to the market.
        /// </summary>
        public void onBuyItem(string itemId) {
            VirtualGood good = StoreInfo.Goods.Find(g => g.ItemId == itemId);
            if (good == null) {
                StoreInventory.BuyItem(itemId);
                return;
            }
            PurchaseWithVirtualItem price = (PurchaseWithVirtualItem)good.PurchaseType;
            if (StoreInventory.GetItemBalance(price.TargetItemId) >= price.Amount) {
                StoreInventory.BuyItem(itemId);
                PlayerPrefs.SetFloat(itemId + "Factor", upgradeFactor);
                PlayerPrefs.SetInt(itemId + "Activ", upgradeCharges);
                updateCounter(itemId, upgradeCharges);
                Item(itemId).GetComponent<Button>().interactable = false;
            }
        }

        public void updateCounter(string itemId, int count) {
            Item(itemId).Find("Counter").GetComponent<Text>().text = count.ToString();
        }

        public void turnOnItem(string itemId) {
            Item(itemId).GetComponent<Button>().interactable = true;
        }

        public void LoadNextScene() {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }

        Transform Item(string itemId) {
            return economyPanels[0].transform.Find(itemId);
        }
    }
}
