/*
 * Panel with four fixed slots that show a list of remembered field items; clicking a slot searches
 * that item through SearchManager and closes the panel. SetRememberBox replaces the list and
 * ClearRememberBox empties it. Each change, and every OnOpen, redraws the slots.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class Ingame_RememberBox : Ingame_Panel<Ingame_RememberBox>
{
    private const int BOX_COUNT = 4;

    private List<FieldItem> rememberItems = new List<FieldItem>();

    private BoxCollider2D[] boxColliders;
    private UITexture[] boxIcons;
    private UILabel[] boxNames;

    protected override void _Awake()
    {
        SetOption(Options.Closable);

        boxColliders = new BoxCollider2D[BOX_COUNT];
        boxIcons = new UITexture[BOX_COUNT];
        boxNames = new UILabel[BOX_COUNT];
        for (int i = 0; i < BOX_COUNT; i++)
        {
            // Slot i maps to a child named with a two-digit, one-based number, so i = 0 finds
            // Box_01 and i = 3 finds Box_04.
            Transform box = transform.Find(string.Format("Remember_Box_Grid/Box_{0:00}", i + 1));
            boxColliders[i] = GameUtil.Bind<BoxCollider2D>(box, "BG");
            boxIcons[i] = GameUtil.Bind<UITexture>(box, "Tx_Icon");
            boxNames[i] = GameUtil.Bind<UILabel>(box, "Label_Name");
        }

        UpdateBoxes();
    }

    protected override void OnOpen()
    {
        UpdateBoxes();
    }

    /// <summary>
    /// Copies the entries into the panel's own list, so a null argument leaves the boxes empty and
    /// later changes to the caller's list are not seen.
    /// </summary>
    public void SetRememberBox(List<FieldItem> items)
    {
        rememberItems.Clear();
        if (items != null)
        {
            rememberItems.AddRange(items);
        }
        UpdateBoxes();
    }

    public void ClearRememberBox()
    {
        rememberItems.Clear();
        UpdateBoxes();
    }

    public void RememberSearch(int index)
    {
        // Out-of-range indices are ignored, which includes any index when the list is empty.
        if (index < 0 || index >= rememberItems.Count)
        {
            return;
        }

        MonoBehaviourInstance<SearchManager>.inst.SearchFieldItem(rememberItems[index]);
    }

    public void OnClickRememberBox(ButtonProperty property)
    {
        if (MonoBehaviourInstance<CastingUI>.inst.IsOpened())
        {
            MonoBehaviourInstance<CastingUI>.inst.OnEnd();
        }
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        RememberSearch(property.optionNumber);
        close();
    }

    private void UpdateBoxes()
    {
        for (int i = 0; i < BOX_COUNT; i++)
        {
            // Only the first BOX_COUNT items are drawn. Empty slots get their collider disabled so
            // they cannot be clicked.
            if (i < rememberItems.Count)
            {
                boxIcons[i].mainTexture = rememberItems[i].ItemData.GetIconTexture();
                boxNames[i].text = rememberItems[i].GetFieldCompleteName();
                boxColliders[i].enabled = true;
            }
            else
            {
                boxIcons[i].mainTexture = null;
                boxNames[i].text = string.Empty;
                boxColliders[i].enabled = false;
            }
        }
    }
}
