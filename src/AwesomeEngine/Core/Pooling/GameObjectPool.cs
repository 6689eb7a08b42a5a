using System;
using System.Collections.Generic;
using UnityEngine;

namespace AwesomeEngine.Core.Pooling
{
    public class GameObjectPool
    {
        public bool autoExpand;
        public uint expandSize;

        private GameObject template;
        private PoolingManager pooler;

        private uint maxInstances;
        private Queue<GameObject> instanceCycle = new Queue<GameObject>();
        private HashSet<GameObject> occupiedInstances = new HashSet<GameObject>();
        
        // INFO :: constructor
        public GameObjectPool(PoolingManager pooler, GameObject template, uint maxInstances, bool autoExpand)
        {
            this.pooler = pooler;
            this.template = template;
            this.expandSize = maxInstances / 2;

            // init node
            this.Root = new GameObject(template.name);
            this.Root.transform.parent = pooler.Pools.transform;

            this.autoExpand = autoExpand;
            this.Expand(maxInstances);
        }

        // INFO :: node
        public GameObject Root { get; private set; }

        // INFO :: manage instances

        private void Expand()
        {
            // expand with a node size
            Debug.Log("Expanding pool for \"" + template.name + "\".");
            Expand(expandSize);
        }

        private void Expand(uint size)
        {
            // expand pool with specified size
            for (int i = 0; i < size; i++)
            {
                // create new object as child of this pool
                GameObject instance = (GameObject) GameObject.Instantiate(template);
                instance.SetActive(false);
                instance.name = instance.name + "#" + (maxInstances + i);
                instance.transform.parent = this.Root.transform;

                // add object to cycle and register
                instanceCycle.Enqueue(instance);
                pooler.RegisterInstance(instance, this); // register new object
            }

            maxInstances += size;
        }

        public GameObject GetNext()
        {
            // grow when every instance is in use
            if (autoExpand && occupiedInstances.Count >= maxInstances)
            {
                Expand();
            }

            // pass over instances still in use while others are free (after growing, up to the new ones)
            while (autoExpand && occupiedInstances.Contains(instanceCycle.Peek()))
            {
                instanceCycle.Enqueue(instanceCycle.Dequeue());
            }

            // select next object in cycle, remove from queue and readd at end of queue
            GameObject instance = instanceCycle.Dequeue();
            instanceCycle.Enqueue(instance);

            // disable auto dispose
            pooler.StopDispose(instance);

            // disable and enable instance to resume GameObject cycle
            instance.SetActive(false);
            instance.SetActive(true);

            // register instance as used
            occupiedInstances.Add(instance);

            return instance;
        }

        public void Dispose(GameObject instance)
        {
            // warn when disposing an instance that has already been disposed
            if (!occupiedInstances.Contains(instance)) {
                Debug.LogWarning("Trying to dispose of an object that is already disposed. Ignoring.");
                return;
            }

            // remove instance from occupied instances (release)
            occupiedInstances.Remove(instance);
            instance.SetActive(false);
        }
    }
}
