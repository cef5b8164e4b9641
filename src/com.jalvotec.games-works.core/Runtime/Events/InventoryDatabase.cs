using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Unity.CustomSerialization;

namespace MimeDex.EventSystem
{
    [CreateAssetMenu(fileName = "SwitchVariablesItemsDatabase", menuName = "Events/Database")]
    public class InventoryDatabase : ScriptableObject, IUsingTranslations
    {
        public interface ILiteral
        {
            int Key { get; set; }
            string Value { get; set; }
        }

        public interface ICollectible
        {
            Sprite Image { get; }
        }

        protected static InventoryDatabase _instance;
        public Switch[] Switches;
        public Variable[] Variables;
        public Item[] Items;
        public Collectible[] Collectibles;
        public Quest[] Quests;
        public Note[] Notes;
        public Song[] Songs;
        public Achievement[] Achievements;
        public static string backup { get; private set; }
        public static float version { get; private set; }

        public static InventoryDatabase Instance
        {
            get
            {
                if (_instance == null)
                {
                    version = Time.realtimeSinceStartup;
                    _instance = Resources.Load<InventoryDatabase>("SwitchVariablesItemsDatabase");
                }
                return _instance;
            }
        }

        public int GetCombination(int item1, int item2)
        {
            foreach (var item in Items)
            {
                if (item.CombinedBy(item1, item2)) return item.ID;
            }
            return -1;
        }

        public IEnumerable<string> GetLocalizedKeys()
        {
            return Items.Select(e => "Inventory/Items/" + e.Name + "/Name")
                .Concat(Items.Select(e => "Inventory/Items/" + e.Name + "/Description"))
                .Concat(Collectibles.Select(e => "Inventory/Collectibles/" + e.Name + "/Name"))
                .Concat(Collectibles.Select(e => "Inventory/Collectibles/" + e.Name + "/Description"));
        }

        [System.Serializable]
        public class Switch : ILiteral
        {
            public int ID;
            public string Name;

            public int Key
            {
                get => ID;
                set => ID = value;
            }
            public string Value
            {
                get => Name;
                set => Name = value;
            }
        }

        [System.Serializable]
        public class Variable : ILiteral
        {
            public int ID;
            public string Name;
            public bool IsTemporary;

            public int Key
            {
                get => ID;
                set => ID = value;
            }
            public string Value
            {
                get => Name;
                set => Name = value;
            }
        }

        [System.Serializable]
        public class Combination
        {
            public int Ingredient1;
            public int Ingredient2;
        }

        [System.Serializable]
        public class Item : ILiteral, ICollectible
        {
            public int ID;
            public string Name;
            public Sprite Icon;
            public Sprite IconGlow;
            public bool IsPreviewable;
            // Not used anymore
            [System.Obsolete]
            public bool IsKeyItem = false;
            public Combination[] Combinations;

            public int Key
            {
                get => ID;
                set => ID = value;
            }
            public string Value
            {
                get => Name;
                set => Name = value;
            }
            public Sprite Image
            {
                get => Icon;
            }
            // Determines if the two items are combined by the result.
            public bool CombinedBy(int item1, int item2)
            {
                foreach (Combination combo in Combinations)
                {
                    // Exact match
                    if (combo.Ingredient1 == item1 && combo.Ingredient2 == item2) return true;
                    // Inverse match
                    if (combo.Ingredient1 == item2 && combo.Ingredient2 == item1) return true;
                }
                return false;
            }
        }

        [System.Serializable]
        public class Note : ILiteral, ICollectible
        {
            public int ID;
            public string Name;
            public Sprite Icon;
            
            public int Key
            {
                get => ID;
                set => ID = value;
            }
            public string Value
            {
                get => Name;
                set => Name = value;
            }
            public Sprite Image
            {
                get => Icon;
            }
        }

        [System.Serializable]
        public class Collectible : ILiteral, ICollectible
        {
            public int ID;
            public string Name;
            public Sprite Icon;
            public int AchievementID;
            public int Order;
            
            public int Key
            {
                get => ID;
                set => ID = value;
            }
            public string Value
            {
                get => Name;
                set => Name = value;
            }
            public Sprite Image
            {
                get => Icon;
            }
        }

        [System.Serializable]
        public class Song : ILiteral, ICollectible
        {
            public int ID;
            public string Name;
            public Sprite Icon;
            public Color Color;

            public int Key
            {
                get => ID;
                set => ID = value;
            }
            public string Value
            {
                get => Name;
                set => Name = value;
            }
            public Sprite Image
            {
                get => Icon;
            }
        }

        [System.Serializable]
        public class Quest : ILiteral
        {
            public int ID;
            public string Name;
            public string Description;
            
            public int Key
            {
                get => ID;
                set => ID = value;
            }
            public string Value
            {
                get => Name;
                set => Name = value;
            }
        }

        [System.Serializable]
        public class Achievement : ILiteral
        {
            public int ID;
            public string Name;
            
            public int Key
            {
                get => ID;
                set => ID = value;
            }
            public string Value
            {
                get => Name;
                set => Name = value;
            }
        }
    }
}
