/*
 * Drives one monster's Spine-animated behaviour: idling with a looping standby effect, an attack
 * that jumps to the target and back, and hit and death reactions. Standby, Attack and Hit only
 * start animation states. The work that follows is driven by named Spine events, which reach the
 * three callbacks registered in SetInfo and removed in OnDisable. AttackRun waits on AttackFinish,
 * and only the "attack_end" event sets it, so the coroutine keeps waiting until that event fires
 * or Standby stops it. Hits apply the new score at "hit_effect" and go back to Standby at
 * "hit_end". Deaths zero the score and call SetDeath at "death_end".
 */
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using BigInteger = System.Numerics.BigInteger;
using Event = Spine.Event;

public class GameMonsterYaSiTaLu : GameMonsterBase
{
    /// <summary>
    /// Cleared when an attack animation starts and set back by the "attack_end" event; AttackRun
    /// polls it on every fixed step.
    /// </summary>
    bool AttackFinish = true;

    /// <summary>
    /// Handle of the running AttackRun, kept so a new Attack or a Standby can stop it; it is null
    /// when no attack is running.
    /// </summary>
    Coroutine AttackLive;
    Coroutine HitLive;
    /// <summary>
    /// Keeps the skeleton's material from before a flash. A flash that starts while another is
    /// still running then clones this stored material rather than the running flash's copy.
    /// </summary>
    Material FlashOriginalMat;

    /// <summary>
    /// Particle component of the standby prefab. It is created on the first Standby whose load
    /// callback returns an object, and reused by later calls.
    /// </summary>
    ParticleHelper StandbyEffect;

    void OnDisable()
    {
        // Unregisters the same three handlers that SetInfo adds, so a disabled monster stops
        // reacting to events from its animations.
        Helper.RemoveEventTrigger(OnAttackStateCallback);
        Helper.RemoveEventTrigger(OnHitStateCallback);
        Helper.RemoveEventTrigger(OnDeathStateCallback);
    }

    public override void SetInfo(Proto.MonsterInfo info, bool isRight)
    {
        base.SetInfo(info, isRight);
        // Each handler receives every Spine event and filters by event name itself.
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
        // Looped standby state; hit_end and the end of AttackRun both come back through this
        // method.
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Standby, true);
        // The effect loads asynchronously and StandbyEffect stays null until its callback runs, so
        // a second Standby before then requests another instance.
        if (StandbyEffect == null)
        {
            Self.GetModel().GetComponent<SpineHelper>().CreateEffect(
                "effect.monster", 
                $"Assets/Effect/Monster/Standby/mo_{Config.ResId}_standby.prefab",
                Self.GetModel().transform.Find("AttackPoint"),
                (go) =>
                {
                    if (go != null)
                    {
                        StandbyEffect = go.GetComponent<ParticleHelper>();
                    }
                    StandbyEffect.Play(true);
                }
                );
        }
        else
        {
            StandbyEffect.Play(true);
        }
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
    /// Order: load the standby_end effect and wait for it, jump to the target's interactive point,
    /// stop the idle effect and play Attack, wait for "attack_end", jump back to the root node,
    /// then return to Standby.
    /// </summary>
    IEnumerator AttackRun()
    {
        var next = new WaitForFixedUpdate();
        GameObject tempEff = null;
        Self.GetModel().GetComponent<SpineHelper>().CreateEffect(
                "effect.monster",
                $"Assets/Effect/Monster/Standby/mo_{Config.ResId}_standby_end.prefab",
                Self.GetModel().transform.Find("AttackPoint"),
                (go) =>
                {
                    go.transform.SetParent(Self.transform);
                    tempEff = go;
                }
            );
        // WaitUntil uses Unity's implicit GameObject-to-bool conversion, so it resumes once the
        // load callback has stored a live object.
        yield return new WaitUntil(() => { return tempEff; });
        yield return MoveRun(Target, true);
        AttackFinish = false;
        // Resets the base class's AttackStep counter before the new attack animation starts.
        AttackStep = 0;
        StandbyEffect.Stop(true);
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
    /// Plays the move loop and the sound, turns toward the destination and waits 0.4 s. It then
    /// spawns the move effect at the destination and, once that has loaded, sets the position in
    /// one step. With toInteractive the destination is the target's interactive point; otherwise it
    /// is targetItem's root node, and the slot facing is restored afterwards.
    /// </summary>
    IEnumerator MoveRun(GameMonsterItem targetItem, bool toInteractive)
    {
        MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_1001_Attack);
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
        // Scale x is 1 when the destination lies to the left and -1 otherwise; e.g. a destination
        // at x 100 with the monster at x 300 gives 1.
        transform.localScale = new Vector3(
            target.position.x < transform.position.x ? 1 : -1,
            1,
            1
        );
        yield return new WaitForSeconds(0.4f);
        GameObject tempEff = null;
        Self.GetModel().GetComponent<SpineHelper>().CreateEffect(
            "effect.monster",
            $"Assets/Effect/Monster/Move/mo_{Config.ResId}_move.prefab",
            Self.GetModel().transform,
            (go) =>
            {
                // The effect is placed at the destination, parented to Self, then lifted 85 units
                // along local up, so it shows above the spot the monster is about to take.
                go.transform.position = target.position;
                go.transform.SetParent(Self.transform);
                go.transform.localPosition += Vector3.up * 85;
                tempEff = go;
            }
            );
        yield return new WaitUntil(() => { return tempEff;  });
        transform.position = target.position;
        if(!toInteractive)
            transform.localScale = new Vector3(
                IsRight ? 1 : -1,
                1,
                1
            );
    }

    /// <summary>
    /// Info.Score is parsed as a decimal BigInteger string, and a score of 0 or less marks death.
    /// Only a final hit with such a score plays Death. For example, isFinal false with Score "0"
    /// sets IsDeath true but still plays Hit.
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
    /// Swaps in a copy of the skeleton material and ramps its _AddColor from white to black over
    /// 0.1 s of fixed steps. It then restores the stored material and destroys the copy. With
    /// fixedDeltaTime 0.02 the steps use t = 0, 0.2, 0.4 and so on until elapsed time reaches 0.1.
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
        // Cleared so the next flash that starts with none running reads the skeleton's material
        // afresh.
        FlashOriginalMat = null;
        Destroy(flashMat);
    }

    /// <summary>
    /// "attack_start" spawns the attack effect at this model's AttackPoint. "attack_effect" spawns
    /// the hit effect on the target, calls the target's Hit and plays the hit sound. "attack_end"
    /// releases AttackRun. Target and TargetInfo must already be set by Attack.
    /// </summary>
    void OnAttackStateCallback(TrackEntry entry, Event e)
    {
        // 攻击特效
        if (e.Data.Name == "attack_start")
        {
            GetComponent<SpineHelper>().CreateEffect(
               "effect.monster",
               $"Assets/Effect/Monster/Attack/mo_{Config.ResId}_attack.prefab",
               Self.GetModel().transform.Find("AttackPoint")
            );
        }
        // 击中特效
        if (e.Data.Name == "attack_effect")
        {
            Target.GetModel().GetComponent<SpineHelper>().CreateEffect(
                "effect.monster",
                $"Assets/Effect/Monster/Hit/mo_{Config.ResId}_hit.prefab",
                Target.GetModel().transform.Find("HitPoint")
                );
            // isFinal true makes the target write TargetInfo's score at its own "hit_effect"
            // event, or zero it and die if that score is not positive.
            Target.GetModel().GetComponent<GameMonsterBase>().Hit(true, TargetInfo);
            MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_1001_Hit);
        }
        if(e.Data.Name == "attack_end")
            AttackFinish = true;
    }

    /// <summary>
    /// "hit_start" flashes and "hit_effect" writes the parsed score, but only for a final hit.
    /// "hit_end" returns to Standby, which also stops any running attack.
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
    /// "death_effect" zeroes the score for a final hit, and "death_end" hands over to
    /// Self.SetDeath.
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
