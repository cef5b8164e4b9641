/*
 * Keeps the current GAMESTATES value and the map data: switches, variables, collectibles and
 * notes, each an int-to-int dictionary, reached through Global<GameStateHandler>.Instance. Getters
 * treat missing keys as 0. Setters dispatch a GameEventBus event the first time a switch,
 * collectible or note key is written with 1. The State setter raises the static StateChanged
 * event, and LateUpdate copies the state into oldState so WasIdling still sees a state that ended
 * earlier in the same frame. Awake builds the sorted IStartupEvent list, and GetData and SetData
 * exchange the live MapData by reference.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System;
using MimeDex.Extensions;
using Unity.CustomSerialization;

namespace MimeDex.EventSystem {

    public class GameStateHandler : Global<GameStateHandler> {



        /// <summary>
        /// XML-serializable holder for the four dictionaries; the constructor creates all four
        /// empty, so a fresh instance has no null dictionary.
        /// </summary>
        [XmlRoot("MapData")]
        public class MapData {
            [XmlElement]
            public SerializableDictionary<int, int> switches;
            [XmlElement]
            public SerializableDictionary<int, int> variables;
            [XmlElement]
            public SerializableDictionary<int, int> collectibles;
            [XmlElement]
            public SerializableDictionary<int, int> notes;
            public MapData() {
                this.switches = new SerializableDictionary<int, int>();
                this.variables = new SerializableDictionary<int, int>();
                this.collectibles = new SerializableDictionary<int, int>();
                this.notes = new SerializableDictionary<int, int>();
            }
            /// <summary>
            /// Builds a new MapData whose fields hold each dictionary's Clone() result; GetData, by
            /// contrast, hands out the live object.
            /// </summary>
            public MapData Clone() {
                return new MapData {
                    switches = this.switches.Clone(),
                    variables = this.variables.Clone(),
                    collectibles = this.collectibles.Clone(),
                    notes = this.notes.Clone(),
                };
            }
        }

        MapData mapData = new MapData();

        /// <summary>
        /// True whenever State is anything other than NONE, that is, while any event, menu,
        /// teleport, load or sing state is active.
        /// </summary>
        public static bool IsIdling {
            get { return Global<GameStateHandler>.Instance.State != GAMESTATES.NONE; }
        }

        /// <summary>
        /// Also true when oldState, copied by the last LateUpdate, was not NONE; e.g. if State goes
        /// from MENU to NONE mid-frame, this stays true until that frame's LateUpdate.
        /// </summary>
        public static bool WasIdling {
            get { return IsIdling || Global<GameStateHandler>.Instance.oldState != GAMESTATES.NONE; }
        }

        /// <summary>
        /// Compares the current State against each argument; with no arguments it returns false.
        /// </summary>
        public static bool Is(params GAMESTATES[] states) {
            foreach(GAMESTATES s in states) {
                if(Global<GameStateHandler>.Instance.State == s) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SELECTED_ITEM_ID is the variables key that GetItem, SetItem and UnsetItem read and
        /// write.
        /// </summary>
        public const int SELECTED_ITEM_ID = 1;
        public const int SELECTED_SONG_ID = 2;

        public static event StateChangedDelegate StateChanged;


        private GAMESTATES state;
        private GAMESTATES oldState;

        public GAMESTATES State {
            get {
                return state;
            }
            set {
                // Assigning the current value does nothing. Going straight from one non-NONE state
                // to another is allowed but logs a warning. StateChanged fires after the field is
                // updated, so handlers reading State see the new value.
                if (state != value) {
                    GAMESTATES oldValue = state;
                    if(value != GAMESTATES.NONE && state != GAMESTATES.NONE) {
                        Debug.LogWarningFormat("Changing from two active states!!! Very dangerous! From {0} to {1}", state.ToString(), value.ToString());
                    }
                    state = value;
                    if (StateChanged != null) {
                        StateChanged(state, oldValue);
                    }
                }
            }
        }


        private List<IStartupEvent> events = new List<IStartupEvent>();

        public override void Awake() {
            base.Awake();

            SceneManager.activeSceneChanged += OnSceneChange;
            // Scans every type in every loaded assembly and instantiates each one assignable to
            // IStartupEvent, excluding the interface itself, with Activator.CreateInstance. The
            // result is sorted by ascending Priority. A matching type that lacks a public
            // parameterless constructor makes CreateInstance throw here.
            events.AddRange(AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(e => e.GetTypes())
                // Should be IStartupEvent
                .Where(e => typeof(IStartupEvent).IsAssignableFrom(e) && typeof(IStartupEvent) != e)
                .Select(e => Activator.CreateInstance(e) as IStartupEvent)
                .OrderBy(e => e.Priority));
        }

        private void OnDestroy() {
            SceneManager.activeSceneChanged -= OnSceneChange;
        }

        public void SetVariable(int key, int value) {
            mapData.variables[key] = value;
        }
        
        /// <summary>
        /// Missing keys read as 0, so an unset variable and one set to 0 look the same; GetSwitch,
        /// GetCollectible and GetNote behave the same way.
        /// </summary>
        public int GetVariable(int key) {
            if ( !mapData.variables.ContainsKey(key) ) {
                return 0;
            }
            return mapData.variables[key];
        }
        public int GetSwitch(int key) {
            if ( !mapData.switches.ContainsKey(key) ) {
                return 0;
            }
            return mapData.switches[key];
        }

        public void SetSwitch(int key, int value) {
            // Only 0 or 1 is accepted; any other value throws ArgumentException before anything is
            // stored.
            if( value != 0 && value != 1 ) {
                throw new ArgumentException("Parameter cannot be {0} for switch {1}".FormatWith(value, key), "value");
            }
            // The Switch event fires only when the key is absent; e.g. SetSwitch(5, 0) followed by
            // SetSwitch(5, 1) dispatches nothing, because key 5 already exists after the first
            // call.
            if (value == 1 && !mapData.switches.ContainsKey(key)) {
                GameEventBus.DispatchEvent(GameEventBus.EventNames.Switch,
                    Params.Put("ID", key));
            }
            mapData.switches[key] = value;
        }

        /// <summary>
        /// Unlike SetSwitch, any value is stored. The Collectibles event follows the same
        /// first-write-with-1 rule, and SetNote does the same with Notes.
        /// </summary>
        public void SetCollectible(int key, int value) {
            if (value == 1 && !mapData.collectibles.ContainsKey(key)) {
                GameEventBus.DispatchEvent(GameEventBus.EventNames.Collectibles,
                    Params.Put("ID", key));
            }
            mapData.collectibles[key] = value;
        }
        public int GetCollectible(int key) {
            if (!mapData.collectibles.ContainsKey(key)) {
                return 0;
            }
            return mapData.collectibles[key];
        }

        public void SetNote(int key, int value) {
            if (value == 1 && !mapData.notes.ContainsKey(key)) {
                GameEventBus.DispatchEvent(GameEventBus.EventNames.Notes,
                    Params.Put("ID", key));
            }
            mapData.notes[key] = value;
        }
        public int GetNote(int key) {
            if (!mapData.notes.ContainsKey(key)) {
                return 0;
            }
            return mapData.notes[key];
        }

        /// <summary>
        /// Polls input as 0 or 1 by index: 0 means primary button down or Cancel pressed, 1 means
        /// Submit pressed, and 99 means the control mode is MouseJoypad. Any other index gives 0.
        /// </summary>
        public int GetKey(int index) {
            switch (index) {
                case 0:
                    if(!IControl.GetPrimaryButtonDown() && !IControl.Actions.Cancel.WasPressed)
                        return 0;
                    return 1;
                case 1:
                    if(!IControl.Actions.Submit.WasPressed) 
                        return 0;
                    return 1;
                case 99:
                    if (IControl.Mode != IControl.Modes.MouseJoypad)
                        return 0;
                    return 1;
                default:
                    return 0;
            }
        }

        public int GetItem() {
            return this.GetVariable(SELECTED_ITEM_ID);
        }
        public void SetItem(int item) {
            // ItemSelected is dispatched only for a positive id; 0 or negative values are stored
            // without an event.
            if(item > 0) {
                GameEventBus.DispatchEvent(GameEventBus.EventNames.ItemSelected,
                    Params.Put("id", item));
            }
            this.SetVariable(SELECTED_ITEM_ID, item);
        }
        public void UnsetItem() {
            // The id is read before it is cleared so ItemDeselected can carry it; the event is
            // sent even when nothing was selected, with id 0.
            int item = this.GetItem();
            this.SetVariable(SELECTED_ITEM_ID, 0);

            GameEventBus.DispatchEvent(GameEventBus.EventNames.ItemDeselected, Params.Put("id", item));
        }

        private void OnSceneChange(Scene from, Scene to) {
        }

        /// <summary>
        /// Returns to NONE, raising StateChanged if it was not already NONE, zeroes temporary
        /// variables, then clears the selected item, which always dispatches ItemDeselected.
        /// </summary>
        public void SoftReset() {
            State = GAMESTATES.NONE;
            ResetTemporaryVariables();
            UnsetItem();
        }

        public void ResetTemporaryVariables() {
            var vars = InventoryDatabase.Instance.Variables;

            // Variable keys are 1-based positions in InventoryDatabase.Instance.Variables: key k
            // checks vars[k-1].IsTemporary, and keys past the array end are kept. With 3 entries,
            // key 3 checks vars[2] and key 4 is skipped. ToArray snapshots the matching keys
            // before any are written.
            foreach (var key in mapData.variables.Keys.Where(key => (key -1) < vars.Length && vars[key-1].IsTemporary).ToArray()) {
                mapData.variables[key] = 0;
            }
        }

        public void Reset() {
            // SoftReset runs against the old data first, so its variable writes land on the object
            // that is then replaced by a fresh, empty MapData.
            SoftReset();
            mapData = new MapData();
        } 

        /// <summary>
        /// Returns the live object, not a copy, and SetData likewise adopts the caller's instance;
        /// later changes on either side show up in this handler.
        /// </summary>
        public MapData GetData() {
            return mapData;
        }
        public void SetData(MapData data) {
            mapData = data;
        }

        private void Update() {
            IControl.Update();
        }

        void LateUpdate() {
            // Runs after every Update, so during the next frame oldState holds this frame's final
            // state for WasIdling.
            this.oldState = this.state;
        }
    }

}
