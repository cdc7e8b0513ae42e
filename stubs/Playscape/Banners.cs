// Stand-in for the Playscape ads SDK's banners (the ad service is not rebuilt): records each
// display and keeps whether a banner is showing.
using System.Collections.Generic;
using UnityEngine;

namespace Playscape.Ads
{
	/// <summary>
	/// Banner ads: shown from Display until Hide.
	/// </summary>
	public class Banners
	{
		public enum BannerAlignment { BottomCenter }

		/// <summary>
		/// A display the game asked for.
		/// </summary>
		public sealed record Request(BannerAlignment Alignment, string Placement);

		private static Banners instance;

		private readonly List<Request> displays = new List<Request>();
		private bool showing;
		private int hides;

		static Banners()
		{
			Host.OnReset += () => instance = null;
		}

		public static Banners Instance
		{
			get { return instance ??= new Banners(); }
		}

		/// <summary>
		/// Every display asked for, in order.
		/// </summary>
		public IReadOnlyList<Request> Displays
		{
			get { return displays; }
		}

		/// <summary>
		/// Whether a banner is showing.
		/// </summary>
		public bool IsShowing
		{
			get { return showing; }
		}

		/// <summary>
		/// How often Hide was called.
		/// </summary>
		public int Hides
		{
			get { return hides; }
		}

		public void Display(BannerAlignment alignment, string placement)
		{
			displays.Add(new Request(alignment, placement));
			showing = true;
		}

		public void Hide()
		{
			hides++;
			showing = false;
		}
	}
}
