/*
 * Owns one GameObjectPool per template and a reverse map from each pooled instance to its pool, so
 * instances are requested by template and returned by instance. Templates in prefabsToPool are
 * registered in AwakeManager, and unknown templates are registered on first request. Delayed
 * disposal keeps a countdown per instance that UpdateManager advances every frame. A pool's
 * GetNext calls StopDispose, which cancels any pending countdown when an instance is reused.
 */
using System.Collections.Generic;
using UnityEngine;
using AwesomeEngine.Core.Managers;

namespace AwesomeEngine.Core.Pooling
{
    public class PoolingManager : Manager<PoolingManager>
    {
        // INFO :: properties

        public GameObject Pools { get; private set; }

        // INFO :: members

        private Dictionary<GameObject, GameObjectPool> poolsByTemplate;
        /// <summary>
        /// Filled by the pools through RegisterInstance whenever they create instances, including
        /// when they expand.
        /// </summary>
        private Dictionary<GameObject, GameObjectPool> poolsByInstance;

        /// <summary>
        /// Must be non-null when AwakeManager runs, because every entry is registered there.
        /// </summary>
        public List<GameObject> prefabsToPool;

        // INFO :: dispose timers
        private Dictionary<GameObject, float> disposeDelays;
        /// <summary>
        /// Staging map for updated countdowns, so disposeDelays is not changed while its keys are
        /// being enumerated; a Dictionary throws if it is modified during enumeration.
        /// </summary>
        private Dictionary<GameObject, float> newDisposeDelays;
        /// <summary>
        /// Instances whose countdown ended this frame, removed from disposeDelays after enumeration
        /// for the same reason.
        /// </summary>
        private List<GameObject> disposedObjects;

        // INFO :: warnings
        private string warningInstanceNotRegistered = "Unable to dispose of GameObject, because it hasn't been registered in the GameObjectPool.";
        private string warningTemplateAlreadyRegistered = "The GameObject template has already been registered.";
        
        // INFO :: general manager methods

        protected override void UpdateManager()
        {
            UpdateDisposeDelays();
        }

        protected override void AwakeManager()
        {
            poolsByTemplate = new Dictionary<GameObject, GameObjectPool>();
            poolsByInstance = new Dictionary<GameObject, GameObjectPool>();
            disposeDelays = new Dictionary<GameObject, float>();
            newDisposeDelays = new Dictionary<GameObject, float>();
            disposedObjects = new List<GameObject>();

            // init node
            Pools = new GameObject("Pools");
            // Pools must exist before the loop below, because each GameObjectPool parents its root
            // under it.
            Pools.transform.parent = this.transform;

            // init collections
            foreach (GameObject prefab in prefabsToPool)
            {
                RegisterTemplate(prefab);
            }
        }

        // INFO :: Implementation

        public bool IsTemplateRegistered(GameObject template)
        {
            return poolsByTemplate.ContainsKey(template);
        }

        public bool IsInstanceRegistered(GameObject instance)
        {
            return poolsByInstance.ContainsKey(instance);
        }

        public void RegisterTemplate(GameObject template)
        {
            // Ten instances with auto-expansion; the pool's expandSize becomes half of that, 5.
            RegisterTemplate(template, instanceCount: 10, autoExpand:true);
        }

        public void RegisterTemplate(GameObject template, uint instanceCount, bool autoExpand)
        {
            // A duplicate keeps the existing pool and ignores the new count and flag.
            if (IsTemplateRegistered(template))
            {
                Debug.Log(warningTemplateAlreadyRegistered);
                return;
            }

            // Constructing the pool creates its instances at once and registers each one through
            // RegisterInstance.
            poolsByTemplate.Add(template, new GameObjectPool(this, template, instanceCount, autoExpand));
        }

        public void RegisterInstance(GameObject instance, GameObjectPool pool)
        {
            poolsByInstance[instance] = pool;
        }

        public GameObject GetInstance(GameObject template)
        {
            return GetInstance(template, Vector3.zero, Quaternion.identity);
        }

        public GameObject GetInstance(GameObject template, Vector3 position, Quaternion rotation)
        {
            // Lazy registration builds the whole pool at request time.
            if (!IsTemplateRegistered(template))
            {
                RegisterTemplate(template);
                Debug.LogWarning("Lazy loading GameObject \"" + template.name + "\". Please make sure your GameObject/Prefab has been added to the GameObjectPooler before starting the game to avoid hickups.");
            }
            
            GameObjectPool pool = poolsByTemplate[template];
            GameObject instance = pool.GetNext();

            if (instance != null) {
                instance.transform.position = position;
                instance.transform.rotation = rotation;
            }

            return instance;
        }

        public void Dispose(GameObject instance)
        {
            if (!IsInstanceRegistered(instance))
            {
                Debug.LogWarning(warningInstanceNotRegistered);
                return;
            }

            GameObjectPool pool = poolsByInstance[instance];
            // The pool deactivates the instance and ignores one that is already released.
            pool.Dispose(instance);
        }

        public void Dispose(GameObject instance, float delay)
        {
            if (!IsInstanceRegistered(instance))
            {
                Debug.LogWarning(warningInstanceNotRegistered);
                return;
            }
            
            // Replaces any pending countdown; a delay of zero or less disposes on the next update.
            disposeDelays[instance] = delay;
        }

        public void StopDispose(GameObject instance)
        {
            if (disposeDelays.ContainsKey(instance))
            {
                disposeDelays.Remove(instance);
            }
        }

        /// <summary>
        /// The expired entries are counted down and collected first; the updated values are then
        /// copied back, and expired entries are removed only after that, so the map never changes
        /// while it is being enumerated.
        /// </summary>
        private void UpdateDisposeDelays()
        {
            // loop over gameobjects
            foreach (GameObject gameObject in disposeDelays.Keys)
            {
                UpdateDisposeDelay(gameObject);
            }

            // add new delays to queue
            foreach (KeyValuePair<GameObject, float> pair in newDisposeDelays)
            {
                GameObject gameObject = pair.Key;
                float delay = pair.Value;
                disposeDelays[gameObject] = delay;
            }

            // clear list
            newDisposeDelays.Clear();

            // remove disposed delays
            foreach (GameObject gameObject in disposedObjects)
            {
                // remove object
                disposeDelays.Remove(gameObject);
            }

            // clear list
            disposedObjects.Clear();
        }

        private void UpdateDisposeDelay(GameObject gameObject)
        {
            // substract elapsed time from delay
            float newDelay = disposeDelays[gameObject] - Time.deltaTime;

            // For example, a 0.5 second delay at 60 frames per second loses about 0.0167 each
            // frame and expires after roughly 30 frames.
            if (newDelay <= 0)
            {
                // dispose of object
                this.Dispose(gameObject);
                disposedObjects.Add(gameObject);
            }
            else
            {
                // update delay for this object
                newDisposeDelays[gameObject] = newDelay;
            }
        }
    }
}
