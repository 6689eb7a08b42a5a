/*
 * Turns a trigger contact into a one-time power-up pickup. OnTriggerEnter only records a hit from
 * a collider whose layer is in _collisionMask. The next Update in READY raises OnHitEvent with
 * this pickup's multiplier and index, swaps the listed objects off and on, and enters PICKED_UP.
 * There further hits are ignored until _reset is set. Listeners subscribe to OnHitEvent directly.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour 
{
    private enum STATES
    {
        READY,
        PICKED_UP
    }

    public delegate void OnHit(int multiplier, int powerUpIndex);

    /// <summary>
    /// Plain delegate field, so subscribers use += and -=, and a null value means nobody is
    /// listening.
    /// </summary>
    public OnHit OnHitEvent;
    public LayerMask _collisionMask;

    [SerializeField]
    private GameObject[] _offAfterPickup;
    [SerializeField]
    private GameObject[] _onAfterPickup;

    public int Multiplier = 2;
    public int PowerUpIndex = 0;

    private STATES _state = STATES.READY;
    private bool _hit = false;
    private bool _reset = false;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        // The hit is handled in Update, not in the physics callback, so the event and the object
        // swaps happen in the frame loop.
        switch ( _state )
        {
            case STATES.READY:
                if ( _hit )
                {
                    // Cleared before the callback, so one contact yields one pickup.
                    _hit = false;
                    if ( OnHitEvent != null )
                    {
                        OnHitEvent(Multiplier, PowerUpIndex);
                    }
                    Pickup();
                    // Cleared on pickup so that only a _reset set afterwards returns the power-up
                    // to READY.
                    _reset = false;
                    _state = STATES.PICKED_UP;
                }
                break;

            case STATES.PICKED_UP:
                if ( _reset )
                {
                    _reset = false;
                    // Drops any hit recorded while picked up, so re-arming does not fire at once.
                    _hit = false;
                    _state = STATES.READY;
                }
                break;
        }
	}

    void OnTriggerEnter(Collider other)
    {
        // Tests the layer's bit in the mask. For example, layer 8 gives 1 << 8 = 256, which counts
        // only if bit 256 is set in the mask.
        if( ( ( 1 << other.gameObject.layer ) & _collisionMask.value ) != 0 )
        {
            _hit = true;
        }
    }

    /// <summary>
    /// Iterates both arrays without null checks, so both must be assigned, even if empty.
    /// </summary>
    private void Pickup()
    {
        foreach ( GameObject go in _offAfterPickup )
        {
            go.SetActive( false );
        }
        foreach ( GameObject go in _onAfterPickup )
        {
            go.SetActive( true );
        }
    }
}
