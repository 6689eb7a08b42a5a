// Part of the Unity stand-in (not Unity's code): puts the static state of the math, physics and rendering parts back
// to a fresh world. Host.Reset calls it.
namespace UnityEngine
{
    public static class WorldState
    {
        public static void Reset()
        {
            Physics.Reset();
            LightmapSettings.Reset();
            AudioListener.volume = 1f;
        }
    }
}
