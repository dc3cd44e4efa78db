/*
 * Drives one hero's battle behaviour by playing Spine animation states and reacting to the named
 * events those animations fire. SetInfo subscribes six event handlers and OnDisable removes them.
 * The handlers chain the states: appear_end leads to Standby, counted standby_end events lead to
 * an occasional Leisure, and attack and hit animations end back in Standby. Attack starts a
 * coroutine that waits for attack_end, while each attack_effect event fires a projectile whose
 * arrival counts AttackStep and calls Hit on the target. Hit picks the hit or death animation, and
 * hit_start runs a short material flash.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameHeroYaDianNa : GameHeroBase
{
    private bool AttackFinish = true; //攻击回合是否停止
    /// <summary>
    /// Handle of the running AttackRun coroutine, kept so a new Attack or a Standby can stop it;
    /// null when no attack is running.
    /// </summary>
    private Coroutine AttackLive;
    private Coroutine HitLive;
    /// <summary>
    /// Material the skeleton had before a flash began; FlashRun stores it on first use and clears
    /// it only when it puts that material back, so a flash started during another one copies and
    /// restores the first original rather than the other flash's copy.
    /// </summary>
    private Material FlashBaseMat;

    /// <summary>
    /// Unsubscribes the same six handlers SetInfo added, so a disabled hero stops reacting to Spine
    /// events.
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

        // Each handler checks the event name itself and ignores every other name.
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
        // Stopping a pending attack here keeps its coroutine from calling Standby again once it
        // later sees attack_end.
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

        // Restarts the idle count: LeisureStep counts finished standby loops and LeisureRule is
        // how many must pass before Leisure plays.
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
        // A new attack replaces any earlier one that has not yet reached attack_end.
        if (AttackLive != null)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
        }

        // These fields are not used here but read later by Shoot and by the projectile's arrival
        // callback.
        Target = targetItem;
        TargetIsBoss = isBoss;
        TargetWillDeath = willKill;
        AttackLive = StartCoroutine(AttackRun());
    }

    private IEnumerator AttackRun()
    {
        // Polls once per fixed update until OnAttackStateCallback sets AttackFinish on attack_end,
        // then returns the hero to Standby.
        WaitForFixedUpdate next = new WaitForFixedUpdate();
        AttackFinish = false;
        // AttackStep counts projectiles that have landed during this attack; Shoot's callback
        // compares it with SkinConfig.AttackStep to find the final hit.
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
        // Runs on each attack_effect event. The projectile prefab is picked by SkinConfig.Id and
        // loaded asynchronously; if the load gives null nothing is fired and AttackStep does not
        // advance for that shot.
        Transform origin = transform.Find("AttackPoint");
        Transform target = Target.GetModel().transform.Find("HitPoint");
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.hero", $"Assets/Effect/Hero/Attack/hero_{SkinConfig.Id}_shoot.prefab", go =>
        {
            if (go != null)
            {
                // Parents the projectile to AttackPoint with zero local position, unit scale and
                // zero world rotation.
                GameObject effect = GameObject.Instantiate(go, origin);
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localScale = Vector3.one;
                effect.transform.eulerAngles = Vector3.zero;

                // The callback handed to SetShoot does the damage side, and it reads Target,
                // TargetIsBoss and TargetWillDeath when it runs, not when the shot was fired.
                effect.GetComponent<ShootEffectHelper>().SetShoot(origin, target, null, null, helper =>
                {
                    AttackStep++;
                    //播放敌人Hit特效
                    Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.hero", $"Assets/Effect/Hero/Hit/hero_{SkinConfig.Id}_hit.prefab", Target.GetModel().transform.Find("HitPoint"), null);
                    // Only the landing that brings AttackStep up to SkinConfig.AttackStep is
                    // final; with SkinConfig.AttackStep 3, landings 1 and 2 call Hit(false, ...)
                    // and landing 3 calls Hit(true, ...). A boss is reached through GameBossBase,
                    // any other target through GameHeroBase.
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

                    // Removes the projectile once its hit is handled.
                    GameObject.Destroy(helper.gameObject);
                });
            }
        });
    }
    #endregion

    #region 受击逻辑
    public override void Hit(bool isFinal, bool willDeath)
    {
        // Kept for OnHitStateCallback, which pops HP only when IsFinal is set.
        IsFinal = isFinal;
        IsDeath = willDeath;
        // A non-final hit plays the hit animation even when willDeath is true; death is shown only
        // on the final hit.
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
        // Nothing to tint without a SkeletonGraphic, so the coroutine ends at once.
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }

        if (FlashBaseMat == null)
        {
            FlashBaseMat = Ske.material;
        }
        Material originalMat = FlashBaseMat;
        // Tints a copy so the original material is left unchanged.
        Material flashMat = new Material(originalMat);
        Ske.material = flashMat;

        float totalDuration = 0.1f;
        float elapsedTime = 0f;
        Color endColor = Color.white;
        flashMat.SetColor("_AddColor", endColor);

        WaitForFixedUpdate next = new WaitForFixedUpdate();
        // Fades _AddColor from white to opaque black over 0.1 s; with a 0.02 s fixed step t goes
        // 0, 0.2, 0.4, 0.6, 0.8, about five frames before the closing black is set.
        while (elapsedTime < totalDuration)
        {
            float t = elapsedTime / totalDuration;
            endColor = Color.Lerp(Color.white, new Color(0f, 0f, 0f, 1f), t);
            flashMat.SetColor("_AddColor", endColor);
            elapsedTime += Time.fixedDeltaTime;
            yield return next;
        }
        flashMat.SetColor("_AddColor", new Color(0f, 0f, 0f, 1f));
        // Restores only if the skeleton still shows this flash's copy; if a newer flash has
        // swapped in its own copy, that flash restores the original instead.
        if (Ske.material == flashMat)
        {
            Ske.material = originalMat;
            FlashBaseMat = null;
        }
        // The copy is destroyed whether or not it was swapped back.
        Destroy(flashMat);
    }
    #endregion

    #region 死亡逻辑
    public override void Death()
    {
        // Only plays the animation; the HP pop waits for its death_effect event.
        Helper.PlayHeroState(SpineHelper.EHeroState.Death);
    }
    #endregion

    #region 失败逻辑
    public override void Fail()
    {
        // Passes true, as Standby does; Appear, Leisure, Attack, Hit and Death are played without
        // it.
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
            // With a LeisureRule of 3, the third standby_end resets the count, draws a new rule
            // and plays Leisure once, after which leisure_end returns to Standby.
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
        // Each attack_effect event fires one projectile; attack_end releases the wait in
        // AttackRun.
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
            // The flash coroutine is not stored in HitLive, so Standby does not stop it.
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
            // No handler leaves the death state; only the HP pop is tied to this animation.
            Self.PopHP();
        }
    }
    #endregion
}
