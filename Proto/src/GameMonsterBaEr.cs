/*
 * Drives a monster that attacks from where it stands. Attack stores the target and starts
 * AttackRun, which plays the Attack animation and then waits. The Spine event callbacks registered
 * in SetInfo spawn a start effect and call Summon, and the effect that Summon loads applies the
 * hit to the target later through its own callback. Hit picks the Hit or Death animation from the
 * score, and the events of those animations flash the skeleton, commit the score, and either
 * return to Standby or mark the monster dead. AttackFinish is the flag shared between the attack
 * callback and the waiting coroutine.
 */
using System.Collections;
using BigInteger = System.Numerics.BigInteger;
using Proto;
using Spine;
using UnityEngine;
using Event = Spine.Event;

public class GameMonsterBaEr : GameMonsterBase
{
    #region 动画状态

    /// <summary>
    /// Handle of the running AttackRun. Standby and Attack stop it and set it to null, so a new
    /// attack replaces any earlier one tracked here.
    /// </summary>
    private Coroutine AttackLive;

    private Coroutine HitLive;
    /// <summary>
    /// Material the skeleton had before a flash began. It is kept while a flash runs, so a second
    /// flash that starts after the first has swapped in its temporary copy still restores the real
    /// material.
    /// </summary>
    private Material FlashOriginalMat;

    /// <summary>
    /// Set to false when the attack animation starts and to true by the attack_end event; AttackRun
    /// polls it every fixed step.
    /// </summary>
    private bool AttackFinish = true;

    /// <summary>
    /// Unregisters the three callbacks that SetInfo adds to the SpineHelper.
    /// </summary>
    private void OnDisable()
    {
        Helper.RemoveEventTrigger(OnAttackStateCallback);
        Helper.RemoveEventTrigger(OnHitStateCallback);
        Helper.RemoveEventTrigger(OnDeathStateCallback);
    }

    #endregion

    #region 功能

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="info"></param>
    /// <param name="isRight"></param>
    public override void SetInfo(MonsterInfo info, bool isRight)
    {
        base.SetInfo(info, isRight);
        // The callbacks are added after base.SetInfo, which has already played Standby, so they
        // are in place for the animations started from then on.
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnHitStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    public override void Standby()
    {
        // Going idle cancels any attack in progress, including when AttackRun itself calls Standby
        // at its end, before the skeleton switches to the Standby animation.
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

        Helper.PlayMonsterState(SpineHelper.EMonsterState.Standby);
    }

    public override void Attack(GameMonsterItem targetItem, MonsterInfo targetInfo)
    {
        // A new attack replaces an unfinished one instead of running beside it.
        if (AttackLive != null)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
        }

        Target = targetItem;
        TargetInfo = targetInfo;
        AttackLive = StartCoroutine(AttackRun());
    }

    private IEnumerator AttackRun()
    {
        var next = new WaitForFixedUpdate();
        AttackFinish = false;
        // Plays the attack animation without looping; the loop below waits in fixed steps until
        // attack_end sets AttackFinish.
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Attack, false);
        while (!AttackFinish) yield return next;

        Standby();
        AttackLive = null;
    }

    /// <summary>
    /// 召唤
    /// </summary>
    private void Summon()
    {
        // The effect is parented under the target model's transform as read now. The hit inside
        // the later callback uses whatever Target and TargetInfo hold when that callback fires.
        var target = Target.GetModel().transform;

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.monster",
            $"Assets/Effect/Monster/Hit/mo_{Config.ResId}_hit.prefab", o =>
            {
                // If the prefab fails to load, nothing is spawned and this attack applies no hit.
                if (o != null)
                {
                    var go = Instantiate(o, target);
                    go.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                    // The hit is handed to SummonEffectHelper: the target's Hit runs, as a final
                    // hit, only when the helper invokes this callback.
                    go.GetComponent<SummonEffectHelper>().SetSummon(target, helper =>
                    {
                        Target.GetModel().GetComponent<GameMonsterBase>().Hit(true, TargetInfo);
                        MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_1201_Hit);
                    });
                }
            });
    }

    public override void Hit(bool isFinal, MonsterInfo info)
    {
        IsFinal = isFinal;
        Info = info;
        // A score above zero keeps the monster alive, and zero or below marks death. Score is a
        // string parsed as a BigInteger, so a null or non-numeric value throws here.
        if (BigInteger.Parse(Info.Score) > 0)
            IsDeath = false;
        else
            IsDeath = true;

        // Only a final hit can show death. For example, Score "0" with isFinal false still plays
        // Hit, while with isFinal true it plays Death.
        if (!isFinal)
        {
            Helper.PlayMonsterState(SpineHelper.EMonsterState.Hit, false);
        }
        else
        {
            if (IsDeath)
                Helper.PlayMonsterState(SpineHelper.EMonsterState.Death, false);
            else
                Helper.PlayMonsterState(SpineHelper.EMonsterState.Hit, false);
        }
    }

    /// <summary>
    /// 受击闪烁
    /// </summary>
    /// <returns></returns>
    private IEnumerator FlashRun()
    {
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }

        // 1. 保存原始材质
        if (FlashOriginalMat == null) FlashOriginalMat = Ske.material;
        // Reusing the stored original means an overlapping flash copies the real material rather
        // than the previous flash's copy.
        var originalMat = FlashOriginalMat;

        // 2. 创建闪烁用的临时材质实例（训"在用实例材质")
        var flashMat = new Material(originalMat);
        // The copy is tinted instead of the original, so the shared material never changes colour.
        Ske.material = flashMat;

        float totalDuration = 0.1f;
        var elapsedTime = 0f;
        var flashColor = Color.white;

        // 3. 修改临时材质的闪烁参数
        flashMat.SetColor("_AddColor", flashColor);

        var next = new WaitForFixedUpdate();
        // Fades _AddColor from white to black over 0.1 s in fixed steps. With fixedDeltaTime 0.02,
        // t runs about 0, 0.2, 0.4, 0.6, 0.8 before the loop ends.
        while (elapsedTime < totalDuration)
        {
            var t = elapsedTime / totalDuration;
            flashColor = Color.Lerp(Color.white, new Color(0, 0, 0, 1f), t);
            flashMat.SetColor("_AddColor", flashColor);

            elapsedTime += Time.fixedDeltaTime;
            yield return next;
        }

        // 5. 重置并恢复材质
        flashMat.SetColor("_AddColor", new Color(0, 0, 0, 1f));
        Ske.material = originalMat;
        // Cleared so that the next flash captures whatever material the skeleton has at that time.
        FlashOriginalMat = null;

        // 6. 销毁临时材质实例
        Destroy(flashMat);
    }

    #endregion

    #region 回调

    private void OnAttackStateCallback(TrackEntry entry, Event e)
    {
        // Event names come from the Spine attack animation. attack_start spawns the attack effect
        // under the AttackPoint child, at its local origin.
        if (e.Data.Name == "attack_start")
        {
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.monster",
                $"Assets/Effect/Monster/Attack/mo_{Config.ResId}_attack.prefab", o =>
                {
                    if (o != null)
                    {
                        var go = Instantiate(o,
                            transform.Find("AttackPoint"));
                        go.transform.localPosition = Vector3.zero;
                        MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_1201_Attack);
                    }
                });
        }

        // attack_effect starts the summon; the target is hit later from the effect's callback, not
        // here.
        if (e.Data.Name == "attack_effect")
        {
            Summon();
        }

        if (e.Data.Name == "attack_end")
        {
            // Releases the wait loop in AttackRun.
            AttackFinish = true;
        }
    }

    private void OnHitStateCallback(TrackEntry entry, Event e)
    {
        // Flashes on hit_start, commits the new score on hit_effect only for a final hit, and goes
        // idle at hit_end.
        if (e.Data.Name == "hit_start") StartCoroutine(FlashRun());
        if (e.Data.Name == "hit_effect" && IsFinal) Self.SetScore(BigInteger.Parse(Info.Score));
        if (e.Data.Name == "hit_end") Standby();
    }

    private void OnDeathStateCallback(TrackEntry entry, Event e)
    {
        // Flashes on death_start, sets the score to 0 for a final hit, then hands over to
        // Self.SetDeath at death_end.
        if (e.Data.Name == "death_start") StartCoroutine(FlashRun());
        if (e.Data.Name == "death_effect" && IsFinal) Self.SetScore(0);
        if (e.Data.Name == "death_end") Self.SetDeath();
    }

    #endregion
}
