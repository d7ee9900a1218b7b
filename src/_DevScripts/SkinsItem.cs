/*
 * Subclasses supply the skin list, a Resources sprite prefix and two SecurePrefs keys, and this
 * class holds the shared logic. Ownership is one bool per skin stored under OwnedPrefix plus the
 * id. The equipped skin is a single int under EquippedKey, which every item of that subclass
 * reads. State and price are worked out fresh from prefs and the list on each call. Select changes
 * prefs but never redraws the marks, so Init has to run again to show a purchase or a new equip.
 */
using Five;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Follower
{
    // A skin's button on the skin screen. Init shows the skin's icon and state; a click equips an owned
    // skin, or buys a locked one with coins and equips it, before the screen's own listeners run.
    public abstract class SkinsItem : Button
    {
        /// <summary>
        /// Set by Init and used as the suffix of both the sprite path and the owned key, as well as
        /// the key for the price lookup in All.
        /// </summary>
        public int id;
        public Image icon;
        public GameObject lockedMark;
        public GameObject equippedMark;
        public TextMeshProUGUI priceText;

        /// <summary>
        /// List of skins with ids and prices; GetState reads All[0] when nothing is equipped, so
        /// the list must not be empty.
        /// </summary>
        protected abstract Skins.Item[] All { get; }
        protected abstract string SpritePath { get; }
        protected abstract string OwnedPrefix { get; }
        protected abstract string EquippedKey { get; }

        protected override void Awake()
        {
            base.Awake();
            onClick.AddListener(Select);
        }

        public void Init(int id)
        {
            this.id = id;

            SkinsController.State state = GetState();

            // For example, a prefix plus id 3 loads the sprite at that prefix followed by 3; if no
            // asset exists there, Resources.Load gives null and the icon is left blank.
            icon.sprite = Resources.Load<Sprite>(SpritePath + id);
            lockedMark.SetActive(state == SkinsController.State.Locked);
            equippedMark.SetActive(state == SkinsController.State.Equipped);
            priceText.gameObject.SetActive(state == SkinsController.State.Locked);
            // The text is written even while it is hidden, so an id that is not in All still gets
            // the price 0 formatted.
            priceText.text = GetPrice().Format();
        }

        private void Select()
        {
            if (GetState() == SkinsController.State.Locked)
            {
                // Not enough coins ends the click here, so a locked skin is neither bought nor
                // equipped.
                if (UserData.Coins < GetPrice())
                    return;

                UserData.AddCoins(-GetPrice());
                SecurePrefs.SetBool(OwnedPrefix + id, true);
            }

            // Unlocked and already-equipped skins reach this line too, so clicking the equipped
            // skin writes the same id again.
            SecurePrefs.SetInt(EquippedKey, id);
        }

        private SkinsController.State GetState()
        {
            // nothing equipped yet means the first skin
            int equipped = SecurePrefs.GetInt(EquippedKey);
            // Example: with 0 stored and All[0].id equal to 5, skin 5 reports Equipped, and every
            // other skin goes on to the price and owned checks.
            if (equipped == id || (equipped == 0 && id == All[0].id))
                return SkinsController.State.Equipped;

            // A price of 0 counts as unlocked without any owned flag, and this includes ids that
            // are missing from All.
            if (GetPrice() == 0 || SecurePrefs.GetBool(OwnedPrefix + id))
                return SkinsController.State.Unlocked;

            return SkinsController.State.Locked;
        }

        /// <summary>
        /// Linear scan of All where the first matching id wins; an id that is not found costs 0.
        /// </summary>
        private long GetPrice()
        {
            for (int i = 0; i < All.Length; i++)
            {
                if (All[i].id == id)
                    return All[i].price;
            }

            return 0;
        }
    }
}
