using UnityEngine;

/// <summary>
/// The car that carries the passenger and launches him out.
/// </summary>
public class DartsCar : MonoBehaviour
{
    /// <summary>
    /// The passenger riding in the car: kinematic while riding.
    /// </summary>
    public Rigidbody _passenger;

    /// <summary>
    /// Sends the passenger out of the car, flying on with the car's velocity.
    /// He stays under the car's owner, so he goes when the player is removed.
    /// </summary>
    public void LaunchPassenger()
    {
        _passenger.transform.parent = transform.parent;
        _passenger.isKinematic = false;
        _passenger.velocity = rigidbody.velocity;
    }
}
