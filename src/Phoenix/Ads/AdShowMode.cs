/*
 * When an Ad shows its slot: Manual waits for a call to Show, OnStart shows it at Start.
 */
namespace Phoenix.Ads
{
	public enum AdShowMode
	{
		Manual,
		OnStart
	}
}
