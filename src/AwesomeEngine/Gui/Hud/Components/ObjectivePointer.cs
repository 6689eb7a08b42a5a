/*
 * Turns a HUD arrow to point at a world target, as seen from the main player and relative to the
 * main camera's heading. Each frame it computes the look rotation from the player to the target,
 * using the pointer's world height in place of the player's height. It then removes the camera's
 * rotation, ignoring its pitch, so the arrow turns with the view. The rotation eases toward that
 * goal, and with no target it eases back to identity.
 */
using UnityEngine;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.World;
using AwesomeEngine.Core.Managers;

namespace AwesomeEngine.Gui.Hud.Components
{
    public class ObjectivePointer : GuiComponent
    {
        public Transform target;

        public float rotationSpeed = 5f;

        protected override void UpdateComponent()
        {
            if (target != null)
            {
                UpdateRotation();
            }
            else
            {
                SetRotation(Quaternion.identity);
            }
        }

        private void SetRotation(Quaternion rotation)
        {
            // Slerp uses deltaTime times rotationSpeed as its fraction. At 60 frames a second and
            // speed 5, each frame covers about 8% of the remaining angle, so the arrow approaches
            // the goal smoothly rather than snapping to it.
            Quaternion slerpedRotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationSpeed);
            
            transform.rotation = slerpedRotation;
        }

        private void UpdateRotation()
        {
            GameManager gameManager = Manager<GameManager>.Instance;
            WorldManager worldManager = Manager<WorldManager>.Instance;
            // If a manager or the player is missing, the rotation is left unchanged for that
            // frame.
            if (gameManager == null || worldManager == null || worldManager.MainPlayer == null)
            {
                return;
            }
            
            Player player = worldManager.MainPlayer;
            Camera mainCamera = gameManager.MainCamera;
            
            // The inherited screenPosition is treated as a viewport point of the main camera,
            // which gives the pointer's height in world space.
            Vector3 pointerWorldPosition = mainCamera.ViewportToWorldPoint(screenPosition);
            
            Vector3 playerPosition = player.GetTransform().position;
            playerPosition.y = pointerWorldPosition.y;
            
            Vector3 between = target.position - playerPosition;
            Quaternion quaternion = Quaternion.LookRotation(between);

            Vector3 eulerAngles = mainCamera.transform.localRotation.eulerAngles;
            // Zeroing the pitch keeps the camera's tilt out of the arrow, so only its remaining
            // rotation is compensated.
            eulerAngles.x = 0;
            
            Quaternion angle = Quaternion.Euler(eulerAngles);

            Quaternion inversed = Quaternion.Inverse(angle);
            Quaternion localQuaternion = inversed * quaternion;

            SetRotation(localQuaternion);
        }
    }
}
