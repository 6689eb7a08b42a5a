// Stand-in for an outside vehicle physics package's CarControl, written from its callers in src/ (not that package's code).
using UnityEngine;

/// <summary>
/// Drives the car's Rigidbody each fixed step from its inputs: the motor pushes along forward times the
/// gear, the brakes slow it, the steering turns it as it moves.
/// </summary>
public class CarControl : MonoBehaviour
{
    public float steerMax = 35f;
    public Transform CenterOfMass;

    public int gearInput;
    public float motorInput;
    public float brakeInput;
    public float handbrakeInput;
    public float steerInput;

    // m/s² of the motor at full input, of the brakes and of the handbrake; top speed in m/s; wheel base in m.
    const float motorAcceleration = 15f;
    const float brakeDeceleration = 12f;
    const float handbrakeDeceleration = 20f;
    const float maxSpeed = 30f;
    const float wheelBase = 2.5f;

    void FixedUpdate()
    {
        var body = rigidbody;
        float dt = Time.deltaTime;
        float speed = Vector3.Dot(body.velocity, transform.forward);

        speed += Mathf.Clamp01(motorInput) * gearInput * motorAcceleration * dt;
        speed = Mathf.MoveTowards(speed, 0f, (Mathf.Clamp01(brakeInput) * brakeDeceleration + Mathf.Clamp01(handbrakeInput) * handbrakeDeceleration) * dt);
        speed = Mathf.Clamp(speed, -maxSpeed, maxSpeed);

        float turn = speed / wheelBase * Mathf.Tan(steerInput * steerMax * Mathf.Deg2Rad) * Mathf.Rad2Deg * dt;
        transform.Rotate(0f, turn, 0f);

        Vector3 velocity = transform.forward * speed;
        velocity.y = body.velocity.y;
        body.velocity = velocity;
    }
}
