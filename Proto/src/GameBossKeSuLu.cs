/*
 * Drives a second boss model through the same standby, attack, hit and death cycle, driven by
 * named Spine events routed to three callbacks that SetInfo registers and OnDisable removes.
 * Attack runs a coroutine that waits for attack_end, which delivers one final hit to the target
 * and raises AttackFinish before the boss returns to standby. Its attack effect is spawned on the
 * target model at attack_start. Non-final hits play a 0.1-second flash on a copied material, and
 * EndFlash undoes it when the flash finishes, is restarted or is cut short by Standby. A final hit
 * plays death.
 */
using System.Collections;
using Proto;
using UnityEngine;
using UnityEngine.UI;

public class GameBossKeSuLu : GameBossBase
{
    /// <summary>
    /// Lowered when AttackRun starts and raised by the attack_end callback, which ends AttackRun's
    /// wait loop.
    /// </summary>
    private bool AttackFinish = true;

    private Coroutine AttackLive;

    private Coroutine HitLive;

    private Material FlashOriginal;

    /// <summary>
    /// Per-flash copy of the material; it is non-null only between FlashRun's swap and EndFlash.
    /// </summary>
    private Material FlashMat;

    // 结束闪烁并恢复原始材质
    private void EndFlash()
    {
        // Without a live copy there is nothing to restore, so repeated calls do nothing.
        if (FlashMat == null)
        {
            return;
        }
        Ske.material = FlashOriginal;
        Destroy(FlashMat);
        FlashMat = null;
        // Clearing both fields drops the references to both materials once the flash is over.
        FlashOriginal = null;
    }

    // 停用
    private void OnDisable()
    {
        Helper.RemoveEventTrigger(OnStandbyStateCallback);
        Helper.RemoveEventTrigger(OnAttackStateCallback);
        Helper.RemoveEventTrigger(OnDeathStateCallback);
    }

    // 设置信息
    public override void SetInfo(HeroSkinConfig config, bool isRight)
    {
        base.SetInfo(config, isRight);
        Helper.AddEventTrigger(OnStandbyStateCallback);
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    // 待机
    public override void Standby()
    {
        if (null != AttackLive)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
        }
        // EndFlash runs here when a flash coroutine was still live, because stopping it skips
        // FlashRun's own cleanup.
        if (null != HitLive)
        {
            StopCoroutine(HitLive);
            HitLive = null;
            EndFlash();
        }

        Helper.PlayBossState(SpineHelper.EBossState.Standby, true);
    }

    // 攻击
    public override void Attack(GameHeroItem targetItem, bool isBoss, bool willKill)
    {
        if (null != AttackLive)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
        }

        Target = targetItem;
        TargetIsBoss = isBoss;
        TargetWillDeath = willKill;

        AttackLive = StartCoroutine(AttackRun());
    }

    // 攻击协程
    private IEnumerator AttackRun()
    {
        WaitForFixedUpdate next = new WaitForFixedUpdate();

        // 初始化数据
        AttackFinish = false;
        AttackStep = 0;

        // 执行
        Helper.PlayBossState(SpineHelper.EBossState.Attack, false);
        // Polled every fixed update until attack_end; Standby then stops any flash and loops the
        // standby animation.
        while (!AttackFinish)
        {
            yield return next;
        }

        Standby();
        AttackLive = null;
    }

    // 被击
    public override void Hit(bool isFinal, bool willDeath)
    {
        IsFinal = isFinal;
        IsDeath = willDeath;

        // Non-final hits flash; a final hit plays Death whatever willDeath is.
        if (!IsFinal)
        {
            if (null != HitLive)
            {
                StopCoroutine(HitLive);
                HitLive = null;
            }
            // Restores any earlier copy before FlashRun reads Ske.material, so the new flash
            // copies the real original.
            EndFlash();
            HitLive = StartCoroutine(FlashRun());
        }
        else
        {
            Death();
        }
    }

    /// <summary>
    /// 受击时让SpineGraphic的材质AddColor从1,1,1,1变为0,0,0,1
    /// 持续时间0.1秒
    /// </summary>
    private IEnumerator FlashRun()
    {
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }

        // 获取原始材质
        Material originalMat = Ske.material;

        // 创建材质副本
        Material flashMat = new Material(originalMat);
        FlashOriginal = originalMat;
        FlashMat = flashMat;
        Ske.material = flashMat;

        // 计算变化参数
        float totalDuration = 0.1f;
        float elapsedTime = 0f;
        Color color = Color.white;

        // 设置初始颜色
        flashMat.SetColor("_AddColor", color);
        WaitForFixedUpdate next = new WaitForFixedUpdate();

        // 更新颜色直到持续时间结束
        while (elapsedTime < totalDuration)
        {
            // With a 0.02 s fixed step, t runs 0, 0.2, 0.4, 0.6, 0.8, giving AddColor white, then
            // 0.8, 0.6, 0.4 and 0.2 grey.
            float t = elapsedTime / totalDuration;
            color = Color.Lerp(Color.white, new Color(0, 0, 0, 1), t);

            // 应用颜色到材质
            flashMat.SetColor("_AddColor", color);

            elapsedTime += Time.fixedDeltaTime;
            yield return next;
        }

        // 确保最终值准确
        flashMat.SetColor("_AddColor", new Color(0, 0, 0, 1));

        // 重置为原始材质
        EndFlash();
        // EndFlash has already put the original back and destroyed the copy; clearing HitLive
        // tells Standby that no flash needs stopping.
        HitLive = null;
    }

    // 死亡
    public override void Death()
    {
        Helper.PlayBossState(SpineHelper.EBossState.Death, false);
    }

    // 待机状态回调
    private void OnStandbyStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "standby_end")
        {
        }

    }

    // 攻击状态回调
    private void OnAttackStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "attack_start")
        {
            // The attack effect is parented to the target model rather than to an attack point,
            // e.g. Config.Id 2 loads boss_2_attack.prefab.
            Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.boss", string.Format("Assets/Effect/Boss/Attack/boss_{0}_attack.prefab", Config.Id), Target.GetModel().transform, null);
        }

        if (e.Data.Name == "attack_effect")
        {
        }

        // One final hit per attack; AttackFinish is raised after the target's Hit, so AttackRun
        // resumes at the next fixed update and calls Standby.
        if (e.Data.Name == "attack_end")
        {
            // 根据目标类型取对应组件进行受击
            if (TargetIsBoss)
            {
                Target.GetModel().GetComponent<GameBossBase>().Hit(true, TargetWillDeath);
            }
            else
            {
                Target.GetModel().GetComponent<GameHeroBase>().Hit(true, TargetWillDeath);
            }

            AttackFinish = true;
        }
    }

    // 死亡状态回调
    private void OnDeathStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "death_start")
        {
        }

        if (e.Data.Name == "death_effect")
        {
            // In this class, Self.PopHP is called from death_effect.
            Self.PopHP();
        }

        if (e.Data.Name == "death_end")
        {
        }
    }
}
