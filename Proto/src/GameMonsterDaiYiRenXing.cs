/*
 * Drives a monster that walks to its target to attack. AttackRun moves it to the target's
 * interactive point, plays the Attack animation until attack_end, then walks back to its own root
 * node before returning to Standby. The Spine event callbacks registered in SetInfo spawn the
 * attack effect, place the hit effect on the target, and call the target's Hit directly at
 * attack_effect. Hit picks the Hit or Death animation from the score, and the events of those
 * animations flash the skeleton, commit the score, and either idle or mark the monster dead.
 */
using System.Collections;
using BigInteger = System.Numerics.BigInteger;
using Proto;
using Spine;
using UnityEngine;
using Event = Spine.Event;

public class GameMonsterDaiYiRenXing : GameMonsterBase
{
    #region 动画状态

    private Coroutine AttackLive;

    private Coroutine HitLive;

    /// <summary>
    /// Set to false when the attack animation starts and to true by attack_end; AttackRun polls it
    /// each fixed step.
    /// </summary>
    private bool AttackFinish = true;

    /// <summary>
    /// Temporary material of the latest flash. FlashRun compares against it so that it never
    /// records a flash copy as the original.
    /// </summary>
    private Material FlashMat;

    /// <summary>
    /// Material to restore after a flash. It is not cleared afterwards; it is only replaced when
    /// the skeleton is showing a non-flash material.
    /// </summary>
    private Material FlashOriginalMat;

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
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnHitStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    public override void Standby()
    {
        // This branch also runs at the normal end of AttackRun, because AttackLive is still set
        // then. That puts the monster exactly on its root node even though MoveRun stops up to one
        // step short.
        if (AttackLive != null)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
            // A cancelled attack puts the monster back at its slot, facing as it stood there.
            transform.position = Self.GetRootNode().position;
            transform.localScale = new Vector3(IsRight ? 1 : -1, 1, 1);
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
        // Restarting does not reset the position, so a replacing attack starts walking from
        // wherever the monster is.
        if (AttackLive != null)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
        }

        Target = targetItem;
        TargetInfo = targetInfo;
        AttackLive = StartCoroutine(AttackRun());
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

    private IEnumerator AttackRun()
    {
        var next = new WaitForFixedUpdate();
        // First leg: walk to the target's interactive point, still facing toward it afterwards.
        yield return MoveRun(Target, true);
        AttackFinish = false;
        AttackStep = 0;
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Attack, false);
        while (!AttackFinish) yield return next;

        // Second leg: walk back to Self's root node, where MoveRun restores the facing from
        // IsRight.
        yield return MoveRun(Self, false);
        Standby();
        AttackLive = null;
    }

    /// <summary>
    /// 移动
    /// </summary>
    /// <param name="targetItem"></param>
    /// <param name="toInteractive">移动到目标交互点</param>
    /// <returns></returns>
    private IEnumerator MoveRun(GameMonsterItem targetItem, bool toInteractive)
    {
        // Plays on both legs of the walk, out and back.
        MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_701_Attack);
        var next = new WaitForFixedUpdate();

        Helper.PlayMonsterState(SpineHelper.EMonsterState.Move);
        // The destination transform is chosen once, but its position is read again on every loop
        // check.
        var target = toInteractive ? targetItem.GetInteractive() : targetItem.GetRootNode();
        // Faces the destination: x scale is 1 when the destination lies to the left and -1
        // otherwise.
        transform.localScale = new Vector3(target.position.x < transform.position.x ? 1 : -1, 1, 1);

        // The step is a fixed fraction of the starting offset, so the walk takes about 0.4 s. With
        // fixedDeltaTime 0.02, each step covers 1/20 of the distance.
        var perMove = (target.position - transform.position) * Time.fixedDeltaTime / 0.4f;
        // Stops once the remaining distance is no more than one step, without snapping. A zero
        // starting distance gives a zero step and no movement.
        while (Vector3.Distance(target.position, transform.position) > perMove.magnitude)
        {
            transform.position += perMove;
            yield return next;
        }

        // Only the return leg restores the slot facing; after the approach the monster keeps
        // facing its target.
        if (!toInteractive)
            transform.localScale = new Vector3(IsRight ? 1 : -1, 1, 1);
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
        if (Ske.material != FlashMat) FlashOriginalMat = Ske.material;
        var originalMat = FlashOriginalMat;

        // 2. 创建闪烁用的临时材质实例（训"在用实例材质")
        var flashMat = new Material(originalMat);
        FlashMat = flashMat;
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

        // 6. 销毁临时材质实例
        Destroy(flashMat);
    }

    #endregion

    #region 回调

    private void OnAttackStateCallback(TrackEntry entry, Event e)
    {
        if (e.Data.Name == "attack_start")
        {
            // attack_start creates the attack effect under this monster's own transform through
            // its SpineHelper.
            GetComponent<SpineHelper>().CreateEffect("effect.monster",
                $"Assets/Effect/Monster/Attack/mo_{Config.ResId}_attack.prefab",
                transform);
        }

        if (e.Data.Name == "attack_effect")
        {
            // attack_effect places the hit effect at the target's HitPoint and applies the final
            // hit straight away, so the target starts its Hit or Death animation here.
            Target.GetModel().GetComponent<SpineHelper>()
                .CreateEffect("effect.monster",
                    $"Assets/Effect/Monster/Hit/mo_{Config.ResId}_hit.prefab",
                    Target.GetModel().transform.Find("HitPoint"));

            Target.GetModel().GetComponent<GameMonsterBase>().Hit(true, TargetInfo);
            MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_701_Hit);
        }

        if (e.Data.Name == "attack_end")
        {
            // Releases the wait loop in AttackRun.
            AttackFinish = true;
        }
    }

    private void OnHitStateCallback(TrackEntry entry, Event e)
    {
        // hit_end calls Standby, which also cancels a running attack and so snaps the monster back
        // to its slot.
        if (e.Data.Name == "hit_start") StartCoroutine(FlashRun());
        if (e.Data.Name == "hit_effect" && IsFinal) Self.SetScore(BigInteger.Parse(Info.Score));
        if (e.Data.Name == "hit_end") Standby();
    }

    private void OnDeathStateCallback(TrackEntry entry, Event e)
    {
        // Flashes on death_start, sets the score to 0 for a final hit, and calls Self.SetDeath at
        // death_end.
        if (e.Data.Name == "death_start") StartCoroutine(FlashRun());
        if (e.Data.Name == "death_effect" && IsFinal) Self.SetScore(0);
        if (e.Data.Name == "death_end") Self.SetDeath();
    }

    #endregion
}
