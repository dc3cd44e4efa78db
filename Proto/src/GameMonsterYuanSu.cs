/*
 * Drives a monster that attacks from where it stands and reacts to hits and death. Attack plays
 * the attack state and waits on AttackFinish. The "attack_effect" event spawns the attack and hit
 * effects, damages the target and plays sounds, and "attack_end" releases the wait. Hit and death
 * animations report through their own events, which flash the model, apply or zero the score, and
 * then return to Standby or call SetDeath.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using BigInteger = System.Numerics.BigInteger;
using Event = Spine.Event;

public class GameMonsterYuanSu : GameMonsterBase
{
    /// <summary>
    /// Cleared as the attack animation starts and set by "attack_end"; polled by AttackRun.
    /// </summary>
    bool AttackFinish = true;


    /// <summary>
    /// Running AttackRun, stopped by a new Attack or by Standby.
    /// </summary>
    Coroutine AttackLive;
    Coroutine HitLive;
    /// <summary>
    /// Material stored before a flash, so a flash that starts during another one clones the real
    /// original.
    /// </summary>
    Material FlashOriginalMat;

    void OnDisable()
    {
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

    /// <summary>
    /// No position or facing is reset here because this monster never leaves its slot.
    /// </summary>
    public override void Standby()
    {
        if(AttackLive != null)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
        }
        if(HitLive != null)
        {
            StopCoroutine(HitLive);
            HitLive = null;
        }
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
    /// Plays the attack in place and waits, one fixed step at a time, until "attack_end" sets
    /// AttackFinish, then returns to Standby.
    /// </summary>
    IEnumerator AttackRun()
    {
        var next = new WaitForFixedUpdate();
        AttackFinish = false;
        // Resets the base class's AttackStep counter for the new attack.
        AttackStep = 0;
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Attack);
        while (!AttackFinish)
        {
            yield return next;
        }
        Standby();
        AttackLive = null;
    }

    /// <summary>
    /// A parsed score of 0 or less sets IsDeath, and only a final hit then plays Death; every other
    /// combination plays Hit.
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
    /// Ramps _AddColor on a copied material from white to black over 0.1 s of fixed steps, then
    /// restores the stored material and destroys the copy.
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
        // Cleared so the next flash that starts alone reads the current material.
        FlashOriginalMat = null;
        Destroy(flashMat);
    }
    /// <summary>
    /// Both effects are created through the target's SpineHelper: the attack effect at this model's
    /// AttackPoint, the hit effect at the target's root node. The target's Hit is then called as
    /// final with TargetInfo.
    /// </summary>
    void OnAttackStateCallback(TrackEntry entry, Event e)
    {
        // 击中特效
        if (e.Data.Name == "attack_effect")
        {
            MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_601_Attack);
            Target.GetModel().GetComponent<SpineHelper>().CreateEffect(
               "effect.monster",
               $"Assets/Effect/Monster/Attack/mo_{Config.ResId}_attack.prefab",
               Self.GetModel().transform.Find("AttackPoint")
            );
            Target.GetModel().GetComponent<SpineHelper>().CreateEffect(
                "effect.monster",
                $"Assets/Effect/Monster/Hit/mo_{Config.ResId}_hit.prefab",
                Target.GetRootNode()
                );
            Target.GetModel().GetComponent<GameMonsterBase>().Hit(true, TargetInfo);
            MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_601_Hit);
        }
        if(e.Data.Name == "attack_end")
            AttackFinish = true;
    }

    /// <summary>
    /// "hit_start" flashes, "hit_effect" writes the parsed score only for a final hit, and
    /// "hit_end" returns to Standby.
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
    /// For a final death, "death_effect" zeroes the score, and "death_end" calls Self.SetDeath.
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
