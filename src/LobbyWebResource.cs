/*
 * Shows the progress of an extra-resource download in the lobby and decides whether one is needed.
 * WebResourceUpdate asks the player to confirm, then runs WebResourceUpdater, and calls back only
 * once no update is required any more. SetSlider feeds in progress, while ShowDownloadFail turns
 * the bar red and sets isFail. IsDownloading, OnClickPopup and the delayed close all read that
 * flag, so an open panel counts as an active download only until a failure.
 */
using System.Collections;
using UnityEngine;
using BlackSurvival.Model;

public class LobbyWebResource : Lobby_Panel<LobbyWebResource>
{
    private UISlider slider;
    private UILabel uiLabel;
    private UISprite slideBar;
    /// <summary>
    /// Set by ShowDownloadFail and cleared each time the panel opens. While it is true, the panel
    /// may be closed by a click or by DelayClose.
    /// </summary>
    private bool isFail;

    private static readonly Color32 BLUE_SLIDER = new Color32(0, 159, 227, 255);
    private static readonly Color32 RED_SLIDER = new Color32(255, 0, 0, 255);

    protected override void _Awake()
    {
        slider = GameUtil.Bind<UISlider>(transform, "Widget/Slider");
        uiLabel = GameUtil.Bind<UILabel>(transform, "Widget/Label");
        slideBar = GameUtil.Bind<UISprite>(transform, "Widget/Slider/Foreground");
    }

    protected override void OnOpen()
    {
        isFail = false;
        uiLabel.text = LocalizationDB.Dynamic("추가 리소스를 받고 있습니다.");
        slideBar.color = BLUE_SLIDER;
    }

    protected override void OnClose()
    {
        
    }

    public void SetSlider(float value)
    {
        slider.value = value;
    }

    public void ShowBlockingPopUp()
    {
        PopUpControl.inst.Warning(LocalizationDB.StringFormat("추가 리소스를 받는 중엔\\n이용할 수 없습니다."));
    }

    public bool CheckUpdateRequire()
    {
        if (SingletonMonoBehaviour<WebResourceUpdater>.Instance.IsUpdateRequire(Lobby.inst.inven.GetInvenGoodsList()))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void OnClickPopup()
    {
        if (isFail)
            close();
    }

    public void ShowDownloadFail()
    {
        uiLabel.text = LocalizationDB.Dynamic("추가 리소스를 받는데 실패했습니다.");
        slideBar.color = RED_SLIDER;
        isFail = true;
        StartCoroutine(DelayClose());
    }

    /// <summary>
    /// Closes three seconds after a failure, but only if the panel is still open and still failed.
    /// A reopen in between resets isFail, so the panel stays open.
    /// </summary>
    IEnumerator DelayClose() {
        yield return new WaitForSeconds(3f);

        if (IsOpened() && isFail)
            close();
    }

    public bool IsDownloading()
    {
        return IsOpened() && !isFail;
    }

    public void WebResourceUpdate(System.Action callback)
    {
        if (IsOpened() && isFail)
            close();

        PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, string.Empty, LocalizationDB.Dynamic("추가 리소스 다운로드가 필요합니다."), "확인", "취소", 
            () =>
            {
                SingletonMonoBehaviour<WebResourceUpdater>.Instance.UpdateResource(
                () => 
                {
                    // Runs the caller's action only when CheckUpdateRequire reports nothing left,
                    // so the action never follows an update that still leaves resources required.
                    if (!CheckUpdateRequire() && callback != null)
                        callback();
                });
            });
    }
}
