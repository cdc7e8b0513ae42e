/*
 * Static facade over the Playscape Report API that turns game events into analytics calls: social
 * login, custom variables, levels, the rating dialog, achievements, purchases, a star wallet and
 * flows. Every public method returns at once unless the device is a handheld, so nothing is
 * reported in the editor or on desktop. Level start, completion and failure are also sent to
 * FacebookWrap with the level id. Flow steps attach to the flow that ReportFlowStart started most
 * recently, which is held in a static field.
 */
using System.Collections.Generic;
using UnityEngine;
using Playscape;
using Playscape.Analytics;
using Playscape.Purchase;

public class AnalyticsManager
{
	/// <summary>
	/// Set by ReportFlowStart and replaced by each new start; ReportFlowStep does nothing while it
	/// is null.
	/// </summary>
	private static FlowInstance currentFlow;
	
	/// <summary>
	/// Tells social reporting which network is in use; it always returns the same constant.
	/// </summary>
	private class FacebookAnalyticsProvider : SocialAnalyticsProvider
	{
		public SocialNetwork? CurrentNetwork
		{
			get { return SocialNetwork.FACEKBOOK; }
		}
	}
	
	
	public static void InitializeSocialNetworkReporting()
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		Report.Instance.InitSocial(new FacebookAnalyticsProvider());
	}
	
	public static void ReportFacebookLoginSuccess(string userId)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		Report.Instance.ReportSocialLoginSuccess(false, userId);
	}
	
	public static void ReportFacebookLoginFailed()
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		Report.Instance.ReportSocialLoginFailed(false);
	}
	
	public static void ReportCustomVariable(string key, string data)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		Report.Instance.CustomVariables[key] = data;
	}
	
	public static void ReportLevelStarted(int levelId, int previousStars)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		// The previous star count goes as a double under "Stars", and the level id is passed as a
		// string.
		Dictionary<string, double> data = new Dictionary<string, double>();
		data.Add("Stars", previousStars);
		
		Report.Instance.ReportLevelStarted(levelId.ToString(), data);
		
		FacebookWrap.Instance.SendEvent("LevelStarted", "LevelId", levelId);
	}
	
	public static void ReportLevelCompleted(int levelId, int newStars)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		Dictionary<string, double> data = new Dictionary<string, double>();
		data.Add("Stars", newStars);
		
		Report.Instance.ReportLevelCompleted(levelId.ToString(), data);
		
		FacebookWrap.Instance.SendEvent("LevelCompleted", "LevelId", levelId);
	}
	
	public static void ReportLevelFailed(int levelId)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		Dictionary<string, double> data = new Dictionary<string, double>();
		
		// Failures carry an empty data dictionary, unlike level start and completion.
		Report.Instance.ReportLevelFailed(levelId.ToString(), data);
		
		FacebookWrap.Instance.SendEvent("LevelFailed", "LevelId", levelId);
	}
	
	public static void ReportRateUsDialogShow()
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		Report.Instance.ReportRatingDialogShow();
	}
	
	public static void ReportRateUsDialogYes()
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		Report.Instance.ReportRatingDialogYes();
	}
	
	public static void ReportRateUsDialogNo()
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		Report.Instance.ReportRatingDialogNo();
	}
	
	public static void ReportAchievementUnlocked(string achievement)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		Dictionary<string, double> data = new Dictionary<string, double>();
		
		Report.Instance.ReportAchievementUnlocked(achievement, data);
	}
	
	public static void ReportPurchaseStarted(string uid, string name)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		// The item is named after the product, with uid as its Google Play id, and is always
		// consumable; ReportPurchaseSuccess builds the same item and reports a quantity of 1.
		var item = new PurchaseItem(name);
        item.GooglePlayId = uid;
        item.Consumable = true;
		
		Report.Instance.ReportPurchaseStarted(item);
	}
	
	public static void ReportPurchaseSuccess(string uid, string name, long timeStamp, string transactId)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		var item = new PurchaseItem(name);
        item.GooglePlayId = uid;
        item.Consumable = true;
        
		Report.Instance.ReportPurchaseSuccess(item, 1, string.Empty, timeStamp, transactId );
	}
	
	public static void ReportPurchaseFailed(string error)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		// No product details reach this method, so an item with an empty name is reported together
		// with the error text.
		var item = new PurchaseItem(string.Empty);
		
		Report.Instance.ReportPurchaseFailed(item, error);
	}
	
	public static void ReportWalletIncrease(int amount, string increaseReason)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		// The currency is always "stars" and the result always SUCCESS; increaseReason fills the
		// same argument that ReportWalletDecrease fills with the bought item.
		Report.Instance.ReportWalletOperation(Report.WalletOperation.INCREASE, increaseReason, string.Empty, amount, "stars", string.Empty, string.Empty, string.Empty, string.Empty, Report.WalletResult.SUCCESS, string.Empty);
	}
	
	public static void ReportWalletDecrease(int amount, string itemBought)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		Report.Instance.ReportWalletOperation(Report.WalletOperation.DECREASE, itemBought, string.Empty, amount, "stars", string.Empty, string.Empty, string.Empty, string.Empty, Report.WalletResult.SUCCESS, string.Empty);
	}
	
	public static void ReportFlowStart(string flowId)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		currentFlow = Report.Instance.StartNewFlow(flowId);
	}
	
	public static void ReportFlowStep(string flowStep)
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }
        
		// Steps reported before any ReportFlowStart are dropped.
		if (currentFlow == null)
			return;
		
		Dictionary<string, double> data = new Dictionary<string, double>();
		
		Report.Instance.ReportFlowStep(currentFlow, flowStep, string.Empty, data);
	}
}
