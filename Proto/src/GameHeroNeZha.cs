/*
 * Drives one hero's Spine model through its battle states and passes its attack on to a target
 * model. SetInfo registers six Spine event handlers on Helper, and from then on named animation
 * events move control. appear_end, leisure_end and hit_end return to Standby, and repeated standby
 * loops lead to an idle Leisure. attack_effect fires a projectile, and attack_end releases the
 * AttackRun coroutine. When the projectile lands, it calls Hit on the target, whose own handlers
 * flash its skeleton and pop HP.
 */
using System.Collections;
using Proto;
using Spine;
using UnityEngine;

public class GameHeroNeZha : GameHeroBase
{
    bool AttackFinish = true;
    Coroutine AttackLive;
    Coroutine HitLive;
    Material FlashOriginal;
    /// <summary>
    /// Starts false, so an OnEnable that comes before any OnDisable adds nothing, and SetInfo's
    /// registration stays the only one.
    /// </summary>
    bool TriggersRemoved;

    private void OnEnable()
    {
        // Puts back the triggers taken off in OnDisable when the model is shown again.
        if (!TriggersRemoved) return;
        TriggersRemoved = false;
        Helper.AddEventTrigger(OnAppearStateCallback);
        Helper.AddEventTrigger(OnStandbyStateCallback);
        Helper.AddEventTrigger(OnLeisureStateCallback);
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnHitStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    private void OnDisable()
    {
        TriggersRemoved = true;
        Helper.RemoveEventTrigger(OnAppearStateCallback);
        Helper.RemoveEventTrigger(OnStandbyStateCallback);
        Helper.RemoveEventTrigger(OnLeisureStateCallback);
        Helper.RemoveEventTrigger(OnAttackStateCallback);
        Helper.RemoveEventTrigger(OnHitStateCallback);
        Helper.RemoveEventTrigger(OnDeathStateCallback);
    }

    public override void SetInfo(PlayerInfo info, bool isRight)
    {
        base.SetInfo(info, isRight);
        // Clearing the flag here stops a following OnEnable from registering the handlers a second
        // time.
        TriggersRemoved = false;

        Helper.AddEventTrigger(OnAppearStateCallback);
        Helper.AddEventTrigger(OnStandbyStateCallback);
        Helper.AddEventTrigger(OnLeisureStateCallback);
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnHitStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    public override void Appear()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Appear, false);
    }
    /// <summary>
    /// Common resting point that stops any running attack coroutine, restarts the idle count with a
    /// fresh random LeisureRule and loops the standby animation.
    /// </summary>
    public override void Standby()
    {
        if (AttackLive != null) { StopCoroutine(AttackLive); AttackLive = null; }
        if (HitLive != null) { StopCoroutine(HitLive); HitLive = null; }
        LeisureStep = 0; LeisureRule = RandomLeisureRule(); Helper.PlayHeroState(SpineHelper.EHeroState.Standby, true);
    }
    public override void Leisure()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Leisure, false);
    }
    public override void Attack(GameHeroItem targetItem, bool isBoss, bool willKill)
    {
        // Only one attack sequence runs at a time, so a new Attack cancels the previous AttackRun
        // before overwriting Target and its flags.
        if (AttackLive != null) { StopCoroutine(AttackLive); AttackLive = null; }

        Target = targetItem; TargetIsBoss = isBoss; TargetWillDeath = willKill;
        AttackLive = StartCoroutine(AttackRun());
    }
    /// <summary>
    /// Plays the attack animation once and waits one fixed step at a time until the attack_end
    /// event sets AttackFinish, then returns to Standby.
    /// </summary>
    IEnumerator AttackRun()
    {
        var next = new WaitForFixedUpdate();

        AttackFinish = false;
        AttackStep = 0;
        Helper.PlayHeroState(SpineHelper.EHeroState.Attack, false);
        while (!AttackFinish) yield return next;

        Standby(); AttackLive = null;
    }
    /// <summary>
    /// The prefab loads asynchronously, so Target, AttackStep and the flags are read when the
    /// projectile lands, not when it is fired. A null asset spawns nothing and does not advance
    /// AttackStep.
    /// </summary>
    void Shoot()
    {
        var origin = transform.Find("AttackPoint");
        var target = Target.GetModel().transform.Find("HitPoint");

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.hero", $"Assets/Effect/Hero/Attack/hero_{SkinConfig.Id}_shoot.prefab", (o) =>
        {
            if (o != null)
            {
                var b = Instantiate(o, origin);
                b.transform.localPosition = Vector3.zero; b.transform.localScale = Vector3.one; b.transform.eulerAngles = Vector3.zero;
                b.GetComponent<ShootEffectHelper>().SetShoot(origin, target, null, null, (helper) =>
                {
                    // Each landing counts one step. With SkinConfig.AttackStep = 3, the first two
                    // landings send Hit(false) and the third sends Hit(true), the final blow that
                    // may kill.
                    AttackStep++;
                    Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.hero", $"Assets/Effect/Hero/Hit/hero_{SkinConfig.Id}_hit.prefab", Target.GetModel().transform.Find("HitPoint"));

                    if (AttackStep < SkinConfig.AttackStep)
                    {
                        if (TargetIsBoss) Target.GetModel().GetComponent<GameBossBase>().Hit(false, TargetWillDeath);
                        else Target.GetModel().GetComponent<GameHeroBase>().Hit(false, TargetWillDeath);
                    }
                    else
                    {
                        if (TargetIsBoss) Target.GetModel().GetComponent<GameBossBase>().Hit(true, TargetWillDeath);
                        else Target.GetModel().GetComponent<GameHeroBase>().Hit(true, TargetWillDeath);
                    }

                    Destroy(helper.gameObject);
                });
            }
        });
    }
    /// <summary>
    /// A final blow that kills plays Death instead of Hit. IsFinal, stored here, later decides
    /// whether hit_effect pops HP.
    /// </summary>
    public override void Hit(bool isFinal, bool willDeath)
    {
        IsFinal = isFinal;
        IsDeath = willDeath;

        //　最终击

        if (!IsFinal)
        {
            Helper.PlayHeroState(SpineHelper.EHeroState.Hit, false);
        }
        else if (IsDeath)
        {
            Death();
        }
        else
        {
            Helper.PlayHeroState(SpineHelper.EHeroState.Hit, false);
        }
    }
    IEnumerator FlashRun()
    {
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }

        // If another flash is still running, FlashOriginal already holds the untinted material.
        // This flash then copies and restores that material rather than the other flash's tinted
        // copy.
        Material originalMat = FlashOriginal != null ? FlashOriginal : Ske.material;
        FlashOriginal = originalMat;
        Material flashMat = new Material(originalMat);
        Ske.material = flashMat;

        float totalDuration = 0.1f;
        float elapsedTime = 0f;

        Color tintColor = Color.white;
        flashMat.SetColor("_AddColor", tintColor);

        var next = new WaitForFixedUpdate();

        while (elapsedTime < totalDuration)
        {
            float t = elapsedTime / totalDuration;
            tintColor = Color.Lerp(Color.white, new Color(0, 0, 0, 1), t);
            flashMat.SetColor("_AddColor", tintColor);

            elapsedTime += Time.fixedDeltaTime;
            yield return next;
        }

        flashMat.SetColor("_AddColor", new Color(0, 0, 0, 1));
        Ske.material = originalMat;
        FlashOriginal = null;

        Destroy(flashMat);
    }
    public override void Death()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Death, false);
    }

    public override void Fail()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Fail, true);
    }

    public override void Win()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Win, true);
    }

    void OnAppearStateCallback(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "appear_end") Standby();
    }
    /// <summary>
    /// Counts finished standby loops. With LeisureRule = 3, the third standby_end resets the count,
    /// draws a new rule and plays Leisure once.
    /// </summary>
    void OnStandbyStateCallback(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "standby_end")
        {
            LeisureStep++;

            if (LeisureStep == LeisureRule)
            {
                LeisureStep = 0; LeisureRule = RandomLeisureRule(); Leisure();
            }
        }
    }
    void OnLeisureStateCallback(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "leisure_end") Standby();
    }
    void OnAttackStateCallback(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "attack_start")
        {

        }
        else if (e.Data.Name == "attack_effect")
        {
            Helper.CreateEffect("effect.hero", $"Assets/Effect/Hero/Attack/hero_{SkinConfig.Id}_attack.prefab", transform.Find("AttackPoint"));
            Shoot();
        }
        else if (e.Data.Name == "attack_end")
        {
            AttackFinish = true;
        }
    }
    void OnHitStateCallback(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "hit_start")
        {
            StartCoroutine(FlashRun());
        }
        else if (e.Data.Name == "hit_effect")
        {
            if (IsFinal)
                Self.PopHP();
        }
        else if (e.Data.Name == "hit_end")
        {
            Standby();
        }
    }
    /// <summary>
    /// Only death_effect acts. Nothing here returns the model to Standby after a death.
    /// </summary>
    void OnDeathStateCallback(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "death_start")
        {
        }
        else if (e.Data.Name == "death_effect")
        {
            Self.PopHP();
        }
        else if (e.Data.Name == "death_end")
        {

        }
    }

}
