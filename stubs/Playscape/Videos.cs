// Stand-in for the Playscape ads SDK's videos (the ad service is not rebuilt): records each
// display and ends it on a later frame, watched.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Playscape.Ads
{
	/// <summary>
	/// Video ads. Each display ends on the next frame with <see cref="EndState"/> (DISPLAYED: watched).
	/// </summary>
	public class Videos
	{
		public enum Kind { Rewarded }

		public enum State { DISPLAYED, FAILED }

		/// <summary>
		/// A display the game asked for.
		/// </summary>
		public sealed record Request(Kind Kind, string Placement);

		private static Videos instance;

		private readonly List<Request> displays = new List<Request>();
		private int open;

		static Videos()
		{
			Host.OnReset += () => instance = null;
		}

		public static Videos Instance
		{
			get { return instance ??= new Videos(); }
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
		/// The state displays end with: DISPLAYED unless a test sets FAILED (only tests set it).
		/// </summary>
		public State EndState { get; set; } = State.DISPLAYED;

		public void Display(Kind kind, string placement)
		{
			displays.Add(new Request(kind, placement));
			open++;
			Host.Later(() =>
			{
				open--;
				OnDisplayEnded?.Invoke(EndState, kind);
			});
		}
	}
}
