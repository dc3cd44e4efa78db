/*
 * Controls one hero on the battlefield through Spine animation states and the named events they
 * raise. SetInfo registers six handlers with Helper, and OnDisable unregisters them. Those
 * handlers move the hero from Appear to a looping Standby, occasionally into Leisure, and back to
 * Standby after attacks and hits. Attack runs a coroutine that waits for attack_end; attack_start
 * spawns a cast effect and each attack_effect launches a projectile whose landing advances
 * AttackStep and calls Hit on the target. Hit picks the hit or death animation, and hit_start
 * triggers a brief white flash on the skeleton material.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameHeroYinFaShaoNv : GameHeroBase
{
    private bool AttackFinish = true; //攻击回合是否停止
    /// <summary>
    /// Running AttackRun coroutine, or null; Attack and Standby stop it through this handle.
    /// </summary>
    private Coroutine AttackLive;
    private Coroutine HitLive;
    /// <summary>
    /// Material shown before the current flash; a flash starting while another runs reuses it, so
    /// it copies the real original and not the earlier flash's copy.
    /// </summary>
    private Material FlashOriginalMat;

    /// <summary>
    /// Undoes the registrations made in SetInfo so a disabled hero ignores Spine events.
    /// </summary>
    private void OnDisable()
    {
        Helper.RemoveEventTrigger(OnAppearStateCallback);
        Helper.RemoveEventTrigger(OnStandbyStateCallback);
        Helper.RemoveEventTrigger(OnLeisureStateCallback);
        Helper.RemoveEventTrigger(OnAttackStateCallback);
        Helper.RemoveEventTrigger(OnHitStateCallback);
        Helper.RemoveEventTrigger(OnDeathStateCallback);
    }

    public override void SetInfo(Proto.PlayerInfo info, bool isRight)
    {
        base.SetInfo(info, isRight);

        // Every handler compares the event name itself, so each ignores the names meant for the
        // others.
        Helper.AddEventTrigger(OnAppearStateCallback);
        Helper.AddEventTrigger(OnStandbyStateCallback);
        Helper.AddEventTrigger(OnLeisureStateCallback);
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnHitStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    public override void Appear()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Appear);
    }

    public override void Standby()
    {
        // Stops a pending attack first so its coroutine cannot call Standby again once attack_end
        // arrives.
        if (AttackLive != null)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
        }
        if (HitLive != null)
        {
            StopCoroutine(HitLive);
            HitLive = null;
        }

        // Resets the idle counter and draws a new target count for the next Leisure.
        LeisureStep = 0;
        LeisureRule = RandomLeisureRule();
        Helper.PlayHeroState(SpineHelper.EHeroState.Standby, true);
    }

    public override void Leisure()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Leisure);
    }

    #region 攻击逻辑
    public override void Attack(GameHeroItem targetItem, bool isBoss, bool willKill)
    {
        // An attack that has not yet reached attack_end is cancelled by the new one.
        if (AttackLive != null)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
        }

        // Stored for Shoot and its landing callback, which read them only when a projectile lands.
        Target = targetItem;
        TargetIsBoss = isBoss;
        TargetWillDeath = willKill;
        AttackLive = StartCoroutine(AttackRun());
    }

    private IEnumerator AttackRun()
    {
        // Waits one fixed update at a time until the attack_end handler sets AttackFinish, then
        // returns to Standby.
        WaitForFixedUpdate next = new WaitForFixedUpdate();
        AttackFinish = false;
        // AttackStep restarts at zero for each attack and counts landings against
        // SkinConfig.AttackStep.
        AttackStep = 0;
        Helper.PlayHeroState(SpineHelper.EHeroState.Attack);
        while (!AttackFinish)
        {
            yield return next;
        }
        Standby();
        AttackLive = null;
    }

    private void Shoot()
    {
        // Called for each attack_effect event. The prefab path is built from SkinConfig.Id and
        // loaded asynchronously; a null result fires nothing and leaves AttackStep unchanged.
        Transform origin = transform.Find("AttackPoint");
        Transform target = Target.GetModel().transform.Find("HitPoint");
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.hero", $"Assets/Effect/Hero/Attack/hero_{SkinConfig.Id}_shoot.prefab", go =>
        {
            if (go != null)
            {
                // Attaches the projectile to AttackPoint with zero local position, unit scale and
                // zero world rotation.
                GameObject effect = GameObject.Instantiate(go, origin);
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localScale = Vector3.one;
                effect.transform.eulerAngles = Vector3.zero;

                // The callback given to SetShoot plays the hit effect on the target's HitPoint and
                // delivers damage, reading the target fields at that moment.
                effect.GetComponent<ShootEffectHelper>().SetShoot(origin, target, null, null, helper =>
                {
                    AttackStep++;
                    //播放敌人Hit特效
                    Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.hero", $"Assets/Effect/Hero/Hit/hero_{SkinConfig.Id}_hit.prefab", Target.GetModel().transform.Find("HitPoint"), null);
                    // Landings before the last send Hit(false, ...), the one reaching
                    // SkinConfig.AttackStep sends Hit(true, ...); with SkinConfig.AttackStep 2,
                    // landing 1 is non-final and landing 2 final. Boss targets use GameBossBase,
                    // others GameHeroBase.
                    if (AttackStep < SkinConfig.AttackStep)
                    {
                        if (TargetIsBoss)
                        {
                            Target.GetModel().GetComponent<GameBossBase>().Hit(false, TargetWillDeath);
                        }
                        else
                        {
                            Target.GetModel().GetComponent<GameHeroBase>().Hit(false, TargetWillDeath);
                        }
                    }
                    else
                    {
                        if (TargetIsBoss)
                        {
                            Target.GetModel().GetComponent<GameBossBase>().Hit(true, TargetWillDeath);
                        }
                        else
                        {
                            Target.GetModel().GetComponent<GameHeroBase>().Hit(true, TargetWillDeath);
                        }
                    }

                    // The projectile is removed after its hit is dealt.
                    GameObject.Destroy(helper.gameObject);
                });
            }
        });
    }
    #endregion

    #region 受击逻辑
    public override void Hit(bool isFinal, bool willDeath)
    {
        // OnHitStateCallback reads IsFinal later to decide whether to pop HP.
        IsFinal = isFinal;
        IsDeath = willDeath;
        // Even a fatal attack plays the hit animation on its earlier landings; Death is chosen
        // only on the final one.
        if (!IsFinal)
        {
            Helper.PlayHeroState(SpineHelper.EHeroState.Hit);
            return;
        }
        if (IsDeath)
        {
            Death();
        }
        else
        {
            Helper.PlayHeroState(SpineHelper.EHeroState.Hit);
        }
    }

    /// <summary>
    /// 受击的炫光
    /// </summary>
    /// <returns></returns>
    private IEnumerator FlashRun()
    {
        // Without a SkeletonGraphic there is nothing to flash, so it stops here.
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }

        // Takes the stored original if a flash is already running, otherwise the skeleton's
        // current material.
        Material originalMat = FlashOriginalMat != null ? FlashOriginalMat : Ske.material;
        FlashOriginalMat = originalMat;
        // A fresh copy carries the tint so the original material is never edited.
        Material flashMat = new Material(originalMat);
        Ske.material = flashMat;

        float totalDuration = 0.1f;
        float elapsedTime = 0f;
        Color endColor = Color.white;
        flashMat.SetColor("_AddColor", endColor);

        WaitForFixedUpdate next = new WaitForFixedUpdate();
        // Fades _AddColor from white to opaque black over 0.1 s; at a 0.02 s fixed step t is 0,
        // 0.2, 0.4, 0.6, 0.8, about five steps before black is set.
        while (elapsedTime < totalDuration)
        {
            float t = elapsedTime / totalDuration;
            endColor = Color.Lerp(Color.white, new Color(0f, 0f, 0f, 1f), t);
            flashMat.SetColor("_AddColor", endColor);
            elapsedTime += Time.fixedDeltaTime;
            yield return next;
        }
        flashMat.SetColor("_AddColor", new Color(0f, 0f, 0f, 1f));
        // Puts the original back without checking whether a newer flash's copy is showing, then
        // destroys this copy and clears the stored original.
        Ske.material = originalMat;
        Destroy(flashMat);
        FlashOriginalMat = null;
    }
    #endregion

    #region 死亡逻辑
    public override void Death()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Death);
    }
    #endregion

    #region 失败逻辑
    public override void Fail()
    {
        // Looping states such as Standby, Fail and Win pass true; one-shot states omit it.
        Helper.PlayHeroState(SpineHelper.EHeroState.Fail, true);
    }
    #endregion

    #region 胜利逻辑
    public override void Win()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Win, true);
    }
    #endregion

    #region Spine监听回调
    private void OnAppearStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "appear_end")
        {
            Standby();
        }
    }
    private void OnStandbyStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "standby_end")
        {
            // Counts finished standby loops; when the count equals LeisureRule, for example on the
            // fourth loop with a rule of 4, it resets, draws a new rule and plays Leisure once.
            LeisureStep++;
            if (LeisureStep == LeisureRule)
            {
                LeisureStep = 0;
                LeisureRule = RandomLeisureRule();
                Leisure();
            }
        }
    }
    private void OnLeisureStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "leisure_end")
        {
            Standby();
        }
    }
    private void OnAttackStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // attack_start spawns the cast effect on the hero's own transform, named by SkinConfig.Id.
        if (e.Data.Name == "attack_start")
        {
            Helper.CreateEffect("effect.hero", $"Assets/Effect/Hero/Attack/hero_{SkinConfig.Id}_attack.prefab", transform, null);
        }
        // attack_effect launches one projectile per event; attack_end lets AttackRun finish.
        if (e.Data.Name == "attack_effect")
        {
            Shoot();
        }
        if (e.Data.Name == "attack_end")
        {
            AttackFinish = true;
        }
    }
    private void OnHitStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "hit_start")
        {
            // This flash is not stored in HitLive, so Standby does not stop it.
            StartCoroutine(FlashRun());
        }
        if (e.Data.Name == "hit_effect")
        {
            if (IsFinal)
            {
                Self.PopHP();
            }
        }
        if (e.Data.Name == "hit_end")
        {
            Standby();
        }
    }
    private void OnDeathStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "death_effect")
        {
            // Death has no end handler here, so the hero stays in the death state.
            Self.PopHP();
        }
    }
    #endregion
}
