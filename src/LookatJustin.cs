/*
 * Turns each instance to face the shared static Target whenever one is set.
 */
using UnityEngine;


public class LookatJustin : MonoBehaviour
{
    public static GameObject Target;

	void Start ()
    {
	
	}

    void Update ()
    {
        if (Target != null)
        {
            transform.LookAt(Target.transform);
        }
    }
}
