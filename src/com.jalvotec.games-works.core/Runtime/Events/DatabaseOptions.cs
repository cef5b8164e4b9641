using System;
using System.Linq;
using System.Collections.Generic;
using MimeDex.Extensions;

namespace MimeDex.EventSystem
{
    public static class DatabaseOptions
    {
        static DatabaseOptions()
        {
            Entries = new Dictionary<string, DatabaseOptionEntry>();
            Entries.Add("S", new DatabaseOptionEntry {
                Key = "S",
                Name = "Switches",
                GetDatabase = () => InventoryDatabase.Instance.Switches,
                GetValue = key => Global<GameStateHandler>.Instance.GetSwitch(key),
                SetValue = (key, value) => Global<GameStateHandler>.Instance.SetSwitch(key, value),
            });
            Entries.Add("V", new DatabaseOptionEntry {
                Key = "V",
                Name = "Variables",
                GetDatabase = () => InventoryDatabase.Instance.Variables,
                GetValue = key => Global<GameStateHandler>.Instance.GetVariable(key),
                SetValue = (key, value) => Global<GameStateHandler>.Instance.SetVariable(key, value),
            });
            Entries.Add("I", new DatabaseOptionEntry {
                Key = "I",
                Name = "Items",
                AutoDefineConstants = true,
                TranslatableFields = new[] { "Name" },
                GetDatabase = () => InventoryDatabase.Instance.Items,
                GetValue = key => Global<PlayerState>.Instance.GetItem(key),
                SetValue = (key, value) => Global<PlayerState>.Instance.SetItem(key, value),
            });
            Entries.Add("C", new DatabaseOptionEntry {
                Key = "C",
                Name = "Collectibles",
                TranslatableFields = new[] { "Name", "Description" },
                GetDatabase = () => InventoryDatabase.Instance.Collectibles,
                GetValue = key => Global<GameStateHandler>.Instance.GetCollectible(key),
                SetValue = (key, value) => Global<GameStateHandler>.Instance.SetCollectible(key, value),
            });
            Entries.Add("K", new DatabaseOptionEntry {
                Key = "K",
                Name = "Keys",
                Virtual = true,
                GetDatabase = () => null,
                GetValue = key => Global<GameStateHandler>.Instance.GetKey(key),
                SetValue = (key, value) => {},
            });
            Entries.Add("N", new DatabaseOptionEntry {
                Key = "N",
                Name = "Notes",
                GetDatabase = () => InventoryDatabase.Instance.Notes,
                GetValue = key => Global<GameStateHandler>.Instance.GetNote(key),
                SetValue = (key, value) => Global<GameStateHandler>.Instance.SetNote(key, value),
            });
            Entries.Add("X", new DatabaseOptionEntry {
                Key = "X",
                Name = "Songs",
                GetDatabase = () => InventoryDatabase.Instance.Songs,
                GetValue = key => 0,
                SetValue = (key, value) => {},
            });
            Entries.Add("Q", new DatabaseOptionEntry {
                Key = "Q",
                Name = "Quests",
                GetDatabase = () => InventoryDatabase.Instance.Quests,
                GetValue = key => 0,
                SetValue = (key, value) => {},
            });
            Entries.Add("RAND", new DatabaseOptionEntry {
                Key = "RAND",
                Name = "Random",
                Virtual = true,
                GetDatabase = () => null,
                GetValue = key => UnityEngine.Random.Range(0, key),
                SetValue = (key, value) => { },
            });
            Entries.Add("STATE", new DatabaseOptionEntry {
                Key = "STATE",
                Name = "GameState",
                Virtual = true,
                GetDatabase = () => null,
                GetValue = key => Global<GameStateHandler>.Instance.State == (GAMESTATES)key ? 1 : 0,
                SetValue = (key, value) => { },
            });

            var implementations = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(e => e.GetTypes())
                .Where(e => typeof(IDatabaseOptions).IsAssignableFrom(e) && typeof(IDatabaseOptions) != e)
                .Select(e => Activator.CreateInstance(e) as IDatabaseOptions);
            
            foreach (var i in implementations) i.Init();
        }

        public static readonly string[] DAYS = new string[]{"None", "D0", "D1", "D2", "D3", "D4"};
        public static string[] Keys => Entries.Keys.ToArray();
        private static Dictionary<string, string> _userConstants = new Dictionary<string, string>();
        private static Dictionary<string, string> _constants;
        public static Dictionary<string, DatabaseOptionEntry> Entries;
        public static Dictionary<string, string> Constants
        {
            get 
            {
                if (_constants == null)
                {
                    // These are hardcoded constants.
                    // For more complicated concepts, you can define custom constants 
                    // using the SceneConstants managed behavior or call RegisterUserConstant
                    _constants = new Dictionary<string, string> {
                        {"CurrentItem", "V[1]"},
                        {"CurrentSong", "V[2]"},
                        {"CurrentDay", "V[3]"},
                        {"CurrentDemo", "V[9]"},
                        {"IsCursor", "K[99]"},
                    };

                    foreach (var entry in _userConstants)
                    {
                        _constants.Add(entry.Key, entry.Value);
                    }

                    foreach (var entry in Entries)
                    {
                        if (entry.Value.AutoDefineConstants)
                        {
                            foreach (var kv in entry.Value.GetDatabase())
                            {
                                _constants.Add("#{0}#".FormatWith(kv.Value), kv.Key.ToString());
                            }
                        }
                    }
                }
                return _constants; 
            }
        }

        public static void Refresh()
        {
            _constants = null;
        }

        public static void RegisterUserConstant(string key, string value)
        {
            _userConstants.Add(key, value);
            Refresh();
        }

        public static void RegisterEntry(string key, DatabaseOptionEntry value)
        {
            Entries.Add(key, value);
            Refresh();
        }

        public static void ClearUserConstant()
        {
            _userConstants.Clear();
            Refresh();
        }

        public static string ResolveConstants(string expression)
        {
            var result = expression;
            foreach (var entry in DatabaseOptions.Constants)
            {
                if (result.Contains(entry.Key)) result = result.Replace(entry.Key, entry.Value);
            }
            return result;
        }
    }
}
