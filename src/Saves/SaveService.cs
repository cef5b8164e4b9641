/*
 * Static front end for saving, loading and deleting named slots through a lazily created
 * ISaveAdapter, with start, complete and delete callbacks and an IsSaving flag. A separate current
 * ISaveManager strategy starts as Default and can be swapped, permanently or for one action with
 * UsingStrategy. The save, load and delete methods here call the adapter, not the strategy.
 */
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

        /// <summary>
        /// The callbacks start as no-op lambdas, so they are invoked without null checks.
        /// </summary>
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

        private static ISaveAdapter currentAdapter;
        public static ISaveAdapter CurrentAdapter {
            get {
                // The adapter is created on first access and reused afterwards.
                if(currentAdapter == null) {
                    currentAdapter = typeof(ISaveAdapter).Instantiate<ISaveAdapter>();
                }
                return currentAdapter;
            }
        }

        public static void Init() {
            GetStrategy();
            // GetHashCode only forces the lazy adapter creation; its result is discarded.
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

        /// <summary>
        /// The finally block restores the previous strategy even if action throws. GetStrategy may
        /// first set Default, so Default is what gets restored when no strategy had been chosen.
        /// </summary>
        public static void UsingStrategy(ISaveManager strategy, Action action) {
            var oldStrategy = GetStrategy();
            try {
                SwitchStrategy(strategy);
                action();
            } finally {
                SwitchStrategy(oldStrategy);
            }
        }




        public static async Task SaveAsync(string slotName) {
            // IsSaving stays true across the await and is cleared in finally whether the save
            // succeeds or fails; OnSaveComplete runs only when the adapter's save finished without
            // throwing.
            IsSaving = true;
            try {
                OnSaveStart(slotName);
                await CurrentAdapter.SaveAsync(slotName);
                OnSaveComplete(slotName);
            } finally {
                IsSaving = false;
            }
        }

        public static void Save(string slotName) {
            IsSaving = true;
            try {
                OnSaveStart(slotName);
                CurrentAdapter.Save(slotName);
                OnSaveComplete(slotName);
            } finally {
                IsSaving = false;
            }
        }

        /// <summary>
        /// OnDelete runs only after the adapter's Delete has returned.
        /// </summary>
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
