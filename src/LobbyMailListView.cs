/*
 * Shows the lobby mailbox as a scrolling list that recycles five row objects, and drives the mail
 * server calls that read, delete or claim attachments. RequestData fetches the whole list into
 * mailList. Each later server reply edits that list by mailNum and then calls Refresh, which
 * updates the user's new-mail flag, sorts the list, hides unused rows and rebinds the wrap
 * content. The public Read, Delete, ReadAndReward and ReceivedNoticeMail methods act only on a
 * Mail still held in mailList. The panel is shown and hidden through widget alpha.
 */
using System.Collections.Generic;
using System;
using BlackSurvival.Model;

public class LobbyMailListView : BigPopUpView
{
    private UIWidget widget;
    /// <summary>
    /// The LobbyMailListView found on this same GameObject; SetMailListItem hands it to every row.
    /// </summary>
    private LobbyMailListView mailListView;

    private UIScrollView scrollView;
    private UIWrapContent wrapContents;
    /// <summary>
    /// The pooled row objects taken from the wrap content's children; rows are reused rather than
    /// created per mail.
    /// </summary>
    private List<UnityEngine.GameObject> mailItemList;
    private List<Mail> mailList;
    /// <summary>
    /// Number of pooled rows; Awake needs at least this many children under ListScroll/Wrapcontent.
    /// </summary>
    private const int mailListCount = 5;
    private const int mailContentsGapSize = 135;
    /// <summary>
    /// The mail whose attachment was last requested, read by RemoveSelectedMail once the server
    /// confirms receipt.
    /// </summary>
    private Mail selectedMail = null;

    /// <summary>
    /// mailNum of the attachment claim in flight or last succeeded, where 0 means none; it blocks a
    /// second claim of the same mail and is cleared on enable or when a claim fails.
    /// </summary>
    long duplicateCheckMailNum = 0;

    void Awake()
    {
        widget = gameObject.GetComponent<UIWidget>();
        mailListView = gameObject.GetComponent<LobbyMailListView>();

        mailItemList = new List<UnityEngine.GameObject>();
        mailList = new List<Mail>();

        scrollView = GameUtil.Bind<UIScrollView>(transform, "ListScroll");
        wrapContents = GameUtil.Bind<UIWrapContent>(this.transform, "ListScroll/Wrapcontent");

        // Rows are bound by child position, so GetChild throws if the wrap content has fewer than
        // five children.
        for (int i = 0; i < mailListCount; i++)
        {
            mailItemList.Add(wrapContents.transform.GetChild(i).gameObject);
        }
    }

    void OnEnable()
    {
        // Lets a mail be claimed again after the panel is re-enabled.
        duplicateCheckMailNum = 0;
    }

    /// <summary>
    /// Fetches the full mail list, replaces mailList with it, refreshes and makes the panel
    /// visible; responsedCallback gets false on an error or a null result, true otherwise.
    /// </summary>
    public override void RequestData(Action<bool> responsedCallback)
    {
        var request = MailApi.mails();
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null);

        RequestDelegate.request<MailApi.MailsResult>(request, (err, res) =>
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

            if (err != null)
            {
                ArchLogger.Error(err.message);
                responsedCallback(false);
                return;
            }
            if (res != null)
            {
                // The server list replaces the local one outright, so earlier local edits are
                // dropped.
                this.mailList = res.mails;
                ArchLogger.Debug("[LobbyMailView.RequestData] : mail count = {0}", this.mailList.Count);
                Refresh();
                widget.alpha = 1.0f;
            }
            responsedCallback(res != null);
        });
    }

    protected override void OnClose()
    {
        Close();
    }

    #region MailIcon

    /// <summary>
    /// Asks the server for the current user's new-post state and applies the returned user to
    /// Lobby.inst.user; errors are only logged.
    /// </summary>
    public void NewPostArrived()
    {
        var request = UserApi.newPostArrived(Lobby.inst.user.PlayUser.userNum);
        LobbyUIManager.inst.LoadingOn();
        RequestDelegate.request<UserApi.newPostResult>(request, (err, res) =>
        {
            LobbyUIManager.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            Lobby.inst.user.Update(res.user);

        });
    }
    #endregion

    #region Read Mail
    /// <summary>
    /// Marks a mail read on the server, then sets the local entry with the same mailNum to READ and
    /// refreshes, which may clear the new-mail flag; a NO_ATTACHMENT_EXISTS error deletes the mail
    /// instead.
    /// </summary>
    public void Read(Mail selectedMail)
    {
        if (mailList.Contains(selectedMail))
        {
            var request = MailApi.read(selectedMail.mailNum);
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null);

            RequestDelegate.request<MailApi.MailsResult>(request, (err, res) =>
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

                if (err != null)
                {
                    ArchLogger.Error(err.message);

                    if (err.errorType == ErrorType.NO_ATTACHMENT_EXISTS)
                    {
                        Delete(selectedMail);
                    }
                    return;
                }

                // Checked again by mailNum because mailList may have been replaced or shortened
                // while the request was pending.
                if (res != null && mailList.Exists(mailData => mailData.mailNum == selectedMail.mailNum))
                {
                    int index = mailList.FindIndex(mailData => mailData.mailNum == selectedMail.mailNum);
                    mailList[index].status = MailStatus.READ;
                    Refresh();
                }
            });
        }
    }

    /// <summary>
    /// Deletes on the server, then removes the local entry with the same mailNum and refreshes;
    /// errors leave the list untouched.
    /// </summary>
    public void Delete(Mail selectedMail)
    {
        if (mailList.Contains(selectedMail))
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null);
            var request = MailApi.delete(selectedMail.mailNum);

            RequestDelegate.request<MailApi.MailsResult>(request, (err, res) =>
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

                if (err != null)
                {
                    ArchLogger.Error(err.message);
                    return;
                }

                if (res != null)
                {
                    int index = mailList.FindIndex(mailData => mailData.mailNum == selectedMail.mailNum);
                    mailList.RemoveAt(index);
                    Refresh();
                }
            });
        }
    }

    /// <summary>
    /// Does nothing, and never calls callback, when the mail is not in mailList.
    /// </summary>
    public void ReadAndReward(Mail selectedMail, bool IsUnRead, Action<bool> callback)
    {
        if (mailList.Contains(selectedMail))
        {
            RequestReadAndReward(selectedMail, IsUnRead, callback);
        }
    }

    /// <summary>
    /// Applies a reward result depth first: nested results are applied before this level's own
    /// invenGoods reach Lobby.inst.inven; null results and null parts are skipped.
    /// </summary>
    private void applyProvideResult(ProvideResult provideResult)
    {
        if (provideResult == null)
            return;

        if (provideResult.results != null)
        {
            foreach (var v in provideResult.results)
            {
                applyProvideResult(v);
            }
        }

        if (provideResult.invenGoods != null)
            Lobby.inst.inven.Update(provideResult.invenGoods);
    }

    /// <summary>
    /// For an unread mail a read request is sent but not awaited, so the attachment request follows
    /// at once and the two replies may arrive in either order. On success the mail is removed
    /// locally, rewards applied and the list refreshed; callback gets whether a result came back.
    /// </summary>
    private void RequestReadAndReward(Mail selectedMail, bool IsUnRead, Action<bool> callback)
    {
        if (IsUnRead)
        {
            var request = MailApi.read(selectedMail.mailNum);
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null);

            RequestDelegate.request<MailApi.MailsResult>(request, (err, res) =>
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

                if (err != null)
                {
                    ArchLogger.Error(err.message);

                    if (err.errorType == ErrorType.NO_ATTACHMENT_EXISTS)
                    {
                        Delete(selectedMail);
                    }
                    return;
                }

                if (res != null && mailList.Exists(mailData => mailData.mailNum == selectedMail.mailNum))
                {
                    int index = mailList.FindIndex(mailData => mailData.mailNum == selectedMail.mailNum);
                    mailList[index].status = MailStatus.READ;
                    Refresh();
                }
            });
        }

        // Example: claiming mail 42 twice in a row logs an error and returns on the second call
        // because 42 is still recorded, without calling callback, though an unread mail's read
        // request has already been sent.
        if (duplicateCheckMailNum != 0 &&  duplicateCheckMailNum == selectedMail.mailNum)
        {
            ArchLogger.Error("[LobbyMailListView] duplicateMailNum = {0}", duplicateCheckMailNum);
            return;
        }
        duplicateCheckMailNum = selectedMail.mailNum; // 중복체크

        // Stored on the field so the reply's RemoveSelectedMail removes this mail; another claim
        // before the reply arrives would overwrite it.
        this.selectedMail = selectedMail;
        var attachmentRequest = MailApi.recvAttachment(selectedMail.mailNum);
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null);

        RequestDelegate.request<MailApi.RecvAttachmentResult>(attachmentRequest, false, (err, res) =>
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

                if (err != null)
                {
                    ArchLogger.Error(err.message);
                    // Cleared so the same mail can be claimed again after a failure.
                    duplicateCheckMailNum = 0;
                    if (callback != null)
                        callback(false);
                    return;
                }

                if (res != null)
                {
                    RemoveSelectedMail();
                    this.applyProvideResult(res.provideResult);
                    Refresh();
                }
                else
                {
                    duplicateCheckMailNum = 0;//수령 성공 못하면 초기화.
                }

                bool success = (res != null) ? true : false;

                if (callback != null)
                    callback(success);
            });
    }


    /// <summary>
    /// Removes the entry whose mailNum matches selectedMail, if present; warns and does nothing
    /// when no mail has been selected.
    /// </summary>
    public void RemoveSelectedMail()
    {
        if (this.selectedMail == null)
        {
            ArchLogger.Warning("[LobbyMailListView.RemoveMail] this.selectedMail is null");
            return;
        }

        if (mailList.Exists(mailData => mailData.mailNum == selectedMail.mailNum))
        {
            int index = mailList.FindIndex(mailData => mailData.mailNum == selectedMail.mailNum);
            mailList.RemoveAt(index);
        }
    }
    #endregion

    #region Received Notice Mail

    /// <summary>
    /// Claims a notice mail's attachment and removes it on success; unlike ReadAndReward it applies
    /// no reward result and has no duplicate guard.
    /// </summary>
    public void ReceivedNoticeMail(Mail selectedMail)
    {
        if (mailList.Contains(selectedMail))
        {
            RequestReceivedNoticeMail(selectedMail);
        }
    }

    private void RequestReceivedNoticeMail(Mail selectedMail)
    {
        var request = MailApi.recvAttachment(selectedMail.mailNum);
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null);

        RequestDelegate.request<MailApi.RecvAttachmentResult>(request, (err, res) =>
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            if (res != null)
            {
                int index = mailList.FindIndex(mailData => mailData.mailNum == selectedMail.mailNum);
                mailList.RemoveAt(index);
                Refresh();
            }
        });
    }

    #endregion

    #region Refresh
    /// <summary>
    /// Order matters: the new-mail flag follows the current list, sorting happens before rows are
    /// bound, and InitList hides surplus rows before SetWrapContents binds data.
    /// </summary>
    public void Refresh()
    {
        UpdateNewIcon();
        SortList();
        InitList();
        SetWrapContents();
    }

    /// <summary>
    /// Sets the new-post flag true if any mail is UNREAD, false otherwise (including an empty
    /// list), and pushes PlayUser through user.Update in both cases.
    /// </summary>
    private void UpdateNewIcon()
    {
        for (int i = 0; i < mailList.Count; i++)
        {
            if (mailList[i].status == MailStatus.UNREAD)
            {
                Lobby.inst.user.SetNewPostArrived(true);
                Lobby.inst.user.Update(Lobby.inst.user.PlayUser);
                return;
            }
        }

        Lobby.inst.user.SetNewPostArrived(false);
        Lobby.inst.user.Update(Lobby.inst.user.PlayUser);
    }

    /// <summary>
    /// Groups mails by status in MailStatus's CompareTo order and, within one status, puts the
    /// newest createDtm first by comparing seconds since 1970 in descending order.
    /// </summary>
    private void SortList()
    {
        if (!IsExistMailList())
        {
            return;
        }

        mailList.Sort((x, y) =>
        {
            if (x.status == y.status)
            {
                double dx = (x.createDtm - new DateTime(1970, 1, 1)).TotalSeconds;
                double dy = (y.createDtm - new DateTime(1970, 1, 1)).TotalSeconds;
                return dy.CompareTo(dx);
            }
            else
            {
                return x.status.CompareTo(y.status);
            }
        });
    }

    /// <summary>
    /// Re-activated first so a list that was empty can show rows again; with five or more mails all
    /// rows stay active, with fewer the rows from mailList.Count up are hidden, and an empty list
    /// hides the whole wrap content.
    /// </summary>
    private void InitList()
    {
        wrapContents.gameObject.SetActive(true);

        if (mailListCount <= mailList.Count)
        {
            return;
        }

        if (!IsExistMailList())
        {
            wrapContents.gameObject.SetActive(false);
        }

        for (int i = mailList.Count; i < mailListCount; i++)
        {
            mailItemList[i].SetActive(false);
        }
    }

    /// <summary>
    /// Sets the wrap content so realIndex runs from 0 down to -(Count-1), maps each realIndex to a
    /// mail, binds the first rows directly and resets the scroll; an empty list is skipped.
    /// </summary>
    private void SetWrapContents()
    {
        if (!IsExistMailList())
        {
            return;
        }

        wrapContents.itemSize = mailContentsGapSize;
        wrapContents.minIndex = -mailList.Count + 1;
        wrapContents.maxIndex = 0;

        wrapContents.onInitializeItem = delegate (UnityEngine.GameObject go, int wrapIndex, int realIndex)
        {
            // Maps realIndex into 0..Count-1: with 3 mails, realIndex 0, -1, -2, -3 give 0, 1, 2,
            // 0; realIndex 1 gives 1*3-1 = 2, and realIndex 3 gives 2*3-3 = 3, which wraps to 0.
            int index = 0;
            if (0 < realIndex)
            {
                int circulationNumber = 1 + realIndex / mailList.Count;
                index = circulationNumber * mailList.Count - realIndex;
                index = (index == mailList.Count) ? 0 : index;
            }
            else
            {
                index = (-realIndex) % mailList.Count;
            }

            SetMailListItem(go, index);
        };

        SetBaseData(mailList.Count);
        if (1 < mailList.Count) // 메일 Count 가 2 이상부터 정렬 > 처음 3개 버튼에 Grid Collider가 동작하도록 설정하는 부분
            wrapContents.SortAlphabetically();
        scrollView.ResetPosition();
    }

    private void SetMailListItem(UnityEngine.GameObject go, int index)
    {
        go.GetComponent<LobbyMailItem>().Init(mailList[index], mailListView);
    }

    /// <summary>
    /// Shows and binds the first min(listCount, 5) rows in list order and hides the rest; for
    /// example 2 mails show rows 0 and 1 and hide rows 2 to 4, and a count of 0 hides all.
    /// </summary>
    private void SetBaseData(int listCount)
    {
        if (0 < listCount)
        {
            for (int i = 0; i < mailListCount; i++)
            {
                if (i < listCount)
                {
                    mailItemList[i].SetActive(true);
                    SetMailListItem(mailItemList[i], i);
                }
                else
                {
                    mailItemList[i].SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < mailListCount; i++)
            {
                mailItemList[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// False for a null or empty list; SortList, InitList and SetWrapContents use it to skip work.
    /// </summary>
    private bool IsExistMailList()
    {
        if (mailList == null)
        {
            return false;
        }

        if (mailList.Count < 1)
        {
            return false;
        }

        return true;
    }
    #endregion

    /// <summary>
    /// Refreshes so the new-mail flag matches the list, then hides the panel by alpha only, leaving
    /// the GameObject active.
    /// </summary>
    public void Close()
    {
        Refresh();
        widget.alpha = 0;
    }
}
