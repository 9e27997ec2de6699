/*
 * Hosts the full-size popup views that are direct children of this panel, keeps one view per
 * category, and shows one at a time. Init must run first. It collects the views and binds the
 * close button, and every other method reads the list it builds. Opening a category hides any view
 * still open, opens the panel and then opens that view. Closing hides the open views, closes the
 * panel and plays the close sound.
 */
using System.Collections.Generic;

public class BigPopupControl : Lobby_Panel<BigPopupControl>
{
    private List<BigPopUpView> popupView;
    private UnityEngine.Transform closeButton;
    
    public void Init()
	{
        //어느 팝업에서나 닫기 가능
        SetOption(Options.Closable);

        // Only direct children are scanned. When two children share a category, the first in child
        // order is kept and later ones are skipped.
        popupView = new List<BigPopUpView>();
        for (int i=0; i < transform.childCount; i++)
        {
            var view = transform.GetChild(i).GetComponent<BigPopUpView>();
            if(view != null && !popupView.Exists(x => x.category == view.category))
            {
                popupView.Add(view);
            }
        }

        // The close button is looked up by a fixed child path, so SetActiveCloseButton depends on
        // Init having run.
        closeButton = GameUtil.Bind<UnityEngine.Transform>(transform, "Default/CloseButton");
    }

    public void SetActiveCloseButton(bool active)
    {
        this.closeButton.gameObject.SetActive(active);
    }

    public T GetBigPopupInst<T>() where T : BigPopUpView
    {
        // Returns the first view in child order whose runtime type is T; if there is none, it logs
        // an error and returns null.
        var view = popupView.Find(x => x is T) as T;
        if (view == null)
        {
            ArchLogger.Error("[BigPopupControl.GetBigPopupInst<{0}>] View instance is null", typeof(T));
            return null;
        }

        return view;
    }

    public BigPopUpView GetBigPopupInst(BigPopupCategory category)
    {
        var view = popupView.Find(x => x.category == category);
        if (view == null)
        {
            ArchLogger.Error("[BigPopupControl.GetBigPopupInst] View instance is null");
            return null;
        }

        return view;
    }

    public void open(BigPopupCategory category)
    {
        // Views left open are hidden before the new one is looked up, so even a failed lookup
        // leaves nothing visible.
        ResetView();

        var view = popupView.Find(x => x.category == category);
        if(view == null)
        {
            ArchLogger.Error("[BigPopUpControl.open] view is null / {0}", category);
            return;
        }

        // The panel itself opens only after the view is found, so an unknown category leaves the
        // panel as it was.
        open();
        ArchLogger.DebugHighlight("[open view] " + view.name);
        view.Open();
    }

    public void OnClickClose()
    {
        ArchLogger.DebugHighlight("[OnClickClose] ");
        // Views are hidden by deactivating their GameObjects; their own close method is not
        // called.
        var bigPop = popupView.FindAll(x => x.isOpend == true);
        if (bigPop != null)
        {
            foreach (var pop in bigPop)
            {
                ArchLogger.DebugHighlight("[close view] " + pop.name);
                pop.gameObject.SetActive(false);
            }
        }

        close();
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_POPUP_CLOSE);
    }

    private void ResetView()
    {
        foreach (var view in popupView)
        {
            if (view.isOpend) view.gameObject.SetActive(false);
        }
    }

    protected override void OnClose()
    {
        // A panel close that does not come through OnClickClose still hides any view still flagged
        // open.
        ResetView();
    }
}
