/*
 * Item_PropertyItem is one name and value row. UpdateLabel sets both texts, shrinks the name label
 * when the pair would be wider than horizontal_size, and places the value label GAP units to the
 * right of the name. AddPoint then appends a coloured signed change after the last value text.
 */
using System;
using UnityEngine;

public class Item_PropertyItem : MonoBehaviour
{
    public UILabel prop_nameLabel;
    public UILabel valueLabel;

    public int horizontal_size;
    private const int MAX_SIZE = 332;
    private const int GAP = 4;

    private string temp_value = string.Empty;

    public void UpdateLabel(string name, string value)
    {
        this.gameObject.SetActive(true);

        prop_nameLabel.text = name;

        this.temp_value = value;
        valueLabel.text = value;

        // A zero or negative size is treated as unset and replaced with MAX_SIZE.
        if (horizontal_size <= 0)
        {
            horizontal_size = Item_PropertyItem.MAX_SIZE;
        }

        // Example: with a name width of 300, a value width of 60 and GAP 4, the total of 364 is
        // more than 332, so the name is shrunk to 332 - 60 - 4 = 268.
        if (prop_nameLabel.width + GAP + valueLabel.width > horizontal_size)
        {
            prop_nameLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            prop_nameLabel.SetDimensions(horizontal_size - valueLabel.width - GAP, prop_nameLabel.height);
        }
        else
        {
            prop_nameLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        }

        valueLabel.transform.localPosition = new Vector2(prop_nameLabel.width + GAP, valueLabel.transform.localPosition.y);
    }

    public void AddPoint(int point)
    {
        // Negative points show in red with a minus sign and their absolute value. Zero and
        // positive points show in green with a plus sign, so 0 shows as "+0".
        string pointText = (point < 0) ? string.Format("[F22613]-{0}[-]", Math.Abs(point)) : string.Format("[54CA58]+{0}[-]", point);
        // Builds on temp_value rather than the current label text, so repeated calls replace the
        // change instead of stacking it.
        valueLabel.text = string.Format("{0}[FFFFFF] ({1})[-]", temp_value, pointText);
    }

    public void Disable()
    {
        this.gameObject.SetActive(false);
    }
}
