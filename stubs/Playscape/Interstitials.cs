// Stand-in for the Playscape ads SDK's interstitials (the ad service is not rebuilt): records each
// display and ends it on a later frame, as shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Playscape.Ads
{
	/// <summary>
	/// Full-screen ads. Each display ends on the next frame with DISPLAYED.
	/// </summary>
	public class Interstitials
	{
		public enum Kind { Preroll }

		public enum State { DISPLAYED, FAILED }

		/// <summary>
		/// A display the game asked for.
		/// </summary>
		public sealed record Request(Kind Kind, string Placement);

		private static Interstitials instance;

		private readonly List<Request> displays = new List<Request>();
		private int open;
		private int backPresses;

		static Interstitials()
		{
			Host.OnReset += () => instance = null;
		}

		public static Interstitials Instance
		{
			get { return instance ??= new Interstitials(); }
		}

		/// <summary>
		/// Raised on a later frame when a display ends.
		/// </summary>
		public event Action<State, Kind> OnDisplayEnded;

		/// <summary>
		/// Every display asked for, in order.
		/// </summary>
		public IReadOnlyList<Request> Displays
		{
			get { return displays; }
		}

		/// <summary>
		/// Whether a display has not ended yet.
		/// </summary>
		public bool IsShowing
		{
			get { return open > 0; }
		}

		/// <summary>
		/// How often the back key was passed on.
		/// </summary>
		public int BackPresses
		{
			get { return backPresses; }
		}

		public void Display(Kind kind, string placement)
		{
			displays.Add(new Request(kind, placement));
			open++;
			Host.Later(() =>
			{
				open--;
				OnDisplayEnded?.Invoke(State.DISPLAYED, kind);
			});
		}

		/// <summary>
		/// Counts the press; the shown ad closes on the next frame anyway.
		/// </summary>
		public void OnBackPressed()
		{
			backPresses++;
		}
	}
}
