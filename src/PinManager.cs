using UnityEngine;

/// <summary>
/// Keeps count of its child pins that are knocked down.
/// </summary>
public class PinManager : MonoBehaviour
{
    // how far a pin must be moved off its spot, or tilted (in degrees), to be down
    private const float knockedDistance = 0.5f;
    private const float knockedAngle = 45f;

    private Transform[] _pins;
    private Vector3[] _positions;
    private Quaternion[] _rotations;
    private int _lastScore;

    void Awake()
    {
        _pins = new Transform[transform.childCount];
        _positions = new Vector3[_pins.Length];
        _rotations = new Quaternion[_pins.Length];

        for (int i = 0; i < _pins.Length; i++)
        {
            _pins[i] = transform.GetChild(i);
            _positions[i] = _pins[i].position;
            _rotations[i] = _pins[i].rotation;
        }
    }

    /// <summary>
    /// Whether the number of pins down changed since the last check.
    /// </summary>
    public bool CheckPins()
    {
        int score = GetScore();
        bool changed = score != _lastScore;
        _lastScore = score;
        return changed;
    }

    /// <summary>
    /// The number of pins down.
    /// </summary>
    public int GetScore()
    {
        int score = 0;
        for (int i = 0; i < _pins.Length; i++)
        {
            if (Vector3.Distance(_pins[i].position, _positions[i]) > knockedDistance ||
                Vector3.Angle(_pins[i].up, _rotations[i] * Vector3.up) > knockedAngle)
            {
                score++;
            }
        }
        return score;
    }

    /// <summary>
    /// Stands the pins up where they stood.
    /// </summary>
    public void ResetScores()
    {
        for (int i = 0; i < _pins.Length; i++)
        {
            _pins[i].position = _positions[i];
            _pins[i].rotation = _rotations[i];

            if (_pins[i].rigidbody != null)
            {
                _pins[i].rigidbody.velocity = Vector3.zero;
                _pins[i].rigidbody.angularVelocity = Vector3.zero;
            }
        }
        _lastScore = 0;
    }
}
