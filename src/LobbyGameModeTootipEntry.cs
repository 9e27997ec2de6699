/*
 * One line item of the game-mode tooltip, with a main label and an optional sub label. SetText
 * prefixes NGUI color tags by entry type and fills the labels. It places the sub label directly
 * under the main label and returns the vertical space used, so the tooltip can stack the next
 * entry below.
 */
using UnityEngine;

public class LobbyGameModeTootipEntry : MonoBehaviour
{
    public UILabel mainDesc;
    public UILabel subDesc;

    public enum SummaryEntryType
    {
        None,
        Noraml,
        Warning,
        Mode,
        Reward
    }

    public class SummaryEntry
    {
        public SummaryEntryType entryType;
        public string mainText;
        public string subText;
        public float topMarginY;
    }

    private SummaryEntryType entryType;

    void Awake()
    {

    }

    public void SetPosition(float Y)
    {
        this.transform.localPosition = new Vector2(this.transform.localPosition.x, Y);
    }

    /// <summary>
    /// None has no case below, so its text keeps no color prefix. Every other type gets a prefix,
    /// which makes mainText non-empty even when passed empty.
    /// </summary>
    public float SetText(SummaryEntryType entryType, string mainText, string subText)
    {
        mainDesc.text = string.Empty;
        subDesc.text = string.Empty;

        switch (entryType)
        {
            case SummaryEntryType.Mode:
                {
                    mainText = "[ffffff]" + mainText;
                    // The sub text is tagged only when present, so an empty sub text stays empty
                    // and its label is skipped below.
                    if (string.IsNullOrEmpty(subText) == false)
                        subText = "[4BAFEFFF]" + subText;
                    break;
                }
            case SummaryEntryType.Warning:
                {
                    mainText = "[eb3d3e]" + mainText;
                    break;
                }
            case SummaryEntryType.Noraml:
            case SummaryEntryType.Reward:
                {
                    mainText = "[ffffff]" + mainText;
                    break;
                }
        }

        float accumulatedSize = 0;

        if (string.IsNullOrEmpty(mainText) ==false)
        {
            mainDesc.text = mainText;
            accumulatedSize += mainDesc.localSize.y;
        }

        if (string.IsNullOrEmpty(subText) == false)
        {
            subDesc.text = subText;
            // The sub label shares the main label's x and sits one main-label height below it.
            subDesc.transform.localPosition = new Vector2(mainDesc.transform.localPosition.x, mainDesc.transform.localPosition.y - accumulatedSize);
            accumulatedSize += subDesc.localSize.y;
        }
        else
        {
            // Without a sub label, the main label's spacingY is subtracted: a height of 40 with a
            // spacing of 4 returns 36.
            accumulatedSize -= mainDesc.spacingY;
        }

        return accumulatedSize;
    }

}
