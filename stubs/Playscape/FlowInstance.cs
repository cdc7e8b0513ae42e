// Stand-in for the Playscape analytics SDK's flow handle (the analytics service is not rebuilt).

namespace Playscape.Analytics
{
	/// <summary>
	/// A started flow, to which steps are reported.
	/// </summary>
	public class FlowInstance
	{
		internal FlowInstance(string id)
		{
			Id = id;
		}

		/// <summary>
		/// The flow's name as started.
		/// </summary>
		public string Id { get; }

		public override string ToString()
		{
			return "Flow " + Id;
		}
	}
}
