/*
 * Plain data: a slot ID and the ad providers that serve it.
 */
using Phoenix.Ads.AdProviders;
using System.Collections.Generic;

namespace Phoenix.Ads
{
	public class AdPlacement
	{
		public string ID;
		public List<AdProvider> AdProviders;
	}
}
