using UnityEngine;

namespace AwesomeEngine.Gameplay.GameMode
{
    /// <summary>
    /// Base of the game modes; subclasses set themselves up in AwakeGameMode.
    /// </summary>
    public abstract class GameMode : MonoBehaviour
    {
        private void Awake()
        {
            AwakeGameMode();
        }

        protected virtual void AwakeGameMode()
        {
        }
    }
}
