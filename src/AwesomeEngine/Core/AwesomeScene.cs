/*
 * Per-scene component naming the core prefab and the managers this scene adds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AwesomeEngine.Core
{
    public class AwesomeScene : MonoBehaviour
    {
        public AwesomeCore awesomeCorePrefab;
        public List<CoreComponent> managerInstances;
    }
}
