// Stand-in for Unity's UnityEngine enums KeyCode, TouchPhase, RuntimePlatform, ThreadPriority and Space: only what this project uses (not Unity's code).
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        L = 108,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        WP8Player = 21
    }

    public enum ThreadPriority
    {
        Normal = 2
    }

    public enum Space
    {
        World = 0,
        Self = 1
    }
}
