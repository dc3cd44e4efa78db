/*
 * Drives a monster that slides to its target, attacks and slides back, and reacts to hits and
 * death. Standby, Attack and Hit start Spine states. Named animation events, handled by the
 * callbacks registered in SetInfo, then apply damage, finish the attack and apply or zero the
 * score. AttackRun waits on AttackFinish, which only "attack_end" sets. Movement advances by a
 * fixed step on each fixed update, with no move effect and no standby effect.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BigInteger = System.Numerics.BigInteger;
using Event = Spine.Event;

public class GameMonsterYeShou : GameMonsterBase
{
    /// <summary>
    /// Cleared when the attack animation starts and set by "attack_end"; AttackRun polls it each
    /// fixed step.
    /// </summary>
    bool AttackFinish = true;


    /// <summary>
    /// Running AttackRun, kept so a new Attack or a Standby can stop it part-way.
    /// </summary>
    Coroutine AttackLive;
    Coroutine HitLive;
    /// <summary>
    /// Keeps the pre-flash material so overlapping flashes both clone it rather than each other's
    /// copy.
    /// </summary>
    Material FlashOriginalMat;

    void OnDisable()
    {
        // Removes the handlers added in SetInfo, so a disabled monster ignores later Spine events.
        Helper.RemoveEventTrigger(OnAttackStateCallback);
        Helper.RemoveEventTrigger(OnHitStateCallback);
        Helper.RemoveEventTrigger(OnDeathStateCallback);
    }

    public override void SetInfo(Proto.MonsterInfo info, bool isRight)
    {
        base.SetInfo(info, isRight);
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnHitStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    public override void Standby()
    {
        if(AttackLive != null)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
            // A cancelled attack puts the monster back at its slot, facing as it stood there.
            transform.position = Self.GetRootNode().position;
            transform.localScale = new Vector3(IsRight ? 1 : -1, 1, 1);
        }
        if(HitLive != null)
        {
            StopCoroutine(HitLive);
            HitLive = null;
        }
        // Common return point, called at "hit_end" and at the end of AttackRun.
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Standby, true);
    }

    public override void Attack(GameMonsterItem targetItem, Proto.MonsterInfo targetInfo)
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

    /// <summary>
    /// A score of 0 or less parsed from Info.Score marks death, but Death plays only when isFinal
    /// is also true; any other case plays Hit.
    /// </summary>
    public override void Hit(bool isFinal, Proto.MonsterInfo info)
    {
        IsFinal = isFinal;
        Info = info;
        if(BigInteger.Parse(Info.Score) > 0)
        {
            IsDeath = false;
        }
        else
        {
            IsDeath = true;
        }
        if (!isFinal)
        {
            Helper.PlayMonsterState(SpineHelper.EMonsterState.Hit);
        }
        else
        {
            if (IsDeath)
            {
                Helper.PlayMonsterState(SpineHelper.EMonsterState.Death);
            }
            else
            {
                Helper.PlayMonsterState(SpineHelper.EMonsterState.Hit);
            }
        }
    }

    /// <summary>
    /// Slides to the target's interactive point, plays Attack, waits for "attack_end", slides back
    /// to its root node and returns to Standby.
    /// </summary>
    IEnumerator AttackRun()
    {
        var next = new WaitForFixedUpdate();
        yield return MoveRun(Target, true);
        AttackFinish = false;
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Attack);
        while (!AttackFinish)
        {
            yield return next;
        }
        yield return MoveRun(Self, false);
        Standby();
        AttackLive = null;
    }

    /// <summary>
    /// With toInteractive it heads to the target's interactive point; otherwise it heads to
    /// targetItem's root node and restores the slot facing on arrival. It faces left (scale x 1)
    /// when the destination is to the left.
    /// </summary>
    IEnumerator MoveRun(GameMonsterItem targetItem, bool toInteractive)
    {
        var next = new WaitForFixedUpdate();
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Move, true);
        Transform target = null;
        if (toInteractive) 
        { 
            target = targetItem.GetInteractive();
        }
        else 
        {
            target = targetItem.GetRootNode();
        }
        transform.localScale = new Vector3(
            target.position.x < transform.position.x ? 1 : -1,
            1,
            1
        );
        // A constant step equal to the full offset times fixedDeltaTime / 0.4, so the trip takes
        // about 0.4 s. For example, a 200-unit offset with fixedDeltaTime 0.02 gives 10-unit
        // steps, about 20 of them.
        Vector3 perMove = (target.position - transform.position) * Time.fixedDeltaTime / 0.4f;
        // Stops once the remaining distance is no more than one step, leaving the monster within
        // one step of the destination. With no offset the step is zero and the loop does not run.
        while (Vector3.Distance(target.position, transform.position) > perMove.magnitude)
        {
            transform.position += perMove;
            yield return next;
        }
        if (!toInteractive)
            transform.localScale = new Vector3(
                IsRight ? 1 : -1,
                1,
                1
            );
    }

    /// <summary>
    /// Copies the material, fades _AddColor from white to black over 0.1 s of fixed steps, then
    /// puts the stored material back and destroys the copy.
    /// </summary>
    private IEnumerator FlashRun()
    {
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }

        // 克隆材质并应用到Spine动画
        if (FlashOriginalMat == null) FlashOriginalMat = Ske.material;
        Material originalMat = FlashOriginalMat;
        Material flashMat = new Material(originalMat);
        Ske.material = flashMat;

        float totalDuration = 0.1f;
        float elapsedTime = 0f;
        Color startColor = Color.white;
        flashMat.SetColor("_AddColor", startColor);
        var forFixed = new WaitForFixedUpdate();
        while (elapsedTime < totalDuration)
        {
            float t = elapsedTime / totalDuration;
            Color currentColor = Color.Lerp(Color.white, new Color(0f, 0f, 0f, 1f), t);
            flashMat.SetColor("_AddColor", currentColor);
            elapsedTime += Time.fixedDeltaTime;
            yield return forFixed;
        }

        // 确保最终颜色
        flashMat.SetColor("_AddColor", new Color(0f, 0f, 0f, 1f));

        // 恢复原始材质
        Ske.material = originalMat;
        FlashOriginalMat = null;
        Destroy(flashMat);
    }
    /// <summary>
    /// At "attack_effect" the hit sound plays, the target's Hit is called as final with TargetInfo,
    /// and the hit effect spawns at the target's HitPoint; "attack_end" lets AttackRun move back.
    /// </summary>
    void OnAttackStateCallback(TrackEntry entry, Event e)
    {
        // 击中特效
        if (e.Data.Name == "attack_effect")
        {
            MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_101_Hit);
            Target.GetModel().GetComponent<GameMonsterBase>().Hit(true, TargetInfo);
            Target.GetModel().GetComponent<SpineHelper>().CreateEffect(
                "effect.monster",
                $"Assets/Effect/Monster/Hit/mo_{Config.ResId}_hit.prefab",
                Target.GetModel().transform.Find("HitPoint")
                ) ;
        }
        if(e.Data.Name == "attack_end")
            AttackFinish = true;
    }

    /// <summary>
    /// "hit_start" flashes and "hit_effect" applies the parsed score only for a final hit;
    /// "hit_end" goes back to Standby.
    /// </summary>
    void OnHitStateCallback(TrackEntry entry, Event e)
    {
        if (e.Data.Name == "hit_start")
        {
            StartCoroutine(FlashRun());
        }
        if (e.Data.Name == "hit_effect" && IsFinal)
        {
            Self.SetScore(BigInteger.Parse(Info.Score));
        }
        if(e.Data.Name == "hit_end")
            Standby();
    }

    /// <summary>
    /// A final death zeroes the score at "death_effect"; "death_end" calls Self.SetDeath.
    /// </summary>
    void OnDeathStateCallback(TrackEntry entry, Event e)
    {
        if (e.Data.Name == "death_start")
        {
            StartCoroutine(FlashRun());
        }
        if (e.Data.Name == "death_effect" && IsFinal)
        {
            Self.SetScore(BigInteger.Zero);
        }
        if(e.Data.Name == "death_end")
            Self.SetDeath();
    }
}
