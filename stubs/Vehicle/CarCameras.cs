// Stand-in for an outside vehicle physics package's CarCameras, written from its callers in src/ (not that package's code).
// Nothing of it is called: the car only looks it up.
using UnityEngine;

public class CarCameras : MonoBehaviour
{
}
