/*
 * Base for registered components: an Initialized flag plus empty initialization and scene-change
 * hooks.
 */
using UnityEngine;

namespace AwesomeEngine.Core
{
    public class CoreComponent : MonoBehaviour
    {
        public bool Initialized { get; protected set; }

        public virtual void Initialize()
        {
        }

        public virtual void OnSceneChanged()
        {
        }
    }
}
