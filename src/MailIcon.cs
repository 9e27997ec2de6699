/*
 * Shows the new-mail badge with the open mail sprite when there is new mail, and the closed sprite
 * otherwise.
 */
using UnityEngine;

public class MailIcon : MonoBehaviour
{
    public GameObject newIcon;
    public UISprite mailIcon;

    private const string MAIL_OPEN = "Mail_Open";
    private const string MAIL_CLOSE = "Mail_Close";

    public void setMailIcon(bool isNew)
    {
        newIcon.SetActive(isNew);

        mailIcon.spriteName = isNew ? MAIL_OPEN : MAIL_CLOSE;
    }
}
