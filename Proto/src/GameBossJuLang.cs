/*
 * Drives one boss model through its standby, attack, hit and death animations, reacting to named
 * Spine events routed to three callbacks that SetInfo registers and OnDisable removes. Attack
 * starts a coroutine that plays the attack animation and waits. The attack_end event delivers one
 * final hit to the target and raises AttackFinish, after which the coroutine returns the boss to
 * standby. A non-final hit runs a 0.1-second white-to-black flash on a copied material, while a
 * final hit plays the death animation, whose death_effect event calls Self.PopHP.
 */
using System.Collections;
using Proto;
using UnityEngine;
using UnityEngine.UI;

public class GameBossJuLang : GameBossBase
{
    /// <summary>
    /// Lowered when AttackRun starts and raised by the attack_end callback; AttackRun polls it
    /// every fixed update.
    /// </summary>
    private bool AttackFinish = true;

    private Coroutine AttackLive;

    private Coroutine HitLive;

    /// <summary>
    /// Material that was on Ske before the current flash; FlashMat is the per-flash copy and is
    /// non-null only until the flash finishes or is restored.
    /// </summary>
    private Material FlashOriginal;

    private Material FlashMat;

    // 停用
    private void OnDisable()
    {
        // Removes the same three callbacks SetInfo adds, so a disabled boss no longer handles
        // Spine events through them.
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

        if (null != HitLive)
        {
            StopCoroutine(HitLive);
            HitLive = null;
        }

        // Stopping FlashRun part-way leaves the copied material on Ske; RestoreFlash puts the
        // original back and destroys the copy.
        RestoreFlash();
        Helper.PlayBossState(SpineHelper.EBossState.Standby, true);
    }

    // 攻击
    public override void Attack(GameHeroItem targetItem, bool isBoss, bool willKill)
    {
        // A new attack replaces any running one, and the earlier coroutine is stopped before the
        // target fields are overwritten.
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
        // The loop ends only after OnAttackStateCallback sees attack_end; if that event does not
        // fire, the boss stays here.
        while (!AttackFinish)
        {
            yield return next;
        }

        // Standby stops any running hit flash, restores the material and loops the standby
        // animation.
        Standby();
        AttackLive = null;
    }

    // 被击
    public override void Hit(bool isFinal, bool willDeath)
    {
        IsFinal = isFinal;
        IsDeath = willDeath;

        // Non-final hits only flash; a final hit goes straight to Death whatever willDeath is.
        if (!IsFinal)
        {
            if (null != HitLive)
            {
                StopCoroutine(HitLive);
                HitLive = null;
            }

            // Restoring first keeps the new FlashRun from taking the previous copy as the original
            // material.
            RestoreFlash();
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
            // t grows by fixedDeltaTime / 0.1 per step; with a 0.02 s fixed step, t runs 0, 0.2,
            // 0.4, 0.6, 0.8 and AddColor fades from white through 0.8, 0.6, 0.4 and 0.2 grey.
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
        Ske.material = originalMat;
        // The copy is destroyed and FlashMat cleared, so a later RestoreFlash finds nothing to
        // undo.
        Destroy(flashMat);
        FlashMat = null;
        HitLive = null;
    }

    // Puts back the original material if a flash was cut short.
    private void RestoreFlash()
    {
        // FlashOriginal is read only while FlashMat is set, and FlashRun writes both fields
        // together.
        if (null != FlashMat)
        {
            Ske.material = FlashOriginal;
            Destroy(FlashMat);
            FlashMat = null;
        }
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
        }

        // Spawns the attack effect at this boss's AttackPoint and two hit effects on the target
        // model; paths come from Config.Id, e.g. Id 5 gives boss_5_attack.prefab.
        if (e.Data.Name == "attack_effect")
        {
            // 实例化spine effect特效组件
            GetComponent<SpineHelper>().CreateEffect("effect.boss", string.Format("Assets/Effect/Boss/Attack/boss_{0}_attack.prefab", Config.Id), transform.Find("AttackPoint"), (p) =>
            {
                // Mirrors the attack effect on x when IsRight is set, giving scale (-1, 1, 1).
                p.transform.localScale = new Vector3(IsRight ? -1 : 1, 1, 1);
            });

            Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.boss", string.Format("Assets/Effect/Boss/Hit/boss_{0}_hit_01.prefab", Config.Id), Target.GetModel().transform, null);
            Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.boss", string.Format("Assets/Effect/Boss/Hit/boss_{0}_hit_02.prefab", Config.Id), Target.GetModel().transform, null);
        }

        // The target gets a single hit, marked final, before AttackFinish lets AttackRun return to
        // standby.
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
            // In this class, Self.PopHP is called only from the death_effect event.
            Self.PopHP();
        }

        if (e.Data.Name == "death_end")
        {
        }
    }
}
