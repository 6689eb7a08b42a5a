/*
 * Manager that exposes the scene's main camera through Unity's Camera.main.
 */
using UnityEngine;
using AwesomeEngine.Core.Managers;

namespace AwesomeEngine.Core.Managers
{
    public class GameManager : Manager<GameManager>
    {
        public Camera MainCamera { get { return Camera.main; } }
    }
}
