// Stand-in for the Fuse ad SDK's FuseMisc.FuseError, written from its callers in src/ (not that SDK's code).
// The stand-in's FuseSDK raises InvalidAppID when a session starts without an app ID.
namespace FuseMisc
{
	public enum FuseError
	{
		InvalidAppID
	}
}
