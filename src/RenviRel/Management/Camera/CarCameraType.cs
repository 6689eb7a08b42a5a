namespace RenviRel.Management.Camera
{
    /// <summary>
    /// The views the car camera can take.
    /// </summary>
    public enum CarCameraType
    {
        FirstPerson,
        ThirdPerson
    }
}
