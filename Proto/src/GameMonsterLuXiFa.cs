/*
 * Drives a monster that attacks from where it stands. Attack stores the target and starts
 * AttackRun, which plays the Attack animation and waits until the attack_end event sets
 * AttackFinish. At attack_start an attack effect is spawned at this monster's root node. At
 * attack_effect, Summon loads a hit effect onto the target, and that effect's callback applies the
 * hit. Hit picks the Hit or Death animation from the score, and the events of those animations
 * flash the skeleton, commit the score, and either return to Standby or mark the monster dead.
 */
using System.Collections;
using BigInteger = System.Numerics.BigInteger;
using Proto;
using Spine;
using UnityEngine;
using Event = Spine.Event;

public class GameMonsterLuXiFa : GameMonsterBase
{
    #region 动画状态

    /// <summary>
    /// Handle of the running AttackRun; Standby and Attack stop it and set it to null, so a new
    /// attack replaces an earlier one.
    /// </summary>
    private Coroutine AttackLive;

    private Coroutine HitLive;
    /// <summary>
    /// Material the skeleton had before a flash began. It is kept while a flash runs so that an
    /// overlapping flash still restores the real material.
    /// </summary>
    private Material FlashOriginalMat;

    /// <summary>
    /// Set to false when the attack animation starts and to true by attack_end; AttackRun polls it
    /// every fixed step.
    /// </summary>
    private bool AttackFinish = true;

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
        // Registered after base.SetInfo has played Standby, so the callbacks are in place for the
        // animations started from then on.
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnHitStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    public override void Standby()
    {
        // This also runs when AttackRun itself calls Standby at its end, before the skeleton
        // switches to the Standby animation.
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
        // Plays the attack animation once; the loop below waits in fixed steps until attack_end
        // sets AttackFinish.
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
        // The effect is parented under the target model's transform as read now. The hit in the
        // later callback uses whatever Target and TargetInfo hold when that callback fires.
        var target = Target.GetModel().transform;

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.monster",
            $"Assets/Effect/Monster/Hit/mo_{Config.ResId}_hit.prefab", o =>
            {
                // If the prefab fails to load, nothing is spawned and this attack applies no hit.
                if (o != null)
                {
                    var go = Instantiate(o, target);
                    go.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                    // The target's final hit is applied only when SummonEffectHelper invokes this
                    // callback, not at attack_effect.
                    go.GetComponent<SummonEffectHelper>().SetSummon(target, helper =>
                    {
                        Target.GetModel().GetComponent<GameMonsterBase>().Hit(true, TargetInfo);
                        MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_1101_Hit);
                    });
                }
            });
    }

    public override void Hit(bool isFinal, MonsterInfo info)
    {
        IsFinal = isFinal;
        Info = info;
        // A score above zero means alive, and zero or below means death. A null or non-numeric
        // Score makes BigInteger.Parse throw.
        if (BigInteger.Parse(Info.Score) > 0)
            IsDeath = false;
        else
            IsDeath = true;

        // Only a final hit can show death. For example, Score "0" plays Hit when isFinal is false
        // and Death when it is true.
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
        // Tinting the copy leaves the shared original material unchanged.
        Ske.material = flashMat;

        float totalDuration = 0.1f;
        var elapsedTime = 0f;
        var flashColor = Color.white;

        // 3. 修改临时材质的闪烁参数
        flashMat.SetColor("_AddColor", flashColor);

        var next = new WaitForFixedUpdate();
        // Fades _AddColor from white to black over 0.1 s; with fixedDeltaTime 0.02, t steps
        // through about 0, 0.2, 0.4, 0.6, 0.8.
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
        if (e.Data.Name == "attack_start")
        {
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.monster",
                $"Assets/Effect/Monster/Attack/mo_{Config.ResId}_attack.prefab", o =>
                {
                    if (o != null)
                    {
                        // Parented to this monster but moved in world space onto Self's root node,
                        // so the attack effect appears at the slot rather than at this transform's
                        // origin.
                        var go = Instantiate(o, transform);
                        go.transform.position = Self.GetRootNode().position;
                        MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_1101_Attack);
                    }
                });
        }

        if (e.Data.Name == "attack_effect")
        {
            // Starts the summon; the target is hit later from the effect's callback.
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
        // Flashes on death_start, sets the score to 0 for a final hit, and hands over to
        // Self.SetDeath at death_end.
        if (e.Data.Name == "death_start") StartCoroutine(FlashRun());
        if (e.Data.Name == "death_effect" && IsFinal) Self.SetScore(0);
        if (e.Data.Name == "death_end") Self.SetDeath();
    }

    #endregion
}
