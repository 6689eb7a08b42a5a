using UnityEngine;
using System.Collections.Generic;

namespace RenviRel.Management.GameModes.FireFighting
{
    [RequireComponent(typeof(BoxCollider))]
    public class ExtinguishZone : MonoBehaviour
    {
        public UnityEngine.Camera BuildingCamera;
        public Transform FiresRoot;
        public Transform SmokeRoot;

        // Determines how long a player needs to be within the trigger to cause the camera to change
        public float StayTime = 1f;

        public List<Transform> ActiveFires { get; private set; } // Object contains fire transforms that are actually active

        private List<Transform> fires; // Object contains all the fire transforms in the gameobject
        private List<Transform> smoke; // Object contains all the smoke transforms in the gameobject

        // Amount of fires that should be shown, this number will get clamped between 0 and the size of the fire container
        public int FiresMinimum;
        public int FiresMaximum;

        private float currentStayTime;

        private BoxCollider boxCollider;
        private bool initialized;

        private void Awake()
        {
            Initialize();
        }

        public void Initialize()
        {
            if(initialized)
                return;
            
            boxCollider = GetComponent<BoxCollider>();
            boxCollider.isTrigger = true;

            // Make sure all fires have collider
            CacheFires();

            // Handle fire bounds
            FiresMinimum = Mathf.Clamp(FiresMinimum, 0, int.MaxValue);
            FiresMaximum = Mathf.Clamp(FiresMaximum, FiresMinimum, int.MaxValue);

            initialized = true;
        }

        /// <summary>
        /// Turn on and off the required fire and smoke objects
        /// </summary>
        public void SetFireAndSmokeEnabled(bool enabled)
        {
            // Set enabled on all the smoke objects
            foreach(Transform trans in smoke)
            {
                trans.gameObject.SetActive(enabled);
            }

            // Turn off any fires...
            if(!enabled)
            {
                foreach(Transform trans in fires)
                {
                    trans.gameObject.SetActive(false);
                }

                ActiveFires = new List<Transform>();
            }
            else
            {
                // Turn some of the fires on
                int amountOfFires = Random.Range(FiresMinimum, FiresMaximum + 1);
                // Clamp it with the actual range of the fires array
                amountOfFires = Mathf.Clamp(amountOfFires, 0, fires.Count);

                ActiveFires = new List<Transform>();

                // keep going until we have max active fires
                List<Transform> tempCollection = new List<Transform>(fires);
                for(int i = 0; i < amountOfFires; i++)
                {
                    int randomIndex = Random.Range(0, tempCollection.Count);
                    Transform fireTrans = tempCollection[randomIndex];

                    fireTrans.gameObject.SetActive(true);
                    ActiveFires.Add(fireTrans);

                    // Remove from tempcollection to prevent duplicates
                    tempCollection.RemoveAt(randomIndex);
                }
            }
        }

        #region Caching

        private void CacheFires()
        {
            if(fires != null)
            {
                // Cache was already done
                return;
            }

            // Add colliders to the fires (they get deactivated later on and will not impact performance) 
            fires = new List<Transform>();
            foreach (Transform fire in FiresRoot)
            {
                if(!fire.gameObject.activeSelf)
                    continue;

                if(fire.collider == null)
                    fire.gameObject.AddComponent<BoxCollider>();

                fires.Add(fire);
            }

            // Just add the smoke to a list
            smoke = new List<Transform>();
            foreach(Transform smokeTrans in SmokeRoot)
            {
                smoke.Add(smokeTrans);
            }
        }

        #endregion

        private void OnEnable()
        {
            if(fires == null)
            {
                // Make sure the cache exists before it is used
                CacheFires();
            }

            currentStayTime = 0;
            BuildingCamera.enabled = false;
        }

        // The player is in position! Force a camera change
        private void OnTriggerStay(Collider collider)
        {
            if(!enabled)
                return;

            currentStayTime += Time.deltaTime;

            if(currentStayTime >= StayTime)
            {
                BuildingCamera.enabled = true;

                // trigger event
                if(OnPlayerInPosition != null)
                {
                    OnPlayerInPosition(this);
                }
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            currentStayTime = 0f;
        }

        #region CALLED WHEN THE FIREHOSE IS EXTINGUISHING A FIRE

        /// <summary>
        /// Extinguish a specific fire;
        /// </summary>
        public void ExtinguishFire(Transform fireTrans)
        {
            // Turn off the fire
            fireTrans.gameObject.SetActive(false);

            // Remove from active list
            ActiveFires.Remove(fireTrans);

            if(ActiveFires.Count == 0)
            {
                SetFireAndSmokeEnabled(false);
            }
        }

        #endregion

        public delegate void PlayerInPositionHandler(ExtinguishZone exZone);
        public event PlayerInPositionHandler OnPlayerInPosition;
    }
}
