/*
 * The kind of ad an Ad component stands for. Ad only carries the field and nothing in the game
 * reads or sets a value, so no kinds are named here.
 */
namespace Phoenix.Ads
{
	public enum AdType
	{
	}
}
