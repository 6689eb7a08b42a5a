using UnityEngine;


public class PassengerTrigger : MonoBehaviour
{
    private bool _hitSomething;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnTriggerEnter()
    {
        _hitSomething = true;
    }
}
