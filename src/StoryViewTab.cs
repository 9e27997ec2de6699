/*
 * Sets the record tab's state from the unlock flag. A locked tab loses its collider, turns
 * grayscale and gray, and drops the label outline.
 */
using UnityEngine;

public class StoryViewTab : MonoBehaviour
{
    public BoxCollider2D recordTabCollider;
    public UISprite recordTabSprite;
    public UISprite recordTabIcon;
    public UILabel recordTabLabel;


    public void CheckAvailableCharacter(bool unlocked)
    {
        recordTabCollider.enabled = unlocked;
        recordTabSprite.GrayScale(!unlocked);
        recordTabIcon.color = unlocked ? Color.white : Color.gray;
        recordTabLabel.color = unlocked ? Color.white : Color.gray;
        recordTabLabel.effectStyle = unlocked ? UILabel.Effect.Outline8 : UILabel.Effect.None;
    }
}
