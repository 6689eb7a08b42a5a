/*
 * Declares an empty class with no fields or methods.
 */
using UnityEngine;
using AwesomeEngine.Core.Managers;

namespace AssemblyCSharpfirstpass
{
    public class CameraManager
    {
    }
}
