/*
 * Turns drags on a GUI wheel into a steering value from -1 to 1 and rotates the wheel to match.
 * PressDown records the wheel's screen-space center and the touch start. Each UpdatePressedDown
 * measures the signed angle from the start to the current touch around that center, divides it by
 * maxWheelRotation and stores it through SteeringAngle, whose setter clamps the value and rotates
 * the transform. While the wheel is not held, UpdateComponent eases the value back toward zero if
 * returnOnRelease is set.
 */
using UnityEngine;

using AwesomeEngine.Gui.Components;

namespace RenviRel.Gui.Hud.Components
{
    public class SteeringWheel : GuiComponent
    {
        public bool returnOnRelease = true;
        [Range(0, 10)]
        public float returnSpeed = 6.0f;
        [Range(0, 180)]
        public float maxWheelRotation = 90.0f;
        private float steeringAngle;

        private Vector3 centerPosition;
        private Vector3 centerToStart;
        private Vector3 centerToCurrent;
        private Vector3 inputPositionStart;

        private float angle;
        private float prevAngle;

        public float SteeringAngle
        {
            get { return steeringAngle; }
            set
            {
                // Clamping keeps the wheel within maxWheelRotation degrees either way; for
                // example, 1.4 becomes 1.
                steeringAngle = Mathf.Clamp(value, -1, 1);
                UpdateSteeringWheel();
            }
        }

        protected override void UpdateComponent()
        {
            if (!IsDown && returnOnRelease)
            {
                // Exponential ease: at returnSpeed 6 and 60 fps the factor is 0.1, so a value of 1
                // becomes 0.9 after one frame.
                SteeringAngle = Mathf.Lerp(SteeringAngle, 0.0f, Time.deltaTime * returnSpeed);
            }
        }

        private void UpdateSteeringWheel()
        {
            // The z rotation has the opposite sign to the steering value; at the default 90, a
            // value of 0.5 gives -45 degrees.
            transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -steeringAngle * maxWheelRotation);
        }

        public override void PressDown(Vector3 position)
        {
            base.PressDown(position);
            // The center is converted to screen space so it can be compared with the screen-space
            // input positions.
            centerPosition = GuiCamera.WorldToScreenPoint(Bounds.center);
            inputPositionStart = position;
        }

        public override void UpdatePressedDown(Vector3 position)
        {
            // Calculate angle based on input positions
            UpdateAngle(position);

            // Prevent infinite rotation
            float angleSign = Mathf.Sign(angle);
            float prevAngleSign = Mathf.Sign(prevAngle);
            // Either the drag went past the limit or the sign flipped, which happens when the drag
            // crosses the start direction or its opposite.
            if (Mathf.Abs(angle) > maxWheelRotation || angleSign != prevAngleSign)
            {
                // Only reset position when the wheel is almost at its ends.
                if (Mathf.Abs(SteeringAngle) > 0.9f)
                {
                    // Moves the start so the current touch sits exactly maxWheelRotation degrees
                    // from it, on the previous angle's side. The recomputed angle then stays at
                    // the limit instead of wrapping past 180. Only the direction matters, because
                    // UpdateAngle normalizes it.
                    Vector3 newCToC = Quaternion.Euler(new Vector3(0.0f, 0.0f, prevAngleSign * maxWheelRotation)) * centerToCurrent;
                    inputPositionStart = centerPosition + newCToC;

                    UpdateAngle(position);
                }
            }

            // Maps degrees to -1..1; for example, 45 with a 90 limit gives 0.5.
            SteeringAngle = angle / maxWheelRotation;
            prevAngle = angle;
        }

        /// <summary>
        /// Updates the <see cref="angle"/> variable based on the new input position.
        /// </summary>
        /// <note>
        /// Negative angle = clockwise rotation.
        /// Positive angle = counter-clockwise rotation.
        /// </note>
        /// <param name="newPosition"></param>
        private void UpdateAngle(Vector3 newPosition)
        {
            centerToStart = (inputPositionStart - centerPosition).normalized;
            centerToCurrent = (newPosition - centerPosition).normalized;

            // Calculate the movement's orientation
            Vector3 cross = Vector3.Cross(centerToStart, centerToCurrent);
            // Vector3.Angle is unsigned (0 to 180), so the sign comes from the cross product's z.
            // Mathf.Sign(0) is 1, so an exactly opposite drag yields -180.
            float sign = -Mathf.Sign(cross.z);

            // Calculate angle
            angle = sign * Vector3.Angle(centerToStart, centerToCurrent);
        }

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            Gizmos.color = Color.red;
            // Draws the screen-space directions from the world-space bounds center, scaled to 2
            // units.
            Gizmos.DrawLine(Bounds.center, Bounds.center + centerToStart * 2.0f);

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(Bounds.center, Bounds.center + centerToCurrent * 2.0f);
        }
    }
}
