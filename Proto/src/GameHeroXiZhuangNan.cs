/*
 * Drives one hero's Spine model through its battle states and fires a straight projectile at a
 * target model. SetInfo registers six Spine event handlers on Helper, and named animation events
 * then steer the states. End events of appear, leisure and hit return to Standby, standby loops
 * count toward Leisure, and attack events fire the shot and end AttackRun. The landing calls the
 * target's Hit, and its handlers flash the skeleton and pop HP.
 */
using System.Collections;
using Proto;
using Spine;
using UnityEngine;

public class GameHeroXiZhuangNan : GameHeroBase
{
    bool AttackFinish = true;
    Coroutine AttackLive;
    Coroutine HitLive;
    /// <summary>
    /// Keeps the untinted skeleton material while a flash runs, so overlapping flashes copy and
    /// restore the real one.
    /// </summary>
    Material FlashOriginal;

    private void OnDisable()
    {
        Helper.RemoveEventTrigger(OnAppearStateCallback);
        Helper.RemoveEventTrigger(OnStandbyStateCallback);
        Helper.RemoveEventTrigger(OnLeisureStateCallback);
        Helper.RemoveEventTrigger(OnAttackStateCallback);
        Helper.RemoveEventTrigger(OnHitStateCallback);
        Helper.RemoveEventTrigger(OnDeathStateCallback);
    }

    /// <summary>
    /// Must run before any state is played, because only the handlers added here advance the
    /// states. OnDisable removes them, and nothing but another SetInfo adds them back.
    /// </summary>
    public override void SetInfo(PlayerInfo info, bool isRight)
    {
        base.SetInfo(info, isRight);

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
    /// Shared return point that stops any attack coroutine, resets LeisureStep, draws a new
    /// LeisureRule and loops the standby animation.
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
    /// <summary>
    /// Cancels any earlier AttackRun before overwriting Target and its flags, so only one attack
    /// sequence is live.
    /// </summary>
    public override void Attack(GameHeroItem targetItem, bool isBoss, bool willKill)
    {
        if (AttackLive != null) { StopCoroutine(AttackLive); AttackLive = null; }

        Target = targetItem; TargetIsBoss = isBoss; TargetWillDeath = willKill;
        AttackLive = StartCoroutine(AttackRun());
    }
    /// <summary>
    /// Resets AttackStep, plays the attack once and waits a fixed step at a time until attack_end
    /// sets AttackFinish.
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
    /// Loads the shot asynchronously, so Target and AttackStep are read when it lands. A null asset
    /// fires nothing and AttackStep never reaches the final count.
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
                    // With SkinConfig.AttackStep = 3, landings one and two send Hit(false) and
                    // landing three sends Hit(true), the only blow that can kill.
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
    /// A final killing blow plays Death, and any other blow plays Hit. IsFinal decides whether
    /// hit_effect later pops HP.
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
    /// <summary>
    /// Lerps _AddColor on a material copy from white to opaque black over 0.1 s of fixed steps,
    /// then ends on black.
    /// </summary>
    IEnumerator FlashRun()
    {
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }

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
        // Restores only if no newer flash has swapped the material in the meantime. Otherwise the
        // newer flash keeps its copy and the stored original.
        if (Ske.material == flashMat) { Ske.material = originalMat; FlashOriginal = null; }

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
    /// Each standby_end adds one. Reaching LeisureRule resets the count, picks a new rule and plays
    /// Leisure once.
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
            // This hero has no separate launch effect, so the shot is the only thing spawned.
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
    /// Only death_effect acts by popping HP. No handler leaves the death state.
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
