namespace Phoenix.Billing
{
    /// <summary>
    /// The store an Android build bills through; PhoenixCore leaves it at GooglePlay.
    /// </summary>
    public enum AndroidStore
    {
        GooglePlay,
        AmazonAppStore
    }
}
