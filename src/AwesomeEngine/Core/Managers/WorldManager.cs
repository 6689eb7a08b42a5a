/*
 * Keeps the players created at runtime, with the first one as the main player, and parents each
 * under the core Players root. A player is either a new GameObject carrying a component of the
 * requested type or a clone of playerPrefab at a spawn point.
 */
using System.Collections.Generic;
using UnityEngine;
using AwesomeEngine.World;

namespace AwesomeEngine.Core.Managers
{
    public class WorldManager : Manager<WorldManager>
    {
        // INFO :: general variables
        public Player playerPrefab;

        public List<Player> Players { get; private set; }
        /// <summary>
        /// Null while the list is empty.
        /// </summary>
        public Player MainPlayer { get { return Players.Count > 0 ? Players[0] : null; } }

        // INFO :: transforms
        public Transform PlayersTransform { get { return AwesomeCore.GetTransform(CoreTransforms.Players); } }

        // INFO :: initialization

        protected override void AwakeManager()
        {
            // The list exists only after AwakeManager has run.
            Players = new List<Player>();
        }
        
        // INFO :: players
        public T AddPlayer<T>(Transform spawnPoint) where T : Player
        {
            T newPlayer = AddPlayer<T>();
            newPlayer.transform.position = spawnPoint.position;
            newPlayer.transform.rotation = spawnPoint.rotation;
            return newPlayer;
        }

        public T AddPlayer<T>() where T : Player
        {
            // Names come from the current count; with two players, the next is named Player3.
            GameObject newPlayer = new GameObject("Player" + (Players.Count + 1));
            newPlayer.transform.parent = PlayersTransform;
            newPlayer.transform.position = Vector3.zero;
            T player = newPlayer.AddComponent<T>();
            Players.Add(player);
            return player;
        }

        public Player CreateDefaultPlayer(Transform spawnPoint)
        {
            // A null spawn point logs a warning and returns null without adding a player.
            if (spawnPoint == null)
            {
                Debug.LogWarning("Unable to spawn player because the provided spawn point is null.");
                return null;
            }
            
            Player newPlayer = (Player)Instantiate(playerPrefab, spawnPoint.position, spawnPoint.rotation);
            newPlayer.name = "Player" + (Players.Count + 1);
            newPlayer.transform.parent = PlayersTransform;
            Players.Add(newPlayer);
            return newPlayer;
        }

        public Player GetPlayer<T>(int index) where T : Player
        {
            // An index past the last player returns null; a negative index throws in the list
            // indexer, and the cast throws when the player is not a T.
            if (index > Players.Count - 1)
            {
                return null;
            }

            return (T)Players[index];
        }
    }
}
