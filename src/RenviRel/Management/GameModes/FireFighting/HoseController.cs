/*
 * Lets the player spray water at fires with the mouse while a building camera is in use.
 * SetExtinguishZone must be called first: it switches from the main camera to the zone's camera,
 * makes sure every active fire has a collider, and starts a spray timer for each. While the left
 * button is held, Update casts a ray through the cursor, turns the hose and splash toward the
 * nearest hit, and adds spray time to every fire along the ray. A fire sprayed for at least 0.2
 * seconds is passed to the zone to put out. Once the zone reports no active fires, the previous
 * camera is restored and OnFiresExtinguished is raised.
 */
using System.Collections.Generic;
using AwesomeEngine.Gui.Hud;
using UnityEngine;

namespace RenviRel.Management.GameModes.FireFighting
{
    public class HoseController : MonoBehaviour
    {
        public delegate void FiresExtinguishedHandler(HoseController hoseController);

        public event FiresExtinguishedHandler OnFiresExtinguished;

        private UnityEngine.Camera buildingCamera = null;

        private ExtinguishZone extinguishZone = null;

        public GameObject WaterBeam;
        public GameObject Splash;

        private UnityEngine.Camera prevCamera;

        private FireFightingHudPart hudPart;

        /// <summary>
        /// Seconds of spray per fire, keyed by the fire's collider, which is what raycasts return.
        /// </summary>
        private Dictionary<Collider, float> fireTimes = new Dictionary<Collider, float>();

        public void SetExtinguishZone(ExtinguishZone extinguishZone)
        {
            this.extinguishZone = extinguishZone;
            buildingCamera = extinguishZone.BuildingCamera;
            // Remembers the main camera so it can be switched back on after the fires are out.
            prevCamera = UnityEngine.Camera.main;
            prevCamera.enabled = false;
            buildingCamera.enabled = true;
            fireTimes = new Dictionary<Collider, float>();
            foreach (Transform fire in extinguishZone.ActiveFires)
            {
                // Fires without a collider get a BoxCollider, so the raycast can hit them and they
                // get a timer entry.
                if (fire.collider == null)
                {
                    fire.gameObject.AddComponent<BoxCollider>();
                }
                fireTimes[fire.collider] = 0.0f;
            }
            transform.rotation = Quaternion.LookRotation(buildingCamera.transform.forward);

            hudPart = HudManager.GetHudPart<FireFightingHudPart>();
            hudPart.ShowSprayHelpMessage();
        }

        /// <summary>
        /// Restores the cameras before notifying listeners, so handlers already run with the
        /// previous camera active.
        /// </summary>
        private void ActivateFiresExtinguishedCallback()
        {
            UnityEngine.Camera cam = extinguishZone.BuildingCamera;
            cam.enabled = false;
            prevCamera.enabled = true;
            if (OnFiresExtinguished != null)
            {
                OnFiresExtinguished(this);
            }
        }

        private void Update()
        {
            // Releasing the button hides the splash and skips the rest, but keeps the time already
            // sprayed on each fire.
            if (!Input.GetMouseButton(0))
            {
                Splash.gameObject.SetActive(false);
                return;
            }

            Vector3 origin = buildingCamera.transform.position;
            Ray ray = buildingCamera.ScreenPointToRay(Input.mousePosition);

            // Every collider along the ray is returned, not just the first, so fires behind other
            // objects also gather spray time.
            RaycastHit[] hits = Physics.RaycastAll(ray);

            if (hits.Length == 0)
            {
                Splash.gameObject.SetActive(false);
                return;
            }

            // The nearest hit is found by comparing distances, because RaycastAll does not return
            // hits in distance order.
            float closestDistance = Mathf.Infinity;
            RaycastHit closestHit = new RaycastHit();
            foreach (RaycastHit hit in hits)
            {
                if (hit.distance < closestDistance)
                {
                    closestHit = hit;
                    closestDistance = hit.distance;
                }

                if (fireTimes.ContainsKey(hit.collider) )
                {
                    fireTimes[hit.collider] += Time.deltaTime;
                    // About 12 frames at 60 frames per second reach the 0.2 second threshold.
                    if (fireTimes[hit.collider] >= 0.2f)
                    {
                        extinguishZone.ExtinguishFire(hit.collider.transform);
                    }
                }
            }

            // The hose is aimed from the camera position toward the nearest hit point.
            Vector3 dir = closestHit.point - origin;
            Quaternion rot = Quaternion.LookRotation(dir);
            transform.rotation = rot;

            if (!Splash.activeSelf)
            {
                Splash.gameObject.SetActive(true);
            }

            Splash.transform.position = closestHit.point;
            // The splash is oriented along the surface normal at the hit point.
            Splash.transform.rotation = Quaternion.LookRotation(closestHit.normal);

            if (extinguishZone.ActiveFires.Count == 0)
            {
                ActivateFiresExtinguishedCallback();
            }
        }
        

    }
}
