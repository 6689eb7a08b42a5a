/*
 * Loops the idle1 animation and spins the object about the up axis at 60 degrees per second; a
 * click pauses it, and resuming reverses direction.
 */
using UnityEngine;

public class AutoRotateObject : MonoBehaviour {

    private bool rotating = false;
    public int dir = 1;
    private float speed = 50.0f;

	// Use this for initialization
	void Start () {
		animation.GetClip("idle1").wrapMode = WrapMode.Loop;
        animation.Play("idle1");
        speed += Random.Range(-10.0f, 10.0f);
        rotating = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(rotating)
		{
            transform.Rotate((Vector3.up * 60.0f) * Time.deltaTime * dir);
		}
	}

    void OnMouseDown()
    {
        rotating = !rotating;
        if(rotating)
        {
            // Negative becomes 1; anything else, zero included, becomes -1.
            dir = dir < 0 ? 1 : -1;
        }
    }
}
