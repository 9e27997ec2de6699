/*
 * A single tooltip panel shared by status icons, hidden at start. Show fills the name, description
 * and affect labels from the clicked icon. Clicking the same icon while the panel is visible hides
 * it instead, so the click toggles it. Hide also forgets the owner.
 */
using UnityEngine;

public class StatusIconTooltip : MonoBehaviour
{
    private UILabel nameLabel;
    private UILabel descLabel;
    private UILabel descAffectLabel;
    private StatusIcon owner;

    private void Awake()
    {
        nameLabel = GameUtil.Bind<UILabel>(transform, "Name");
        descLabel = GameUtil.Bind<UILabel>(transform, "Desc");
        descAffectLabel = GameUtil.Bind<UILabel>(transform, "DescAffect");
        gameObject.SetActive(false);
    }

    public void Show(StatusIcon owner, string name, string desc, string descAffect)
    {
        // A different icon replaces the contents while the panel stays open. The same icon closes
        // it.
        if (this.owner == owner && gameObject.activeSelf)
        {
            Hide();
            return;
        }

        this.owner = owner;
        nameLabel.text = name;
        descLabel.text = desc;
        descAffectLabel.text = descAffect;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        owner = null;
        gameObject.SetActive(false);
    }
}
