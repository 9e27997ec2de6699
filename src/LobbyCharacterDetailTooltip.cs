/*
 * Popup tooltip that sizes its background to its text and hides itself on any left click outside
 * that background.
 */
using UnityEngine;

public class LobbyCharacterDetailTooltip : MonoBehaviour
{
    private const int DEFAULT_SIZE = 50;

    public UISprite bg;
    public UILabel theme;
    public UILabel contents;

    void Update()
    {
        if (this.gameObject.activeSelf)
        {
            // A press on the background itself keeps the tooltip open.
            if (UICamera.selectedObject != bg.gameObject && Input.GetMouseButtonDown(0))
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    public void SetTooltip(string theme, string contents)
    {
        this.theme.text = theme;
        this.contents.text = contents;
    }

    /// <summary>
    /// Height is DEFAULT_SIZE alone for empty contents. Otherwise the label height and 24 are
    /// added, so a 40-unit label gives 114.
    /// </summary>
    public void SetActive(bool value)
    {
        this.gameObject.SetActive(value);

        if(string.IsNullOrEmpty(contents.text))
        {
            bg.SetDimensions(bg.width, DEFAULT_SIZE);
        }
        else
        {
            bg.SetDimensions(bg.width, DEFAULT_SIZE + (int)contents.localSize.y + 24);
        }
    }

    public bool ActiveSelf()
    {
        return this.gameObject.activeSelf;
    }
}
