/*
 * Wraps a category heading row in the key settings list. The constructor binds the child UILabel
 * named Name under the given transform and writes the heading text into it.
 */
using UnityEngine;

public class KeySettingCatagoryItem
{
    Transform itemTransform;
    public UILabel name;

    public KeySettingCatagoryItem(Transform itemTransform, string name)
    {
        this.itemTransform = itemTransform;
        this.name = GameUtil.Bind<UILabel>(this.itemTransform, "Name");
        this.name.text = name;
    }

    public static KeySettingCatagoryItem Create(Transform itemTransform, string name)
    {
        KeySettingCatagoryItem item = new KeySettingCatagoryItem(itemTransform, name);
        return item;
    }
}
