/*
 * Shows or hides two NGUI mask strips above and below the design area, based on how the screen's
 * aspect ratio compares with the UIRoot's manual size. Start arranges once, and Update arranges
 * again whenever the screen size or arrangeFactor changes.
 */
using UnityEngine;

public class ArchMaskAspect : MonoBehaviour 
{
    public UITexture top;
    public UITexture bottom;
    
    public float arrangeFactor = 0.1f;

    private Vector2 originScreenSize;
    private float preArrangeFactor;

    private void Start()
    {
        Arrange();
    }

    private void Arrange()
    {
        GameObject go = NGUITools.GetRoot(this.gameObject);
        if (go == null)
        {
            ArchLogger.Error("[ArchMaskAspect] Failed to find NGUI Root GameObject");
            return;
        }

        this.originScreenSize.x = Screen.width;
        this.originScreenSize.y = Screen.height;

        UIRoot root = go.GetComponent<UIRoot>();
        
        float mobileProportion = ((float)Screen.width / (float)Screen.height);
        float nguiProportion = (float)root.manualWidth / (float)root.manualHeight;
        // The strips are hidden only when the screen is wider than the design ratio by more than
        // arrangeFactor. For example, 2.0 against 1280/720 ≈ 1.78 gives 0.22, which is over 0.1.
        if (mobileProportion - nguiProportion > this.arrangeFactor)
        {
            top.gameObject.SetActive(false);
            bottom.gameObject.SetActive(false);
            return;
        }
        else
        {
            top.gameObject.SetActive(true);
            bottom.gameObject.SetActive(true);
        }

        // yHalf is half of the extra active height. With activeHeight 960 and manualHeight 720 it
        // is 120, so top gets y -8 and bottom gets y 840, each 128 high.
        int yHalf = Mathf.Abs(Mathf.RoundToInt((root.activeHeight - root.manualHeight) / 2.0f));
        top.SetScreenRect(0, yHalf - 128, root.manualWidth, 128);
        bottom.SetScreenRect(0, root.manualHeight + yHalf, root.manualWidth, 128);
    }


    private void Update()
    {
        if (this.originScreenSize.x != Screen.width || this.originScreenSize.y != Screen.height || this.arrangeFactor != this.preArrangeFactor)
        {
            this.preArrangeFactor = this.arrangeFactor;
            Arrange();
        }
    }
}
