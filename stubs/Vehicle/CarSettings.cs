// Stand-in for an outside vehicle physics package's CarSettings, written from its callers in src/ (not that package's code).
using UnityEngine;

public class CarSettings : MonoBehaviour
{
    /// <summary>
    /// Whether the car takes its input from another script instead of reading it itself.
    /// </summary>
    public bool externalInput;
}
