/*
 * Shows one skill's icon, name, cooldown and stack count, and turns its collider on only when the
 * skill may be used. Callers push state through Init, OnUpdateSkillStatus, StartCoolTime and the
 * enable and block methods, each ending in Refresh, which recomputes usability from three flags.
 * Update counts the cooldown down each frame and refreshes once it runs out.
 */
using UnityEngine;

public class SkillButton : MonoBehaviour
{
    private UISprite icon;
    private UILabel nameLabel;
    private UISprite cooltimeSprite;
    private UILabel cooltimeLabel;
    private UILabel stackLabel;
    private GameObject blockObj;
    private Collider2D buttonCollider;

    private CharacterSkillContext.Status status = CharacterSkillContext.Status.Disable;
    private bool isEnable = true;
    private bool isBlocked = false;

    /// <summary>
    /// Absolute Time.time at which the cooldown ends; 0 means no cooldown is running.
    /// </summary>
    private float endCooltime;
    private float initCooltime;

    private void Awake()
    {
        icon = GameUtil.Bind<UISprite>(transform, "Spr_Icon");
        nameLabel = GameUtil.Bind<UILabel>(transform, "Label_Name");
        cooltimeSprite = GameUtil.Bind<UISprite>(transform, "Spr_Cooltime");
        cooltimeLabel = GameUtil.Bind<UILabel>(transform, "Label_Cooltime");
        stackLabel = GameUtil.Bind<UILabel>(transform, "Label_Stack");
        blockObj = GameUtil.Bind<Transform>(transform, "Spr_Block").gameObject;
        buttonCollider = GetComponent<Collider2D>();

        cooltimeSprite.fillAmount = 0;
        cooltimeLabel.text = string.Empty;
        stackLabel.text = string.Empty;
        blockObj.SetActive(false);
    }

    private void Update()
    {
        if (endCooltime <= 0)
        {
            return;
        }

        float remain = endCooltime - Time.time;
        if (remain <= 0)
        {
            endCooltime = 0;
            cooltimeSprite.fillAmount = 0;
            cooltimeLabel.text = string.Empty;
            Refresh();
            return;
        }

        // Fill is remaining time over full length: with initCooltime 10 and 3.4 s left it is 0.34,
        // and the label shows 4 because seconds round up.
        cooltimeSprite.fillAmount = initCooltime > 0 ? Mathf.Clamp01(remain / initCooltime) : 1;
        cooltimeLabel.text = Mathf.CeilToInt(remain).ToString();
    }

    /// <summary>
    /// Needs Awake to have bound the widgets first.
    /// </summary>
    public void Init(CharacterSkillContext ctx)
    {
        icon.spriteName = ctx.skillData.GetIconSprite();
        nameLabel.text = ctx.skillData.GetName();
        OnUpdateSkillStatus(ctx.status);
    }

    public void OnChangeSkillButton(string name, string iconName)
    {
        nameLabel.text = name;
        icon.spriteName = iconName;
    }

    public void OnUpdateSkillStatus(CharacterSkillContext.Status status)
    {
        this.status = status;
        Refresh();
    }

    public void StartCoolTime(float cooltime, float initCooltime, int stack, int maxStack, StackType stackType)
    {
        // Without a positive initial length the current cooldown is used, so the fill starts full.
        this.initCooltime = initCooltime > 0 ? initCooltime : cooltime;

        if (cooltime > 0)
        {
            endCooltime = Time.time + cooltime;
        }
        else
        {
            // A zero or negative cooldown clears any running countdown at once.
            endCooltime = 0;
            cooltimeSprite.fillAmount = 0;
            cooltimeLabel.text = string.Empty;
        }

        // A label such as "2/3" appears only for stacking skills with a positive maximum.
        if (stackType != StackType.NONE && maxStack > 0)
        {
            stackLabel.text = string.Format("{0}/{1}", stack, maxStack);
        }
        else
        {
            stackLabel.text = string.Empty;
        }

        Refresh();
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void EnableButton(bool enable)
    {
        isEnable = enable;
        Refresh();
    }

    public void SetBlockButton()
    {
        isBlocked = true;
        blockObj.SetActive(true);
        Refresh();
    }

    public void SetEnableButton()
    {
        isBlocked = false;
        blockObj.SetActive(false);
        Refresh();
    }

    private void Refresh()
    {
        // Needs the button enabled and unblocked and a status of Enable or RemainStack; otherwise
        // the collider is off and the icon is grayed. A running cooldown plays no part in this
        // check.
        bool usable = isEnable && !isBlocked &&
            (status == CharacterSkillContext.Status.Enable || status == CharacterSkillContext.Status.RemainStack);

        buttonCollider.enabled = usable;
        icon.GrayScale(!usable);
    }
}
