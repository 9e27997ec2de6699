/*
 * Wraps the Helpshift support SDK for the game. Init installs the SDK on mobile platforms and
 * stores the instance in helpshiftSdk, which is the only shared state; a non-null value means
 * install has already run, so later Init calls return early. Every entry point except AddProperty
 * and onShowReviewReminderClick calls Init when no instance is held yet, then forwards to the SDK.
 * The on...Click methods open FAQs, FAQ sections, single FAQs or a conversation. logCallback maps
 * a Unity log entry (message, stack trace and type) onto the SDK's own log.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Helpshift;
using Helpshift.Campaigns;

public class HelpShiftObject : Singleton<HelpShiftObject>
{
    /// <summary>
    /// Holds the SDK singleton once Init gets it. It stays null off mobile platforms or when
    /// getInstance returns null, and every lazy-init check below tests it.
    /// </summary>
    Helpshift.HelpshiftSdk helpshiftSdk;

    public void Init()
    {
        // Off mobile platforms nothing is installed and the field stays null.
        if (Application.isMobilePlatform == false)
        {
            return;
        }

        ArchLogger.Log("[Helpshift] Begin Initialize");
        // A held instance means install already ran, so a second call does not install again.
        if (this.helpshiftSdk != null)
        {
            ArchLogger.Log("[Helpshift] Already initialized");
            return;
        }

        this.helpshiftSdk = HelpshiftSdk.getInstance();
        if (this.helpshiftSdk == null)
        {
            ArchLogger.Error("[Helpshift] Failed to retrieve helpshiftSdk Instance");
            return;
        }

        // Extra install options that name the small and large notification icon resources.
        Dictionary<string, object> configOptions = new Dictionary<string, object>();
        configOptions.Add("notificationIcon", "bs_noti_icon");
        configOptions.Add("largeNotificationIcon", "bs_large_noti_icon");

        this.helpshiftSdk.install("YOUR_HELPSHIFT_API_KEY", "YOUR_HELPSHIFT_DOMAIN", "YOUR_HELPSHIFT_APP_ID", configOptions);
        ArchLogger.Log("[Helpshift] End Intialize");
    }

    /// <summary>
    /// Installs lazily, then logs the user in with the given id, name and email. All three values
    /// are also written to the log.
    /// </summary>
    public void SetUserInfo(string id, string name, string email)
    {
        if (this.helpshiftSdk == null)
        {
            this.Init();
        }

        ArchLogger.Log("[Helpshift] Login: id {0}, name {1}, email {2}", id, name, email);

        this.helpshiftSdk.login(id, name, email);
    }

    public void RegisterForPush()
    {
        if (this.helpshiftSdk == null)
        {
            this.Init();
        }

        this.helpshiftSdk.registerForPush("YOUR_PUSH_SENDER_ID");
    }

    /// <summary>
    /// Sets a boolean user property through the Campaigns singleton. That singleton is fetched on
    /// each call and does not depend on Init.
    /// </summary>
    public void AddProperty(string key, bool value)
    {
        HelpshiftCampaigns hsCampaigns = Helpshift.Campaigns.HelpshiftCampaigns.getInstance();
        hsCampaigns.AddProperty(key, value);
    }

    public void onShowFAQsClick()
    {
        if (this.helpshiftSdk == null)
        {
            this.Init();
        }

        Debug.Log("[Helpshift] onShowFAQsClick");

        this.helpshiftSdk.showFAQs();

    }

    public void onShowConversationClick()
    {
        if (this.helpshiftSdk == null)
        {
            this.Init();
        }

        // An empty metadata dictionary opens the conversation with no tags attached.
        Dictionary<string, object> meta = new Dictionary<string, object>();

        ArchLogger.Log("[Helpshift] onShowConversationClick");

        this.helpshiftSdk.showConversationWithMeta(meta);
    }

    public void onShowConversationClick(string tag)
    {
        if (this.helpshiftSdk == null)
        {
            this.Init();
        }

        Dictionary<string, object> meta = new Dictionary<string, object>();
        // The tag is wrapped in a one-element array under the hs-tags key. For example, tag
        // "billing" yields meta {"hs-tags": ["billing"]}.
        string[] tags = { tag };
        meta.Add("hs-tags", tags);

        ArchLogger.Log("[Helpshift] onShowConversationClick");

        this.helpshiftSdk.showConversationWithMeta(meta);
    }

    //test 함수
    public void onShowFAQSectionClick()
    {
        if (this.helpshiftSdk == null)
        {
            this.Init();
        }
        ArchLogger.Log("[Helpshift] onShowFAQSectionClick");

        // Reads the section id from the InputField on the object tagged faq_section_id.
        GameObject obj = GameObject.FindGameObjectWithTag("faq_section_id");
        UnityEngine.UI.InputField sectionPublishID = obj.GetComponent<UnityEngine.UI.InputField>();

        try
        {
            // The parsed value is discarded. The parse only makes text that is not a 16-bit
            // integer throw before the SDK call: "12" passes, "abc" throws FormatException and
            // "40000" throws OverflowException, and the catch logs the exception.
            short temp = Convert.ToInt16(sectionPublishID.text);
            this.helpshiftSdk.showFAQSection(sectionPublishID.text);
        }
        catch (Exception ex)
        {
            ArchLogger.Exception(ex);
        }
    }

    public void onShowFAQSection(string sectionPublishId)
    {
        if (this.helpshiftSdk == null)
        {
            this.Init();
        }
        ArchLogger.Log("[Helpshift] onShowFAQSection");

        try
        {
            // SDK exceptions are logged rather than passed back to the UI caller.
            this.helpshiftSdk.showFAQSection(sectionPublishId);
        }
        catch (Exception ex)
        {
            ArchLogger.Exception(ex);
        }
    }

    //test 함수
    public void onShowFAQClick()
    {
        if (this.helpshiftSdk == null)
        {
            this.Init();
        }
        ArchLogger.Log("[Helpshift] onShowFAQClick");

        GameObject obj = GameObject.FindGameObjectWithTag("faq_id");
        UnityEngine.UI.InputField faqPublishID = obj.GetComponent<UnityEngine.UI.InputField>();

        try
        {
            // Same check as the section handler: the FAQ id must parse as a 16-bit integer,
            // otherwise the SDK call is skipped and the exception is logged.
            short temp = Convert.ToInt16(faqPublishID.text);
            this.helpshiftSdk.showSingleFAQ(faqPublishID.text);
        }
        catch (Exception ex)
        {
            ArchLogger.Exception(ex);
        }
    }

    public void OnShowSingleFAQ(string publishId)
    {
        if (this.helpshiftSdk == null)
        {
            this.Init();
        }
        ArchLogger.Log("[Helpshift] OnShowSingleFAQ: {0}", publishId);

        try
        {
            this.helpshiftSdk.showSingleFAQ(publishId);
        }
        catch (Exception ex)
        {
            ArchLogger.Exception(ex);
        }
    }

    private void logCallback(string condition, string stackTrace, LogType logType)
    {
        if (this.helpshiftSdk == null)
        {
            this.Init();
        }

        try
        {
            // An exception becomes two error entries, one for the message and one for the call
            // stack. Every other log type goes to debug level, tagged with the type name; for
            // example, LogType.Warning uses the tag "Warning".
            if (logType == LogType.Exception)
            {
                Helpshift.HelpshiftLog.e("Exception", condition);
                Helpshift.HelpshiftLog.e("Callstack", stackTrace);
            }
            else
            {
                Helpshift.HelpshiftLog.d(logType.ToString(), condition);
            }
        }
        catch (Exception ex)
        {
            // Errors raised while forwarding are reported through ArchLogger, not rethrown.
            ArchLogger.Error("[HelpshiftObject.logCallback] error = {0}", ex.Message);
        }
    }

    public void onShowReviewReminderClick()
    {
        helpshiftSdk.showAlertToRateAppWithURL("market://details?id=com.brinovan.bs");
    }
}
