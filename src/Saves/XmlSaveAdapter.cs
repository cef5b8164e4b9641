/*
 * Saves and loads the game state as XML through whichever storage strategy SaveService currently
 * gives. Save collects the active scene's name, the map and player data, and, when a player
 * exists, its position, facing and layer-0 animator state; it then serialises them to text, writes
 * that text and records the path as SaveService.CurrentFile. Load reads and deserialises a save,
 * restores the map and player data, records the path, and then teleports to the saved scene with
 * the player values as parameters.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MimeDex.EventSystem
{
    public class XmlSaveAdapter : ISaveAdapter
    {
        /// <summary>
        /// XmlSerializer writes every public field of SaveData under a root element named Save.
        /// </summary>
        [XmlRoot("Save")]
        public class SaveData
        {
            public string scene;
            public bool hasPlayer;
            public float x, y, z;
            public int direction;
            public int animation;
            public GameStateHandler.MapData map;
            public PlayerState.PlayerData player;
        }

        private readonly XmlSerializer serializer = new XmlSerializer(typeof(SaveData));

        public void Load() {
            // The parameterless Load reloads SaveService.CurrentFile, which Load and Save set.
            if (SaveService.CurrentFile == null) {
                throw new InvalidOperationException("There is no current save to reload");
            }
            this.Load(SaveService.CurrentFile);
        }

        public void Load(string path) {
            SaveData data;
            using (var reader = new StringReader(SaveService.GetStrategy().Read(path))) {
                data = (SaveData)this.serializer.Deserialize(reader);
            }
            // Elements missing from the file deserialize to null and are replaced by empty data,
            // so SetData never receives null.
            GameStateHandler.Instance.SetData(data.map ?? new GameStateHandler.MapData());
            PlayerState.Instance.SetData(data.player ?? new PlayerState.PlayerData());
            // CurrentFile is set before the teleport, so the parameterless Load and later saves
            // refer to this file.
            SaveService.CurrentFile = path;

            // justLoaded is always passed, and without a saved player it is the only parameter.
            var parameters = Params.Put("justLoaded", true);
            if (data.hasPlayer) {
                parameters["playerPosition"] = new Vector3(data.x, data.y, data.z);
                // A direction stored as 0 adds no playerFlip parameter. Save leaves the direction
                // at 0 when the player has no CharacterMovementController.
                if (data.direction != 0) parameters["playerFlip"] = (Directions)data.direction;
                parameters["playerAnimation"] = data.animation;
            }
            TeleportManager.Teleport(data.scene, parameters);
        }

        public void Save(string path) {
            var data = new SaveData {
                scene = SceneManager.GetActiveScene().name,
                map = GameStateHandler.Instance.GetData(),
                player = PlayerState.Instance.GetData(),
            };
            var player = Globals.Player;
            if (player != null) {
                data.hasPlayer = true;
                var position = player.transform.position;
                data.x = position.x;
                data.y = position.y;
                data.z = position.z;
                var controller = player.GetComponent<CharacterMovementController>();
                if (controller != null) {
                    data.direction = (int)controller.CurrentDirection;
                }
                // The animator is looked for on the player's first child, which is where the demo
                // scene puts the sprite.
                var animator = player.transform.childCount > 0 ? player.transform.GetChild(0).GetComponent<Animator>() : null;
                if (animator != null) {
                    // Only layer 0's current state is kept, as its full-path hash.
                    data.animation = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                }
            }
            using (var writer = new StringWriter()) {
                this.serializer.Serialize(writer, data);
                SaveService.GetStrategy().Write(path, writer.ToString());
            }
            SaveService.CurrentFile = path;
        }

        /// <summary>
        /// Runs Save synchronously and returns a task that has already completed.
        /// </summary>
        public Task SaveAsync(string path) {
            this.Save(path);
            return Task.CompletedTask;
        }

        public void Delete(string path) {
            SaveService.GetStrategy().Delete(path);
        }
    }
}
