/*
 * Fills a text-only panel from character data: the title, then a body of colored full name and
 * code followed by the profile and story.
 */
using UnityEngine;

public class StoryNoImgType : StoryType
{
    public UILabel titleLabel;
    public UILabel contentLabel;

    private UIScrollView scroll;

    private void Awake()
    {
        scroll = GameUtil.Bind<UIScrollView>(transform, "ScrollView");
    }

    public override void SetStory(int charCode)
    {
        var characterClassData = GameDB.character.Find(charCode);
        titleLabel.text = characterClassData.Title;
        // Literal "\n" sequences in the full name become spaces. Argument 3, the code, appears in
        // brackets after the name.
        contentLabel.text = string.Format("[77CAFF]{0} ({3})[-]\n{1}\n\n{2}", characterClassData.FullName.Replace("\\n", " "), characterClassData.Profile, characterClassData.Story, characterClassData.Code);
        gameObject.SetActive(true);
        scroll.ResetPosition();
        contentLabel.ResizeCollider();
    }
}
