/*
 * One attendance reward cell. Init fills its count and three labels, SetItemTexture or
 * SetItemSprite shows the reward image, SetComplete toggles the completion mark and PlayTweenScale
 * plays the scale tween. Count is the value EventAttendanceTypeA compares with the record's
 * attendance count to find the current day's cell.
 */
using UnityEngine;

public class AttendanceItem : MonoBehaviour
{
    public UILabel title;
    public UILabel topDesc;
    public UILabel bottomDesc;
    
    public UISprite spriteItem;
    public UITexture textureItem;
    public GameObject complete;
    public TweenScale tweenScale;

    public int Count { get; set; }

    void Awake()
    {
    }

    public void Init(int count, string title, string bottomDesc, string topDesc = "")
    {
        Count = count;
        this.title.text = title;
        this.bottomDesc.text = bottomDesc;
        this.topDesc.text= topDesc;
    }

    public void SetItemTexture(Texture itemTexture)
    {
        // Only one of the two image widgets is enabled at a time, so switching from a sprite to a
        // texture hides the earlier image.
        textureItem.enabled = true;
        spriteItem.enabled = false;

        textureItem.mainTexture = null;
        textureItem.mainTexture = itemTexture;
    }

    public void SetItemSprite(UIAtlas atlas, string spriteName)
    {
        spriteItem.enabled = true;
        textureItem.enabled = false;

        spriteItem.atlas = atlas;
        spriteItem.spriteName = spriteName;
    }

    public void SetComplete(bool isComplete)
    {
        complete.SetActive(isComplete);
    }

    public void PlayTweenScale()
    {
        tweenScale.PlayForward();
    }
}
