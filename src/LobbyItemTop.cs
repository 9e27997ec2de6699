/*
 * Fills the top strip of a lobby list item: a name label, an optional tag, an optional value tag,
 * a "new" marker and a Live2D icon. Every activeX/addX method returns the same instance so calls
 * chain, e.g. activeItem(name).addNew().addTag(text). activeSkin and activeItem call reset first,
 * so they must come before any add call or the additions are wiped.
 */
using UnityEngine;

public class LobbyItemTop : MonoBehaviour {
    public UILabel topLabel;
    public UISprite tag_sprite;
    public UILabel tag_label;
    public UILabel tag_value;
    public GameObject newIcon;
    public UISprite liveIcon;
    void Awake(){
        // Clears every marker before the first activation call so the item starts blank.
        reset();
    }

    #region 스킨아이템

    public LobbyItemTop activeSkin(string topLabel, bool existLive2D, bool isOwn) {
        reset();
        this.topLabel.text = topLabel; //이름 셋팅

        // The Live2D icon shows only when the skin is owned and has Live2D; an unowned skin hides
        // it even if Live2D exists.
        if (isOwn) {
            liveIcon.gameObject.SetActive(existLive2D);
        } else {
            liveIcon.gameObject.SetActive(false);
        }

        return this;
    }

    #endregion

    public LobbyItemTop activeItem(string topLabel){
        reset();
        this.topLabel.text = topLabel; //이름 셋팅
        
        return this;
    }
    
    #region Live2D
    public LobbyItemTop activeLive2D(bool enable) {
        // Greys the icon instead of hiding it; whether it is visible is still decided by
        // activeSkin.
        liveIcon.GrayScale(!enable);
        return this;
    }
    #endregion

    public LobbyItemTop addNew() {
        newIcon.SetActive(true);
        
        return this;
    }

    public LobbyItemTop addTag(string tag_label){
        tag_sprite.gameObject.SetActive(true);

        this.tag_label.text = tag_label;

        return this;
    }

    public LobbyItemTop addValueTag(string tagValue)
    {
        tag_value.gameObject.SetActive(true);
        tag_value.text = tagValue;

        return this;
    }

    public void reset(){
        liveIcon.gameObject.SetActive(false);
        tag_sprite.gameObject.SetActive(false);
        newIcon.SetActive(false);
        topLabel.text = string.Empty;
        tag_label.text = string.Empty;
        // tag_value is null-checked here, so only its text is cleared and only when it is
        // assigned.
        if (tag_value != null)
        {
            tag_value.text = string.Empty;
        }
    }
}
