/*
 * Owns the lobby loading overlay and guards it with an optional lock object: the first caller to
 * pass one owns the overlay until it turns it off with the same object or ForceLoadingOff runs.
 * LoadingOn acts only when no lock is held, and LoadingOff acts when no lock is held or the object
 * matches by reference.
 */
using UnityEngine;
using BlackSurvival.Model;


using UnityEngine.SocialPlatforms;
using BlackSurvival;


public class LobbyUIManager : MonoBehaviourInstance<LobbyUIManager>
{
    public Lobby_Loading loading;
    public LobbyCustomAnchor[] customAnchors;

    //로딩을 건 적가 있다면 다른 인스턴스가 로딩을 on/off를 할 수 없다.
    private object lockObject; 

    protected override void _Awake()
    {
        ChangeAnchors();
    }

    public void LoadingOn(object lockObj = null, float appearTime = 0.5f)
    {
        //로딩잠금
        if (lockObj != null && lockObj is float) {
            // A boxed float is a new object on each call, so it would never equal the stored one
            // in LoadingOff; release builds drop it to null (no lock), debug builds show an error
            // popup.
            if (Debug.isDebugBuild) {
                PopUpControl.inst.Error(string.Empty, "loading lock객체에 float이 들어갔네요? 오호호호호호");
            } else {
                ArchLogger.Error("[LobbyUIMnager.LoadingOn] lockObj is float");
                lockObj = null;
            }
        }

        // While locked, LoadingOn from any caller does nothing. With a null lock the overlay turns
        // on unlocked, and any LoadingOff closes it.
        if (lockObject == null)
        {
            lockObject = lockObj;
            LoadingPanelOn(appearTime);
        }
    }

    public void LoadingOff(object lockObj = null)
    {
        // Reference comparison: only the exact object passed to LoadingOn releases the lock.
        if (lockObject == null || lockObject == lockObj)
        {
            LoadingPanelOff();
            lockObject = null;
        }
    }

    //강제 로딩 해제
    public void ForceLoadingOff()
    {
        // Ignores the lock and always hides the overlay.
        LoadingPanelOff();
        lockObject = null;
    }

    void LoadingPanelOn(float appearTime)
    {
        // If the overlay is already active, the new appearTime is ignored and the timing from the
        // first call stands.
        if (!loading.gameObject.activeSelf)
        {
            loading.gameObject.SetActive(true);
            loading.ShowDelayLoadingImg(appearTime);
        }
    }

    void LoadingPanelOff()
    {
        loading.CancelShowLoadingImg();
        loading.gameObject.SetActive(false);
    }



    public void ChangeAnchors()
    {

        // Only the null case is handled, by logging and returning.
        if (customAnchors == null)
        {
            ArchLogger.Error("[Lobby_MainMenu] customAnchors is null");
            return;
        }
    }
}
