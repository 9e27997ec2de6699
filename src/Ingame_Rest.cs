/*
 * Runs a rest panel that offers three recovery actions: stamina recovery, health recovery and
 * injury treatment. It starts the chosen one as a timed cast. On open it loads the per-second
 * health and stamina rates and the treatment time, either from the socket's rest information or,
 * with no socket, from the field defaults, and the setters write them into the three box labels. A
 * button's option number picks the casting type. StartRest turns that type into a duration from
 * the player's missing health or stamina and hands it to CastingUI, going through the socket first
 * when one exists.
 */
using DG.Tweening;
using UnityEngine;
using BlackSurvival.Model;

public class Ingame_Rest : Ingame_Panel<Ingame_Rest> {

    private UILabel lbTitle;
    private UILabel lbHealth;
    private UILabel lbStamina;
    private UILabel lbInjury;

    /// <summary>
    /// Defaults used only when no socket is present; InitRest overwrites all three with whatever
    /// RestResult carries.
    /// </summary>
    private float healthTic = 2f;
    private float staminaTic = 3f;
    private float cureTime = 15f;

    /// <summary>
    /// Box_01 is the stamina box, Box_02 health and Box_03 injury; a missing child path makes Find
    /// return null and GetComponent throw.
    /// </summary>
    protected override void _Awake() {
        this.SetOption(Options.Closable);
        this.lbTitle = base.transform.Find("TitleLabel").GetComponent<UILabel>();    
        this.lbStamina = base.transform.Find("Box_01/Label").GetComponent<UILabel>();
        this.lbHealth = base.transform.Find("Box_02/Label").GetComponent<UILabel>();
        this.lbInjury = base.transform.Find("Box_03/Label").GetComponent<UILabel>();
    }

    protected override void OnOpen() {
        lbTitle.text = LocalizationDB.Dynamic("휴식이 필요해...");
        if(Ingame_Socket.Instance != null)
        {
            // The reply is asynchronous, so the box labels keep their previous text until the
            // callback runs InitRest.
            Ingame_Socket.Instance.GetRestInfomation(delegate (RestResult restData) {
                InitRest(restData);
            });
        } else {
            InitRest(new RestResult()
            {
                healthTic = healthTic,
                staminaTic = staminaTic,
                cureTime = cureTime
            });
        }
    }

    public void Vibration(string _Text) {
        // Only a fully visible panel reacts: the title turns red and the panel shakes for 0.5 s
        // with strength 5, vibrato 10 and randomness 90.
        if (this.getAlpha() == 1)
        {
            lbTitle.text = string.Format("[FF0000]{0}[-]", _Text);
            transform.DOShakePosition(0.5f, 5f, 10, 90f);
        }
    }

    public void OnClickStartRest(ButtonProperty property) {
        // Option 1 is stamina, 2 is health, 3 is injury treatment; any other number becomes NONE,
        // which StartRest logs and ignores.
        switch (property.optionNumber) {
            case 1:
                this.StartRest(CastingType.ST_CURE);
                break;
            case 2:
                this.StartRest(CastingType.HP_CURE);
                break;
            case 3:
                this.StartRest(CastingType.BANDAGE);
                break;
            default:
                this.StartRest(CastingType.NONE);
                break;
        }
    }

    public void StartRest(CastingType restType) {
        ArchLogger.Debug("[START REST] = " + restType);
        float castingDuration = 0;        
        // Health and stamina durations depend on how much is missing, while treatment always lasts
        // the fixed cure time.
        switch (restType) {
            case CastingType.ST_CURE:
                castingDuration = GetRestRemainTime(restType, GetStaminaTick());
                break;
            case CastingType.HP_CURE:
                castingDuration = GetRestRemainTime(restType, GetHealthTick());
                break;
            case CastingType.BANDAGE:
                castingDuration = GetCureTime();                
                break;
            default:
                ArchLogger.Warning("[Ingame_Rest.OnClickStartRest] catingType is not rest");
                return;
        }

        // A second rest while one is already running only writes a message to the action log.
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus() == false) {
            if (Ingame_Socket.Instance != null) {           
                // With a socket, the UI changes wait for the server's acknowledgement, and only
                // this path fires the rest animation trigger.
                Ingame_Socket.Instance.StartRest(restType, () => {
                    MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
                    MonoBehaviourInstance<CastingUI>.inst.ShowUI(restType, castingDuration, null, null);
                    Ingame.inst.eventManager.AnimationSetTrigger("rest");
                });
            } else {
                MonoBehaviourInstance<CastingUI>.inst.ShowUI(restType, castingDuration, null, null);
                MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
            }
        } else {
            Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, LocalizationDB.Dynamic("이미회복중이야!"), string.Empty);
        }
    }

    /// <summary>
    /// Rounds missing amount over per-second tick up to whole seconds; for example stamina 45 of
    /// 100 with tick 3 gives ceil(55 / 3) = 19, and a full bar gives 0.
    /// </summary>
    private int GetRestRemainTime(CastingType type, float tick)
    {
        float currValue = 0f;
        float maxValue = 0f;
        switch (type)
        {
            case CastingType.HP_CURE:
                currValue = Ingame.inst.player.GetHealth();
                maxValue = Ingame.inst.player.GetMaxHealth();
                break;
            case CastingType.ST_CURE:
                currValue = Ingame.inst.player.GetStamina();
                maxValue = Ingame.inst.player.GetMaxStamina();
                break;
            default:
                return 0;
        }
        return Mathf.CeilToInt((maxValue - currValue) / tick);
    }

    /// <summary>
    /// Each setter both stores its value and redraws its label, so later Get calls return the
    /// server's numbers.
    /// </summary>
    private void InitRest(RestResult restData)
    {
        this.SetHealTic(restData.healthTic);
        this.SetStaminaTic(restData.staminaTic);
        this.SetCureTime(restData.cureTime);
    }

    private void SetHealTic(float tic)
    {
        this.healthTic = tic;
        lbHealth.text = LocalizationDB.StringFormat("[38FF29]체력을 회복한다[-]\\n1초마다 [38FF29]{0}[-]회복", healthTic);
    }


    private void SetStaminaTic(float tic)
    {
        this.staminaTic = tic;
        lbStamina.text = LocalizationDB.StringFormat("[1BD9F3]스테미너를 회복한다[-]\\n1초마다  [1BD9F3]{0}[-]회복", staminaTic);
    }

    private void SetCureTime(float time)
    {
        this.cureTime = time;
        lbInjury.text = LocalizationDB.StringFormat("[D973ED]{0}초에 걸쳐 부상을 치료한다[-]", cureTime);
    }

    public float GetCureTime()
    {
        return cureTime;
    }

    public float GetHealthTick()
    {
        return healthTic;
    }

    public float GetStaminaTick()
    {
        return staminaTic;
    }
}
