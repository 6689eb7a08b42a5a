/*
 * Transition scene: on its first frame it asks Unity to unload unused assets, waits one second of
 * level time, then loads _nextScene once and idles.
 */
using UnityEngine;


public class LoadMenu : MonoBehaviour {
	
	public string _nextScene;
	enSTATES _state;
	float _timeToGo;
	
	private enum enSTATES{
		STATE_LIMBO = 0,
		STATE_UNLOADING,
		STATE_LOADING_NEXT_SCENE
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	// Update is called once per frame
	void Update ()
	{
		switch(_state)
		{
		case enSTATES.STATE_LIMBO :
			// unload unused assets
			Resources.UnloadUnusedAssets();
			// Deadline is one second after this frame.
			_timeToGo = Time.timeSinceLevelLoad + 1;
			_state = enSTATES.STATE_UNLOADING;
			break;
		case enSTATES.STATE_UNLOADING :
			if(Time.timeSinceLevelLoad >= _timeToGo)
			{
				Application.LoadLevel(_nextScene);
				// Stops LoadLevel from being requested again on later frames.
				_state = enSTATES.STATE_LOADING_NEXT_SCENE;
			}
			break;
		case enSTATES.STATE_LOADING_NEXT_SCENE :
			break;
		}
	}
}
