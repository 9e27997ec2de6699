/*
 * Drives one on-screen event notice. The constructor binds the icon and label, makes sure the root
 * has a DelegateQueueControl, and hides it. Showing an event sets an icon named after the event
 * type and a localized description. The root then slides in from 100 units left while fading in,
 * and exit and hide steps are queued. MoveExit drops whatever is queued and starts the exit at
 * once.
 */
using UnityEngine;

public class EventEffectUI
{
    private const float SHOW_TIME = 0.2f;
    private const float STAY_TIME = 2.5f;
    private const float EXIT_TIME = 0.2f;
    private const float MOVE_X = 100f;

    private GameObject root;
    private int index;
    private UISprite icon;
    private UILabel desc;
    private DelegateQueueControl step;

    public EventEffectUI(GameObject root, int index)
    {
        this.root = root;
        this.index = index;

        icon = GameUtil.Bind<UISprite>(root.transform, "Spr_Icon");
        desc = GameUtil.Bind<UILabel>(root.transform, "Label_Desc");

        // The DelegateQueueControl is reused when already on the root, so building a second
        // EventEffectUI for the same object does not add a second queue.
        step = root.GetComponent<DelegateQueueControl>();
        if (step == null)
        {
            step = root.AddComponent<DelegateQueueControl>();
        }

        root.SetActive(false);
    }

    public DelegateQueueControl GetEventEffectStep()
    {
        return step;
    }

    public GameObject GetGameObject()
    {
        return root;
    }

    public void SetActive(bool active)
    {
        root.SetActive(active);
    }

    public void SetEventEffectTypeAndShowEffect(EventEffectData data, Vector2 pos)
    {
        // The event type number is padded to two digits, so type 3 selects
        // "Ingame_EventEffect_Icon_03".
        icon.spriteName = string.Format("Ingame_EventEffect_Icon_{0:00}", (int)data.GetEventType());
        desc.text = GetDesc(data);

        EffectControl.Play_LocalPosition_From_To(root, SHOW_TIME, new Vector3(pos.x - MOVE_X, pos.y), new Vector3(pos.x, pos.y));
        EffectControl.Play_Alpha_From_To(root, SHOW_TIME, 0, 1);

        // Exit is queued with 0.2 + 2.5 = 2.7 s, covering the slide-in plus the stay. Hide is
        // queued with 0.2 s, matching the exit tween's length.
        step.addEntry(SHOW_TIME + STAY_TIME, Exit);
        step.addEntry(EXIT_TIME, Hide);
        step.EnqueByTimeTable();
    }

    public void MoveExit()
    {
        // Pending steps are stopped and cleared first, so the earlier Exit and Hide do not run a
        // second time after this early exit.
        step.StopAllCoroutines();
        step.ClearQueue();
        step.IsEndExcute = true;

        Exit();

        step.addEntry(EXIT_TIME, Hide);
        step.EnqueByTimeTable();
    }

    private void Exit()
    {
        Vector3 pos = root.transform.localPosition;
        // Exit starts from the current position and alpha, so it works whether or not the slide-in
        // has finished.
        EffectControl.Play_LocalPosition_From_To(root, EXIT_TIME, pos, new Vector3(pos.x - MOVE_X, pos.y));
        EffectControl.Play_Alpha(root, EXIT_TIME, 0);
    }

    private void Hide()
    {
        // The text is cleared as well as the root being hidden, so a reused notice does not
        // briefly show old text.
        desc.text = string.Empty;
        root.SetActive(false);
    }

    private string GetDesc(EventEffectData data)
    {
        // Picks a localized template by event type. {0} is the nickname, {1} the damage and {2}
        // the skill or item-skill name. Templates with a nickname go through Korean.ReplaceJosa
        // after formatting. Types not listed give an empty description.
        switch (data.GetEventType())
        {
            case EventEffectType.ATTACKED:
                return Korean.ReplaceJosa(string.Format(LocalizationDB.Dynamic("{0}에게 공격당했다! {1}"), data.GetNickName(), data.GetDamage()));
            case EventEffectType.ATTACKED_CRITICAL:
                return Korean.ReplaceJosa(string.Format(LocalizationDB.Dynamic("{0}의 치명타! {1}"), data.GetNickName(), data.GetDamage()));
            case EventEffectType.ATTACKED_SKILL:
                return Korean.ReplaceJosa(string.Format(LocalizationDB.Dynamic("{0}의 {2}! {1}"), data.GetNickName(), data.GetDamage(), data.GetSkillName()));
            case EventEffectType.ATTACKED_ITEMSKILL:
                return Korean.ReplaceJosa(string.Format(LocalizationDB.Dynamic("{0}의 {2}! {1}"), data.GetNickName(), data.GetDamage(), data.GetItemSkillName()));
            case EventEffectType.INJURY:
                return LocalizationDB.Dynamic("부상을 당했다!");
            case EventEffectType.BROKEN_WEAPON:
                return LocalizationDB.Dynamic("상대의 무기가 부서졌다!");
            case EventEffectType.HALF_BROKEN_WEAPON:
                return LocalizationDB.Dynamic("상대의 무기가 반파되었다!");
            case EventEffectType.ANYONE_DIE:
                return Korean.ReplaceJosa(string.Format(LocalizationDB.Dynamic("{0}이(가) 사망했다"), data.GetNickName()));
            case EventEffectType.NOISY:
                return LocalizationDB.Dynamic("어디선가 소음이 들린다");
            case EventEffectType.SCREAM:
                return LocalizationDB.Dynamic("어디선가 비명이 들린다");
            case EventEffectType.GUN_SHOT_SOUND:
                return LocalizationDB.Dynamic("어디선가 총소리가 들린다");
            case EventEffectType.BAN_MAP_SIREN:
                return LocalizationDB.Dynamic("금지구역 사이렌이 울린다");
            default:
                return string.Empty;
        }
    }
}
