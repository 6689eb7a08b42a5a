namespace AwesomeEngine.Core
{
    /// <summary>
    /// The root transforms the core keeps; AwesomeCore maps each to its object's name.
    /// </summary>
    public enum CoreTransforms
    {
        Managers,
        SceneManagers,
        Gui,
        Players
    }
}
