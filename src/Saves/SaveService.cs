using MimeDex.Extensions;
using MimeDex.SaveStorage;
using System;
using System.Threading.Tasks;
using Params = System.Collections.Generic.IDictionary<string, object>;

namespace MimeDex.EventSystem
{
    public static partial class SaveService
    {

        public static string CurrentFile;
        public static bool IsSaving;

        public static Action<string> OnSaveStart = s => { };
        public static Action<string> OnSaveComplete = s => { };
        public static Action<string> OnDelete = s => { };

        public static readonly ISaveManager FileStrategy =
            new FileSaveStrategy();
        public static readonly ISaveManager StringStrategy =
            new StringSaveStrategy();
        public static readonly ISaveManager PlayerPrefsStrategy =
            new PlayerPrefsSaveStrategy();


        public static ISaveManager Default { get { return PersistentFileStrategy; } }
        private static ISaveManager persistentFileStrategy;

        private static ISaveManager currentStrategy;

        private static ISaveAdapter _current;
        public static ISaveAdapter CurrentAdapter {
            get {
                if(_current == null) {
                    _current = typeof(ISaveAdapter).Instantiate<ISaveAdapter>();
                }
                return _current;
            }
        }

        public static void Init() {
            GetStrategy();
            CurrentAdapter.GetHashCode();
        }

        public static void SwitchStrategy(ISaveManager strategy) {
            currentStrategy = strategy;
        }

        public static ISaveManager GetStrategy() {
            if (currentStrategy == null) {
                currentStrategy = Default;
            }
            return currentStrategy;
        }

        public static void UsingStrategy(ISaveManager strategy, Action action) {
            var oldStrategy = GetStrategy();
            try {
                SwitchStrategy(strategy);
                action();
            } finally {
                SwitchStrategy(oldStrategy);
            }
        }




        public static async Task SaveAsync(string current) {
            IsSaving = true;
            try {
                OnSaveStart(current);
                await CurrentAdapter.SaveAsync(current);
                OnSaveComplete(current);
            } finally {
                IsSaving = false;
            }
        }

        public static void Save(string current) {
            IsSaving = true;
            try {
                OnSaveStart(current);
                CurrentAdapter.Save(current);
                OnSaveComplete(current);
            } finally {
                IsSaving = false;
            }
        }

        public static void Delete(string slotName) {
            CurrentAdapter.Delete(slotName);
            OnDelete(slotName);
        }

        public static void Load(string slotName) {
            CurrentAdapter.Load(slotName);
        }

        public static void Reload() {
            CurrentAdapter.Load();
        }

    }

}
