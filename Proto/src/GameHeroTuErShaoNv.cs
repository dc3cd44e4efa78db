/*
 * Drives one hero's Spine model through its battle states and passes its attack on to a target
 * model by an arcing projectile. SetInfo registers six Spine event handlers on Helper, and the
 * animation's named events then move control. End events of appear, leisure and hit return to
 * Standby, while attack_effect launches the projectile and attack_end lets AttackRun finish.
 * OnDisable removes the handlers, and only a new SetInfo adds them again.
 */
using System.Collections;
using Proto;
using Spine;
using UnityEngine;

public class GameHeroTuErShaoNv : GameHeroBase
{
    bool AttackFinish = true;
    Coroutine AttackLive;
    Coroutine HitLive;
    /// <summary>
    /// Holds the untinted material while a flash runs, so an overlapping flash copies from it
    /// instead of from a tinted copy.
    /// </summary>
    Material FlashOriginalMat;

    private void OnDisable()
    {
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
    /// Every finished state ends here. It stops any attack coroutine, restarts the idle count with
    /// a fresh LeisureRule and loops standby.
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
        // A new Attack cancels the previous AttackRun before overwriting Target and its flags, so
        // one sequence runs at a time.
        if (AttackLive != null) { StopCoroutine(AttackLive); AttackLive = null; }

        Target = targetItem; TargetIsBoss = isBoss; TargetWillDeath = willKill;
        AttackLive = StartCoroutine(AttackRun());
    }
    /// <summary>
    /// Polls AttackFinish once per fixed step. attack_end sets it, and then the model returns to
    /// Standby.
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
    /// The projectile prefab loads asynchronously and then arcs from AttackPoint to the target's
    /// HitPoint through SetParabola. A null asset spawns nothing and leaves AttackStep unchanged.
    /// </summary>
    void Parabola()
    {
        var origin = transform.Find("AttackPoint");
        var target = Target.GetModel().transform.Find("HitPoint");

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.hero", $"Assets/Effect/Hero/Attack/hero_{SkinConfig.Id}_shoot.prefab", (o) =>
        {
            if (o != null)
            {
                var b = Instantiate(o, origin);
                b.transform.localPosition = Vector3.zero; b.transform.localScale = Vector3.one; b.transform.eulerAngles = Vector3.zero;
                b.GetComponent<ShootEffectHelper>().SetParabola(origin, target, 1f, 720, null, null, (helper) =>
                {
                    // With SkinConfig.AttackStep = 2, the first landing sends Hit(false) and the
                    // second sends Hit(true), the final blow that may kill. Target and flags are
                    // read at landing time.
                    AttackStep++;
                    Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.hero", $"Assets/Effect/Hero/Hit/hero_{SkinConfig.Id}_hit.prefab", Target.GetModel().transform.Find("HitPoint"));

                    if (AttackStep < SkinConfig.AttackStep)
                    {
                        // The target's component type follows TargetIsBoss: GameBossBase for a
                        // boss, GameHeroBase otherwise.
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
    /// Only a final blow that kills plays Death. Every other blow plays Hit, and IsFinal later
    /// gates the HP pop at hit_effect.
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
    /// Tints a material copy by lerping _AddColor from white to opaque black over 0.1 s of fixed
    /// steps. After that it puts the original back and destroys the copy.
    /// </summary>
    IEnumerator FlashRun()
    {
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }

        Material originalMat = FlashOriginalMat != null ? FlashOriginalMat : Ske.material;
        FlashOriginalMat = originalMat;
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
        // If a newer flash has replaced the material meanwhile, this one leaves it and the stored
        // original alone and only destroys its own copy.
        if (Ske.material == flashMat)
        {
            Ske.material = originalMat;
            FlashOriginalMat = null;
        }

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
    /// Counts finished standby loops. When the count equals LeisureRule, for example on the fourth
    /// loop with a rule of 4, it resets, draws a new rule and plays Leisure.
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
            // The launch effect is parented to the model's root transform, while the projectile
            // starts from AttackPoint.
            Helper.CreateEffect("effect.hero", $"Assets/Effect/Hero/Attack/hero_{SkinConfig.Id}_attack.prefab", transform);

            Parabola();
        }
        else if (e.Data.Name == "attack_end")
        {
            AttackFinish = true;
        }
    }
    /// <summary>
    /// hit_start starts the flash, hit_effect pops HP only on the final blow, and hit_end returns
    /// to Standby.
    /// </summary>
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
    /// Only death_effect acts by popping HP. The model stays in its death animation.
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
