/*
 * Reapplies the serialized camera's enabled flag, as read at Start, on the first Update; after
 * that the state is ENABLED and Update does nothing.
 */
using UnityEngine;

public class NonAdCameraDisabler : MonoBehaviour {

	[SerializeField] private Camera _camera;

	private enum STATE { ENABLED, DISABLED };
	private STATE _state = STATE.DISABLED;
	private bool _originalEnabledState;

	// Use this for initialization
	void Start () {
		_originalEnabledState = _camera.enabled;
	}
	
	// Update is called once per frame
	void Update () {
	
		switch(_state)
		{
		case STATE.ENABLED:
			break;

		case STATE.DISABLED:
			_camera.enabled = _originalEnabledState;
			_state = STATE.ENABLED;
			break;
		}
	}
}
