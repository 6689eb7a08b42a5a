// Stand-in for an outside vehicle physics package's CarSound, written from its callers in src/ (not that package's code).
using UnityEngine;

/// <summary>
/// Plays no sound; tells the gear the car is moving in.
/// </summary>
public class CarSound : MonoBehaviour
{
    const float standstillSpeed = 0.1f;

    /// <summary>
    /// 1 moving forward, -1 moving backward, 0 at a standstill.
    /// </summary>
    public int currentGear
    {
        get
        {
            float speed = Vector3.Dot(rigidbody.velocity, transform.forward);
            return speed > standstillSpeed ? 1 : speed < -standstillSpeed ? -1 : 0;
        }
    }
}
