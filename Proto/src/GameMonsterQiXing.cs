/*
 * Drives a melee monster that teleports to its target. AttackRun waits on MoveRun to jump to the
 * target's interactive point, plays the attack once until "attack_end" sets AttackFinish, jumps
 * back to its own root node and returns to standby. The "attack_effect" event hits the target
 * directly with the current TargetInfo. Hit picks the hit or death animation from the parsed
 * score, and the hit and death handlers flash through StartFlash, write the score and call Standby
 * or SetDeath. SetInfo registers the handlers that OnDisable removes, and FlashOriginalMat marks
 * whether a flash is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using MessagePack;
using Proto;
using Spine;
using Spine.Unity;
using UnityEngine;
using Event = Spine.Event;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

public class GameMonsterQiXing : GameMonsterBase
{
    private Coroutine AttackLive;
    private Coroutine HitLive;
    /// <summary>
    /// Holds the running flash so StartFlash can stop it; only meaningful while FlashOriginalMat is
    /// non-null.
    /// </summary>
    private Coroutine FlashLive;
    /// <summary>
    /// Set when FlashRun swaps in its copy and cleared when that flash ends or StartFlash cuts it
    /// short, so non-null means a flash is on the skeleton.
    /// </summary>
    private Material FlashOriginalMat;
    /// <summary>
    /// Starts true and is false only while AttackRun waits for the "attack_end" event.
    /// </summary>
    private bool AttackFinish = true;

    #region Spine回调
    void OnDisable()
    {
        Helper.RemoveEventTrigger(OnAttackStateCallback);
        Helper.RemoveEventTrigger(OnHitStateCallback);
        Helper.RemoveEventTrigger(OnDeathStateCallback);
    }
    #endregion
    #region 方法
    public override void SetInfo(MonsterInfo info, bool isRight)
    {
        // Base setup runs first; the handlers are registered on every call and removed only in
        // OnDisable.
        base.SetInfo(info, isRight);

         /*--------------------------注册--------------------------*/
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnHitStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    /// <summary>
    /// Also cancels a running attack, so a "hit_end" mid-attack ends it and puts the monster back
    /// at its slot.
    /// </summary>
    public override void Standby()
    {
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
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Standby, true);
    }

    /// <summary>
    /// Unlike Standby, this does not move the monster back, so a replaced attack starts its next
    /// move from wherever the cancelled one left it.
    /// </summary>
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

    /// <summary>
    /// MoveRun is yielded as a nested enumerator, so it runs inside this coroutine and stopping
    /// AttackLive also stops a move in progress.
    /// </summary>
    IEnumerator AttackRun()
    {
        WaitForFixedUpdate wffu = new WaitForFixedUpdate();
        /*--------------------------过去--------------------------*/
        //MoveRun方法执行
        yield return MoveRun(Target, true);

        /*--------------------------攻击--------------------------*/
        AttackFinish = false;
        AttackStep = 0;
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Attack, false);
        while (!AttackFinish)
        {
            yield return wffu;
        }

        /*--------------------------回去--------------------------*/
        yield return MoveRun(Self, false);


        /*--------------------------安静--------------------------*/
        Standby();

        // Standby has already cleared this field, because it still held this coroutine when
        // Standby ran.
        AttackLive = null;
    }

    /// <summary>
    /// Moves in stages: it plays the move loop and faces the destination, waits 0.4 seconds, spawns
    /// the move effect, and jumps once the effect's callback has run. toInteractive chooses the
    /// target's interactive point on the way out and this monster's own root node on the way back.
    /// </summary>
    IEnumerator MoveRun(GameMonsterItem targetItem, bool toInteractive)
    {
        MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_501_Attack);
        WaitForFixedUpdate wffu = new WaitForFixedUpdate();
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
        // Scale x is 1 when the destination lies to the left and -1 otherwise. Example: standing
        // at x = 300 and heading to x = 100 gives 1.
        transform.localScale = new Vector3(target.position.x < transform.position.x ? 1 : -1, 1, 1);

        yield return new WaitForSeconds(0.4f);
        //生成传送特效
        GameObject tempEff = null;
        // The effect is moved to the destination before the jump, reparented to Self and raised 85
        // local units, so it shows where the monster will land.
        Self.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.monster", $"Assets/Effect/Monster/Move/mo_{Config.ResId}_move.prefab", Self.GetModel().transform, go =>
        {
            go.transform.position = target.position;
            go.transform.SetParent(Self.transform);
            go.transform.localPosition += Vector3.up * 85;

            tempEff = go;
        });

        // The jump waits until the callback has stored the effect; until then the monster stays
        // where it is in the move loop.
        yield return new WaitUntil(() => tempEff != null);

        transform.position = target.position;

        if (!toInteractive)
        {
            // Back at its slot, the monster faces its slot side again whatever direction it moved
            // in.
            transform.localScale = new Vector3(IsRight ? 1 : -1, 1, 1);
        }
    }

    /// <summary>
    /// The score must parse as an integer, or BigInteger.Parse throws after IsFinal and Info are
    /// already stored. A score of zero or less plays Death only on a final hit; every non-final hit
    /// plays Hit, even at zero.
    /// </summary>
    public override void Hit(bool isFinal, MonsterInfo info)
    {
        IsFinal = isFinal;
        Info = info;
        if(BigInteger.Parse(Info.Score) <= 0) IsDeath = true;
        else IsDeath = false;
        if (isFinal)
        {
            if (IsDeath)
            {
                Helper.PlayMonsterState(SpineHelper.EMonsterState.Death, false);
            }
            else
            {
                Helper.PlayMonsterState(SpineHelper.EMonsterState.Hit, false);
            }
        }
        else
        {
            Helper.PlayMonsterState(SpineHelper.EMonsterState.Hit, false);
        }
    }
    #endregion
    #region 协程
    /// <summary>
    /// 闪白效果协程
    /// </summary>
    /// <returns></returns>
    private IEnumerator FlashRun()
    {
        // With no skeleton the coroutine ends without touching FlashOriginalMat, so StartFlash
        // sees no running flash.
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }
        
        // 创建材质实列
        Material originalMat = Ske.material;
        FlashOriginalMat = originalMat;
        Material flashMat = new Material(originalMat);
        Ske.material = flashMat;
        // 设置参数
        float totalDuration = 0.1f;
        float elapsedTime = 0f;
        Color currentColor = Color.white;
        flashMat.SetColor("_AddColor", currentColor);
        WaitForFixedUpdate wffu = new WaitForFixedUpdate();
        // White fades to black over 0.1 seconds. Example: with a fixed step of 0.02, t takes 0,
        // 0.2, 0.4, 0.6 and 0.8 before black is set explicitly.
        while (elapsedTime < totalDuration)
        {
            float t = elapsedTime / totalDuration;
            currentColor = Color.Lerp(Color.white, new Color(0, 0, 0, 1), t);
            flashMat.SetColor("_AddColor", currentColor);

            elapsedTime += Time.fixedDeltaTime;
            yield return wffu;
        }
        
        flashMat.SetColor("_AddColor", new Color(0, 0, 0, 1));

        Ske.material = originalMat;
        UnityEngine.Object.Destroy(flashMat);
        // Cleared last, marking that no flash is running.
        FlashOriginalMat = null;
    }

    /// <summary>
    /// A running flash is ended before a new one starts: its coroutine is stopped, the saved
    /// original goes back on the skeleton, and the marker is cleared. Example: a death that starts
    /// during a hit flash replaces that flash instead of copying its white material as the
    /// original.
    /// </summary>
    private void StartFlash()
    {
        if (FlashOriginalMat != null)
        {
            StopCoroutine(FlashLive);
            // The skeleton still holds the stopped flash's copy, which would otherwise never be
            // destroyed.
            Material runningMat = Ske.material;
            Ske.material = FlashOriginalMat;
            UnityEngine.Object.Destroy(runningMat);
            FlashOriginalMat = null;
        }
        FlashLive = StartCoroutine(FlashRun());
    }
    #endregion
    #region 动画回调
    /// <summary>
    /// "attack_effect" reads Target and TargetInfo when the event fires, so an Attack that lands
    /// before the event changes who is hit.
    /// </summary>
    private void OnAttackStateCallback(TrackEntry entry, Event e)
    {
        if (e.Data.Name.Equals("attack_start"))
        {
            GetComponent<SpineHelper>().CreateEffect("effect.monster", $"Assets/Effect/Monster/Attack/mo_{Config.ResId}_attack.prefab", transform);
        }
            
        if (e.Data.Name.Equals("attack_effect"))
        {
            Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.monster", $"Assets/Effect/Monster/Hit/mo_{Config.ResId}_hit.prefab", Target.GetModel().transform.Find("HitPoint"));
            
            Target.GetModel().GetComponent<GameMonsterBase>().Hit(true, TargetInfo);
            MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_501_Hit);
        }

        if (e.Data.Name.Equals("attack_end"))
        {
            AttackFinish = true;
        }
    }

    private void OnHitStateCallback(TrackEntry entry, Event e)
    {
        if (e.Data.Name.Equals("hit_start"))
        {
            // Hit and death starts both go through StartFlash, so only one flash runs at a time.
            StartFlash();
        }
            
        if (e.Data.Name.Equals("hit_effect"))
        {
            // Only a final hit writes the score stored by Hit.
            if (IsFinal)
            {
                Self.SetScore(BigInteger.Parse(Info.Score));
            }
        }

        if (e.Data.Name.Equals("hit_end"))
        {
            Standby();
        }
    }

    private void OnDeathStateCallback(TrackEntry entry, Event e)
    {
        if (e.Data.Name.Equals("death_start"))
        {
            StartFlash();
        }
            
        if (e.Data.Name.Equals("death_effect"))
        {
            // A final death zeroes the score before "death_end" calls SetDeath.
            if (IsFinal)
            {
                Self.SetScore(0);
            }
        }

        if (e.Data.Name.Equals("death_end"))
        {
            Self.SetDeath();
        }
    }
    #endregion
}
