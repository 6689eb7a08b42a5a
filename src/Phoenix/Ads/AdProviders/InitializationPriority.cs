/*
 * Start order of an AdProvider: AdProviderManager sorts by this value ascending, so High starts
 * first.
 */
namespace Phoenix.Ads.AdProviders
{
	public enum InitializationPriority
	{
		High = 0,
		Low = 1
	}
}
