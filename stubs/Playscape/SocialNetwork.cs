// Stand-in for the Playscape analytics SDK's social network names (the analytics service is not
// rebuilt). The spelling is the SDK's.

namespace Playscape.Analytics
{
	/// <summary>
	/// The social networks a player can be logged in with.
	/// </summary>
	public enum SocialNetwork
	{
		FACEKBOOK
	}
}
