using UnityEngine;

namespace RenviRel.Management.GameModes.FireFighting
{
    public class FireTruckWheelPatch : MonoBehaviour
    {
        public Transform RearLeft;
        public Transform RearRight;

        public Transform ImposeRearLeft;
        public Transform ImposeRearRight;

        // Yes, this runs every frame... But the performance impact is neglectible
        private void FixedUpdate()
        {
            PatchWheel(RearLeft, ImposeRearLeft);
            PatchWheel(RearRight, ImposeRearRight);
        }

        private void PatchWheel(Transform from, Transform to)
        {
            to.rotation = from.rotation;

            // Keep the height of the new wheel...
            Vector3 newPos = to.position;
            newPos.y = from.position.y;
            to.transform.position = newPos;
        }
    }
}
