/*
 * Holds the player's inventory and lock flag in a PlayerData object, reached through
 * Global<PlayerState>.Instance. SetItem stores quantities and records every item that has ever
 * received a positive quantity. When the selected item's quantity reaches 0, it also clears
 * GameStateHandler's selection. GetData and SetData exchange the live PlayerData by reference, and
 * Clone copies it with a new HashSet.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using MimeDex.Extensions;
using MimeDex.EventSystem;
using UnityEngine;
using Unity.CustomSerialization;

namespace MimeDex.EventSystem {

    public class PlayerState : Global<PlayerState> {
        [XmlRoot("PlayerData")]
        public class PlayerData {
            [XmlElement]
            public bool locked;
            [XmlElement]
            public SerializableDictionary<int, int> items;
            [XmlElement]
            public HashSet<int> totalGainedItems;
            public PlayerData() {
                this.locked = false;
                this.items = new SerializableDictionary<int, int>();
                this.totalGainedItems = new HashSet<int>();
            }
            public PlayerData Clone() {
                return new PlayerData {
                    locked = this.locked,
                    items = this.items.Clone(),
                    totalGainedItems = new HashSet<int>(totalGainedItems)
                };
            }

        }

        PlayerData playerData = new PlayerData();

        /// <summary>
        /// Replaces all player data; GameStateHandler's selected item is left as it is.
        /// </summary>
        public void Reset() {
            this.playerData = new PlayerData();
        }

        public bool Locked {
            get { return playerData.locked; }
            set { playerData.locked = value; }
        }

        public void SetItem(int item, int quantity) {
            // A positive quantity adds the item to totalGainedItems, which nothing here removes
            // from, and dispatches the Item event on every such call, not only the first.
            if(quantity > 0) {
                playerData.totalGainedItems.Add(item);
                GameEventBus.DispatchEvent(GameEventBus.EventNames.Item,
                    Params.Put("ID", item));
            }
            // A quantity of 0 deletes the key, so GetItem falls back to 0; e.g. SetItem(7, 0)
            // while item 7 is selected removes it and calls UnsetItem, which dispatches
            // ItemDeselected with id 7. Negative quantities are stored as given.
            playerData.items[item] = quantity;
            if (playerData.items[item] == 0) {
                playerData.items.Remove(item);
                if(GameStateHandler.Instance.GetItem() == item) {
                    GameStateHandler.Instance.UnsetItem();
                }
            }
        }

        public int GetItem(int item) {
            if (playerData.items.ContainsKey(item)) {
                return playerData.items[item];
            }
            return 0;
        }

        public PlayerData GetData() {
            return playerData;
        }
        public void SetData(PlayerData data) {
            playerData = data;
        }
    }
}
