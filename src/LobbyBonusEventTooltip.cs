/*
 * Shows a description at a given local position, then hides itself on the first frame where the
 * UI's selected object is neither the clicked target nor the tooltip. Touching anything else
 * therefore dismisses it.
 */
using UnityEngine;

public class LobbyBonusEventTooltip : MonoBehaviour
{
    public UILabel desc;
    GameObject target;

    private void Awake()
    {
    }

    public void ShowTooltip(string desc, GameObject target, Vector2 localPosition)
    {
        this.desc.text = desc;
        this.target = target;
        this.gameObject.transform.localPosition = localPosition;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (isActiveAndEnabled)
        {
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (isActiveAndEnabled)
        {
            if (UICamera.selectedObject == target)
            {
                return;
            }
            if (UICamera.selectedObject == gameObject)
            {
                return;
            }
            Hide();
        }
    }
}
