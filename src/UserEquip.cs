/*
 * Shows one equipped item as an icon texture and an amount label, both bound by child path in
 * Awake; Clear empties the icon and resets the amount to "0".
 */
using UnityEngine;

public class UserEquip : MonoBehaviour
{
    UITexture texture;
    UILabel amount;

    void Awake()
    {
        texture = GameUtil.Bind<UITexture>(transform, "Texture");
        amount = GameUtil.Bind<UILabel>(transform, "Icon/Label");
    }

    public void Updated(Texture2D texture, string item_name, string amount)
    {
        this.texture.mainTexture = texture;
        this.amount.text = amount;
    }

    public void Clear()
    {
        if (this.texture.mainTexture != null)
            this.texture.mainTexture = null;
        this.amount.text = "0";
    }
}
