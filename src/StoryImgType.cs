/*
 * Fills a panel with a character's default skin, cropped to its story rect, plus the full name and
 * localized content for the record type. The one-argument form uses PROFILE.
 */
using UnityEngine;

public class StoryImgType : StoryType
{
    public UITexture characterTex;
    public UILabel titleLabel;
    public UILabel contentLabel;

    private UIScrollView scroll;

    private void Awake()
    {
        scroll = GameUtil.Bind<UIScrollView>(transform, "ScrollView");
    }

    public override void SetStory(int charCode)
    {
        SetStory(charCode, RecordType.PROFILE);
    }

    public override void SetStory(int charCode, RecordType recordType)
    {
        var characterClassData = GameDB.character.Find(charCode);
        characterTex.mainTexture = characterClassData.DefaultSkin;
        characterTex.uvRect = GameDB.character.GetStoryCharacterRect(characterClassData.defaultSkinCode);
        titleLabel.text = characterClassData.FullName;
        // The title collider is 1.5 times the label size, so a 200x40 label gets a 300x60
        // collider.
        titleLabel.GetComponent<BoxCollider2D>().size = titleLabel.localSize * 1.5f;
        contentLabel.text = LocalizationDB.GetCharacterContent(charCode, recordType);
        gameObject.SetActive(true);
        scroll.ResetPosition();
        contentLabel.ResizeCollider();
    }
}
