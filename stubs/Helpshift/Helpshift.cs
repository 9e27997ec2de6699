// Stand-in for the Helpshift Unity SDK (Helpshift, Helpshift.Campaigns): calls are accepted and logged, no support screen opens.
using System.Collections.Generic;
using Helpshift.Campaigns;
using UnityEngine;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		private static HelpshiftSdk instance;

		private string userId;
		private int unreadMessagesCount;

		public static HelpshiftSdk getInstance()
		{
			if (instance == null)
			{
				instance = new HelpshiftSdk();
			}
			return instance;
		}

		public void install(string apiKey, string domainName, string appId, Dictionary<string, object> config)
		{
			Debug.Log("[Helpshift] install " + appId + "@" + domainName);
		}

		public void login(string identifier, string name, string email)
		{
			userId = identifier;
			Debug.Log("[Helpshift] login " + identifier + " " + name);
		}

		public void registerForPush(string deviceToken)
		{
			Debug.Log("[Helpshift] registerForPush " + deviceToken);
		}

		/// <summary>
		/// Ignores isAsync and hands the count to the campaigns delegate at once; the count stays
		/// zero, since nothing here changes it, while the real SDK fetches the player's real count.
		/// </summary>
		public void requestUnreadMessagesCount(bool isAsync)
		{
			Debug.Log("[Helpshift] unread messages: " + unreadMessagesCount);
			HelpshiftCampaigns.getInstance().NotifyUnreadMessagesCount(unreadMessagesCount);
		}

		public void showFAQs()
		{
			Debug.Log("[Helpshift] showFAQs");
		}

		public void showFAQSection(string sectionPublishId)
		{
			Debug.Log("[Helpshift] showFAQSection " + sectionPublishId);
		}

		public void showSingleFAQ(string questionPublishId)
		{
			Debug.Log("[Helpshift] showSingleFAQ " + questionPublishId);
		}

		public void showConversationWithMeta(Dictionary<string, object> meta)
		{
			Debug.Log("[Helpshift] showConversation for " + (userId ?? "anonymous") + " with " + (meta == null ? 0 : meta.Count) + " meta entries");
		}

		public void showAlertToRateAppWithURL(string url)
		{
			Debug.Log("[Helpshift] showAlertToRateAppWithURL " + url);
		}
	}

	public class HelpshiftLog
	{
		public static int e(string tag, string log)
		{
			return Write("E", tag, log);
		}

		public static int d(string tag, string log)
		{
			return Write("D", tag, log);
		}

		private static int Write(string level, string tag, string log)
		{
			string line = "[Helpshift] " + level + "/" + tag + ": " + log;
			System.Console.WriteLine(line);
			return line.Length;
		}
	}
}

namespace Helpshift.Campaigns
{
	public interface IHelpshiftCampaignsDelegate
	{
		void didReceiveUnreadMessagesCount(int count);
	}

	public class HelpshiftCampaigns
	{
		private static HelpshiftCampaigns instance;

		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		private IHelpshiftCampaignsDelegate campaignsDelegate;

		public static HelpshiftCampaigns getInstance()
		{
			if (instance == null)
			{
				instance = new HelpshiftCampaigns();
			}
			return instance;
		}

		public bool AddProperty(string key, bool value)
		{
			properties[key] = value;
			return true;
		}

		public void SetCampaignsDelegate(IHelpshiftCampaignsDelegate campaignsDelegate)
		{
			this.campaignsDelegate = campaignsDelegate;
		}

		internal void NotifyUnreadMessagesCount(int count)
		{
			if (campaignsDelegate != null)
			{
				campaignsDelegate.didReceiveUnreadMessagesCount(count);
			}
		}
	}
}
