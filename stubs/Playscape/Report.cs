// Stand-in for the Playscape analytics SDK's reporter (the analytics service is not rebuilt):
// records every report with its values; nothing is sent.
using System.Collections.Generic;
using System.Linq;
using Playscape.Purchase;
using UnityEngine;

namespace Playscape.Analytics
{
	/// <summary>
	/// The analytics reporter. Each call is kept in <see cref="Reports"/> under its method's name.
	/// </summary>
	public class Report
	{
		public enum WalletOperation { INCREASE, DECREASE }

		public enum WalletResult { SUCCESS, FAILED }

		/// <summary>
		/// One call: the method's name and its arguments (dictionaries copied as they were).
		/// </summary>
		public sealed record Entry(string Name, IReadOnlyList<object> Values)
		{
			public override string ToString()
			{
				return Name + "(" + string.Join(", ", Values.Select(Format)) + ")";
			}

			private static string Format(object value)
			{
				if (value is IDictionary<string, double> data)
					return "{" + string.Join(", ", data.Select(pair => pair.Key + "=" + pair.Value)) + "}";

				return value == null ? "null" : value.ToString();
			}
		}

		private static Report instance;

		private readonly List<Entry> reports = new List<Entry>();
		private readonly Dictionary<string, string> customVariables = new Dictionary<string, string>();
		private SocialAnalyticsProvider socialProvider;

		static Report()
		{
			Host.OnReset += () => instance = null;
		}

		public static Report Instance
		{
			get { return instance ??= new Report(); }
		}

		/// <summary>
		/// Every report, in order.
		/// </summary>
		public IReadOnlyList<Entry> Reports
		{
			get { return reports; }
		}

		/// <summary>
		/// The custom variables, as the game set them.
		/// </summary>
		public Dictionary<string, string> CustomVariables
		{
			get { return customVariables; }
		}

		/// <summary>
		/// The provider given to InitSocial, else null.
		/// </summary>
		public SocialAnalyticsProvider SocialProvider
		{
			get { return socialProvider; }
		}

		public void InitSocial(SocialAnalyticsProvider provider)
		{
			socialProvider = provider;
			Add("InitSocial", provider == null ? null : provider.CurrentNetwork);
		}

		public void ReportSocialLoginSuccess(bool isNewUser, string userId)
		{
			Add("ReportSocialLoginSuccess", isNewUser, userId);
		}

		public void ReportSocialLoginFailed(bool isNewUser)
		{
			Add("ReportSocialLoginFailed", isNewUser);
		}

		public void ReportLevelStarted(string levelId, Dictionary<string, double> data)
		{
			Add("ReportLevelStarted", levelId, Copy(data));
		}

		public void ReportLevelCompleted(string levelId, Dictionary<string, double> data)
		{
			Add("ReportLevelCompleted", levelId, Copy(data));
		}

		public void ReportLevelFailed(string levelId, Dictionary<string, double> data)
		{
			Add("ReportLevelFailed", levelId, Copy(data));
		}

		public void ReportRatingDialogShow()
		{
			Add("ReportRatingDialogShow");
		}

		public void ReportRatingDialogYes()
		{
			Add("ReportRatingDialogYes");
		}

		public void ReportRatingDialogNo()
		{
			Add("ReportRatingDialogNo");
		}

		public void ReportAchievementUnlocked(string achievement, Dictionary<string, double> data)
		{
			Add("ReportAchievementUnlocked", achievement, Copy(data));
		}

		public void ReportPurchaseStarted(PurchaseItem item)
		{
			Add("ReportPurchaseStarted", item);
		}

		public void ReportPurchaseSuccess(PurchaseItem item, double price, string currency, long timestamp, string transactionId)
		{
			Add("ReportPurchaseSuccess", item, price, currency, timestamp, transactionId);
		}

		public void ReportPurchaseFailed(PurchaseItem item, string error)
		{
			Add("ReportPurchaseFailed", item, error);
		}

		public void ReportWalletOperation(WalletOperation operation, string reason, string itemId, double amount, string currency, string flowId, string flowStep, string source, string destination, WalletResult result, string error)
		{
			Add("ReportWalletOperation", operation, reason, itemId, amount, currency, flowId, flowStep, source, destination, result, error);
		}

		public FlowInstance StartNewFlow(string flowId)
		{
			Add("StartNewFlow", flowId);
			return new FlowInstance(flowId);
		}

		public void ReportFlowStep(FlowInstance flow, string step, string details, Dictionary<string, double> data)
		{
			Add("ReportFlowStep", flow == null ? null : flow.Id, step, details, Copy(data));
		}

		private void Add(string name, params object[] values)
		{
			reports.Add(new Entry(name, values));
		}

		private static Dictionary<string, double> Copy(Dictionary<string, double> data)
		{
			return data == null ? null : new Dictionary<string, double>(data);
		}
	}
}
