/*
 * Drives a single sliding banner for observer events: a death, a gunshot, an alarm, noise, a
 * scream, a hit or a critical hit. Init must run first to bind the child widgets. Every Show
 * method calls Reset, turns on the parts it needs and sets the localized label, and most also play
 * a sprite animation and a sound. Each one ends with Move, which slides the banner in, holds it
 * and slides it out. Reset kills running tweens and snaps the banner back off screen, so a new
 * event interrupts one still on display.
 */
using UnityEngine;
using DG.Tweening;

using BlackSurvival.Model;

public class ObserverEventEffect : MonoBehaviour
{
    private UITexture characterSprite;

    private UISprite effectAdd;
    private UISprite effectSiren;

    private UILabel label;

    private UISpriteAnimation effectAddAnim;

    private UILabel damage;
    private GameObject miss;

    /// <summary>
    /// The child paths are fixed. The Reset at the end leaves the banner off screen with blank
    /// damage text.
    /// </summary>
    public void Init()
    {
        characterSprite = GameUtil.Bind<UITexture>(transform, "SpriteMain");

        effectAdd = GameUtil.Bind<UISprite>(transform, "SpriteAdd");
        effectSiren = GameUtil.Bind<UISprite>(transform, "SpriteAdd_Siren");

        label = GameUtil.Bind<UILabel>(transform, "LabelBack/Label");
        effectAddAnim = effectAdd.GetComponent<UISpriteAnimation>();

        damage = GameUtil.Bind<UILabel>(transform, "Damage");
        miss = transform.Find("Miss").gameObject;

        Reset();
    }

    /// <summary>
    /// The murder blood animation plays once, and the victim's name is formatted into the localized
    /// label text.
    /// </summary>
    public void ShowDead(Texture2D skinSprite, string name_text)
    {
        Reset();

        characterSprite.gameObject.SetActive(true);

        effectAdd.gameObject.SetActive(true);
        effectSiren.gameObject.SetActive(false);

        characterSprite.mainTexture = skinSprite;
        label.text = string.Format(LocalizationDB.Dynamic("누군가살해되었다"), name_text);
        
        effectAddAnim.namePrefix = "Fx_Event_Murder_Blood_";
        effectAddAnim.loop = false;
        effectAddAnim.Play();

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.EFFECT_DEAD);
        Move();
    }

    /// <summary>
    /// Hides the character picture and plays the gunfire animation once.
    /// </summary>
    public void ShowGunSound()
    {
        Reset();

        characterSprite.gameObject.SetActive(false);
        effectSiren.gameObject.SetActive(false);

        effectAdd.gameObject.SetActive(true);

        effectAddAnim.loop = false;
        effectAddAnim.namePrefix = "Fx_Event_Gunfire_Gun_";
        effectAddAnim.Play();

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.EFFECT_GUN);
        
        label.text = LocalizationDB.Dynamic("총소리가 들렸다");
        Move();
    }

    /// <summary>
    /// Shows only the siren sprite; no animation or sound is started here.
    /// </summary>
    public void ShowSiren()
    {
        Reset();
        
        characterSprite.gameObject.SetActive(false);
        effectAdd.gameObject.SetActive(false);
        effectSiren.gameObject.SetActive(true);

        label.text = LocalizationDB.Dynamic("금지구역 경보!");
        Move();
    }

    /// <summary>
    /// The noise animation loops until the next Show call changes it. ShowScream uses the same
    /// animation and sound and differs only in its label.
    /// </summary>
    public void ShowNoise()
    {
        Reset();
        
        characterSprite.gameObject.SetActive(false);
        effectSiren.gameObject.SetActive(false);
        effectAdd.gameObject.SetActive(true);

        effectAddAnim.loop = true;
        effectAddAnim.namePrefix = "Fx_Event_Pic_Noisy_";
        effectAddAnim.Play();

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.EFFECT_LOUD);

        label.text = LocalizationDB.Dynamic("소란스럽다");

        Move();
    }

    public void ShowScream()
    {
        Reset();

        characterSprite.gameObject.SetActive(false);
        effectSiren.gameObject.SetActive(false);
        effectAdd.gameObject.SetActive(true);

        effectAddAnim.loop = true;
        effectAddAnim.namePrefix = "Fx_Event_Pic_Noisy_";
        effectAddAnim.Play();

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.EFFECT_LOUD);

        label.text = LocalizationDB.Dynamic("비명소리가 난다");

        Move();
    }

    /// <summary>
    /// A damage of 0 or less hides the number and shows the miss marker instead. A positive value
    /// is drawn in bold and punched to twice its scale over 0.4 seconds. A non-empty skillName
    /// switches to the skill caption, which takes both the attacker name and the skill name.
    /// </summary>
    public void ShowHit(Texture2D skinSprite, string name_text , int damage , string skillName = "")
    {
        Reset();

        characterSprite.gameObject.SetActive(true);

        effectAdd.gameObject.SetActive(false);
        effectSiren.gameObject.SetActive(false);

        characterSprite.mainTexture = skinSprite;

        if (damage <= 0)
        {
            this.damage.text = string.Empty;
            miss.SetActive(true);
        }
        else
        {
            this.damage.text = string.Format("[b]{0}[/b]", damage);
            this.damage.transform.DOPunchScale(new Vector3(2f, 2f, 1f), 0.4f, 1, 1f).SetEase(Ease.InExpo);
        }

        if (string.IsNullOrEmpty(skillName))
        {
            label.text = string.Format(LocalizationDB.Dynamic("누구의공격"), name_text);
        }
        else
        {   //스킬을 쓰다
            label.text = string.Format(LocalizationDB.Dynamic("스킬로공격"), name_text, skillName);
        }

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.EFFECT_MET);
        Move();
    }

    /// <summary>
    /// Unlike ShowHit there is no miss case, so the number shows even when it is 0. The label then
    /// fades its alpha between 1 and 0 in ping-pong until Reset disables the tween.
    /// </summary>
    public void ShowHitCritical(Texture2D skinSprite, string name_text, int damage, string skillName = "")
    {
        Reset();

        characterSprite.gameObject.SetActive(true);

        effectAdd.gameObject.SetActive(false);
        effectSiren.gameObject.SetActive(false);

        characterSprite.mainTexture = skinSprite;

        this.damage.text = string.Format("[b]{0}[/b]", damage);
        this.damage.transform.DOPunchScale(new Vector3(2f, 2f, 1f), 0.4f, 1, 1f).SetEase(Ease.InExpo);

        if (string.IsNullOrEmpty(skillName))
        {
            label.text = string.Format(LocalizationDB.Dynamic("치명타입혔다"), name_text);
        }
        else
        {   //스킬을 쓰다
            label.text = string.Format(LocalizationDB.Dynamic("스킬로공격"), name_text, skillName);
        }


        EffectControl.Play_Alpha_From_To(label.gameObject, 0.2f, 1f, 0f, UITweener.Style.PingPong);
        
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.EFFECT_MET);
        Move();
    }

    /// <summary>
    /// Undoes anything a Show call leaves behind. It clears the damage text, hides the miss marker,
    /// stops label tweens such as the critical blink, restores full alpha, moves the banner to x =
    /// -250 and kills its transform tweens.
    /// </summary>
    public void Reset()
    {
        damage.text = string.Empty;
        if (miss.activeSelf)
        {
            miss.SetActive(false);
        }

        foreach (UITweener labelTween in label.GetComponents<UITweener>())
        {
            labelTween.enabled = false;
        }
        label.alpha = 1f;

        transform.localPosition = new Vector3(-250, transform.localPosition.y, 0);
        transform.DOKill();
    }

    /// <summary>
    /// The timeline runs 0.25 seconds sliding from x = -250 to 0, holds for 5 seconds, then takes
    /// 0.25 seconds back to -250, about 5.5 seconds in all. Only then is Observer_EffectUI's index
    /// reset. A Reset before the end kills these tweens, so ResetIndex is not called for the
    /// interrupted banner.
    /// </summary>
    private void Move()
    {
        transform.DOLocalMoveX(0, 0.25f).OnComplete(() =>
        {
            transform.DOLocalMoveX(-250, 0.25f).SetDelay(5).OnComplete(() =>
            {
                MonoBehaviourInstance<Observer_EffectUI>.Instance.ResetIndex();
            });
        });
    }
}
