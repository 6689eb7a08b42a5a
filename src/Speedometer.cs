/*
 * Shows a Rigidbody's speed as text and as a needle angle. It scales the velocity magnitude by
 * RigidbodySpeedMultiplier and maps GaugeMinSpeed..GaugeMaxSpeed linearly onto the needle's angle
 * range.
 */
using UnityEngine;

public class Speedometer : MonoBehaviour {

    [SerializeField]
    private Rigidbody _source;

    [SerializeField]
    private Transform _needle;

    [SerializeField]
    private TextMesh _textSpeed;

    public int NeedleMinAngle = 130;
    public int NeedleMaxAngle = -130;

    public int GaugeMaxSpeed = 220;
    public int GaugeMinSpeed = 20;

    public float RigidbodySpeedMultiplier = 3.0f;

    private int _speed;
    private float _ratio;
    private int _needleAngleRange;
    private int _gaugeSpeedRange;

    public void SetSource(Rigidbody source)
    {
        _source = source;
    }

    void Start ()
    {
        _needleAngleRange = Mathf.Abs(NeedleMaxAngle - NeedleMinAngle);
        _gaugeSpeedRange = GaugeMaxSpeed - GaugeMinSpeed;
        // Degrees per speed unit, computed once at Start; the defaults give 260 / 200 = 1.3.
        _ratio = 1f * _needleAngleRange / _gaugeSpeedRange;
    }
	
	void Update ()
    {
        if(_source != null)
        {
            _speed = (int)(_source.velocity.magnitude * RigidbodySpeedMultiplier);
            _textSpeed.text = string.Empty + _speed;

            // With the defaults, a speed of 120 gives 130 - 1.3 * 100 = 0 degrees; speeds outside
            // the gauge range are not clamped.
            _needle.eulerAngles = new Vector3(0.0f, 0.0f, NeedleMinAngle - (_ratio * (_speed - GaugeMinSpeed)));
        }
    }
}
