/*
 * Wraps a weapon-mastery display under a given transform. Create binds its sprite, labels, tooltip
 * buttons and containers by child path and hides it. SetMasteryInfo sets the weapon icon and
 * mastery grade name and shows it, and SetMasteryTooltip wires a tooltip that loads localized
 * per-character text. The public parameterless constructor leaves every field null, so the methods
 * need an instance from Create.
 */
using BlackSurvival.Model;
using System.Linq;
using System.Text;
using UnityEngine;

public class MasteryItem
{
    private Transform masteryTransform;
    private UISprite masterySprite;
    private UILabel masteryLabel;
    private UILabel masteryDescLabel;
    private UIButton tooltipButton;
    private UIButton tooltipContentsButton;

    private GameObject tooltip;
    private GameObject descContainer;

    private MasteryItem(Transform masteryTransform)
    {
        this.masteryTransform = masteryTransform;
        this.masterySprite = this.masteryTransform.GetComponent<UISprite>();
        this.masteryLabel = GameUtil.Bind<UILabel>(this.masteryTransform, "Label");
        this.masteryDescLabel = GameUtil.Bind<UILabel>(this.masteryTransform, "TooltipButton/Container/Contents");
        this.tooltipButton = GameUtil.Bind<UIButton>(this.masteryTransform, "TooltipButton");
        this.tooltipContentsButton = GameUtil.Bind<UIButton>(this.masteryTransform, "TooltipButton/Container/Contents");
        this.tooltip = this.masteryTransform.Find("TooltipButton").gameObject;
        this.descContainer = this.masteryTransform.Find("TooltipButton/Container").gameObject;
    }

    public MasteryItem()
    {
    }

    public static MasteryItem Create(Transform masteryTransform)
    {
        MasteryItem instance = new MasteryItem(masteryTransform);

        // Null is returned if either the sprite or the label is null; the tooltip parts are not
        // checked here.
        if (instance.masterySprite == null || instance.masteryLabel == null)
            return null;

        instance.masteryTransform.gameObject.SetActive(false);
        return instance;
    }

    public void SetMasteryInfo(WeaponType weaponType, float familiarity, float additionalFamiliarity = 0f)
    {
        this.SetMasterySprite(weaponType);
        this.SetMasteryValue(weaponType, familiarity, familiarity + additionalFamiliarity);

        this.masteryTransform.gameObject.SetActive(true);
    }

    private void SetMasterySprite(WeaponType weaponType)
    {
        // Logs the sprite name before it is replaced by the weapon type's icon.
        ArchLogger.DebugHighlight("[MasteryItem.SetMasterySprite] sprite name : {0}", this.masterySprite.spriteName);
        this.masterySprite.spriteName = weaponType.GetIconName();
    }

    private void SetMasteryValue(WeaponType weaponType, float baseFamiliarity, float maxFamiliarity)
    {
        // The grade comes from the battle DB's mastery rank entry for this weapon type at the base
        // familiarity value.
        string masteryName = GameDB.battle.GetMasteryRankDataByWeaponType(weaponType, baseFamiliarity).grade.GetName();
        this.masteryLabel.text = string.Format("{0}", masteryName);
    }

    public void SetMasteryTooltip(bool isRandomMastery, int characterNumber)
    {
        // The tooltip object is shown only for random mastery; otherwise the click handlers are
        // left as they were.
        tooltip.SetActive(isRandomMastery);

        if (isRandomMastery)
        {
            // Clearing before adding keeps repeated calls from stacking duplicate handlers on the
            // same button.
            tooltipButton.onClick.Clear();
            tooltipButton.onClick.Add(new EventDelegate(() =>
            {
                // Opening the container also reloads its text for the captured characterNumber;
                // tapping that text closes the container again.
                descContainer.SetActive(true);
                SetTooltipContents(characterNumber);
            }));

            tooltipContentsButton.onClick.Clear();
            tooltipContentsButton.onClick.Add(new EventDelegate(() =>
            {
                descContainer.SetActive(false);
            }));
        }
    }

    private void SetTooltipContents(int characterNumber)
    {
        ArchLogger.Debug("[MasteryItem.SetTooltipContents] characterNumber is {0}", characterNumber);

        StringBuilder strBuilder = new StringBuilder();
        // The key is the fixed prefix plus the number, so 12 gives
        // "Lobby_RUI/Character/Mastery_INFO_12", which is then looked up through
        // LocalizationDB.Dynamic.
        strBuilder.Append("Lobby_RUI/Character/Mastery_INFO_");
        strBuilder.Append(characterNumber);

        masteryDescLabel.text = LocalizationDB.Dynamic(strBuilder.ToString());
    }
}
