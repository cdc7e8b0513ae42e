// Stand-in for the Playscape analytics SDK's social provider interface (the analytics service is
// not rebuilt): the game implements it to name the player's network.

namespace Playscape.Analytics
{
	/// <summary>
	/// Tells the analytics which social network the player uses, if any.
	/// </summary>
	public interface SocialAnalyticsProvider
	{
		SocialNetwork? CurrentNetwork { get; }
	}
}
