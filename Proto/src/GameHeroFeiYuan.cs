/*
 * Drives a hero model through appear, standby, idle, attack, hit, death, fail and win animations,
 * reacting to named Spine events through six callbacks that SetInfo registers and OnDisable
 * removes. Standby loops count toward a random 7 to 9 before one idle animation plays. An attack
 * spawns an effect at the hero's AttackPoint on attack_effect. On attack_end it raises
 * AttackFinish, hits the target once as its final hit and spawns a hit effect at the target's
 * HitPoint. Incoming hits play the hit animation, whose events flash the material, call PopHP on a
 * final hit and return to standby.
 */
using System.Collections;
using Proto;
using UnityEngine;
using UnityEngine.UI;

public class GameHeroFeiYuan : GameHeroBase
{
    /// <summary>
    /// Raised at attack_end; AttackRun checks it only at each fixed update.
    /// </summary>
    private bool AttackFinish = true;

    private Coroutine AttackLive;

    private Coroutine HitLive;

    /// <summary>
    /// Original material kept while flashes overlap; the flash that puts it back clears it.
    /// </summary>
    private Material FlashBaseMat;

    // 停用
    private void OnDisable()
    {
        Helper.RemoveEventTrigger(OnAppearStateCallback);
        Helper.RemoveEventTrigger(OnStandbyStateCallback);
        Helper.RemoveEventTrigger(OnLeisureStateCallback);
        Helper.RemoveEventTrigger(OnAttackStateCallback);
        Helper.RemoveEventTrigger(OnHitStateCallback);
        Helper.RemoveEventTrigger(OnDeathStateCallback);
    }

    // 设置信息
    public override void SetInfo(PlayerInfo info, bool isRight)
    {
        base.SetInfo(info, isRight);
        Helper.AddEventTrigger(OnAppearStateCallback);
        Helper.AddEventTrigger(OnStandbyStateCallback);
        Helper.AddEventTrigger(OnLeisureStateCallback);
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnHitStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    // 出现
    public override void Appear()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Appear, false);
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

        // Re-entering standby restarts the idle countdown with a fresh target of 7 to 9 loops.
        LeisureStep = 0;
        LeisureRule = RandomLeisureRule();
        Helper.PlayHeroState(SpineHelper.EHeroState.Standby, true);
    }

    // 闲置
    public override void Leisure()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Leisure, false);
    }

    // 攻击
    public override void Attack(GameHeroItem targetItem, bool isBoss, bool willKill)
    {
        // Restarting an attack stops the old coroutine first, so AttackLive tracks at most one
        // AttackRun.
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
        Helper.PlayHeroState(SpineHelper.EHeroState.Attack, false);
        while (!AttackFinish)
        {
            yield return next;
        }

        // Standby clears AttackLive and loops the standby animation.
        Standby();
        AttackLive = null;
    }

    // 被击
    public override void Hit(bool isFinal, bool willDeath)
    {
        IsFinal = isFinal;
        IsDeath = willDeath;

        // Only a final hit flagged to kill plays Death; every other hit plays the hit animation.
        if (!IsFinal)
        {
            Helper.PlayHeroState(SpineHelper.EHeroState.Hit, false);
            return;
        }
        else
        {
            if (IsDeath)
            {
                Death();
            }
            else
            {
                Helper.PlayHeroState(SpineHelper.EHeroState.Hit, false);
            }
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
        Material originalMat = FlashBaseMat != null ? FlashBaseMat : Ske.material;
        // Reusing FlashBaseMat when it is set keeps a flash that starts during another from
        // copying that flash's copy.
        FlashBaseMat = originalMat;

        // 创建材质副本
        Material flashMat = new Material(originalMat);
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
            // With a 0.02 s fixed step, t runs 0, 0.2, 0.4, 0.6, 0.8, fading AddColor through 1,
            // 0.8, 0.6, 0.4 and 0.2 before the exact black set below.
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
        if (Ske.material == flashMat)
        {
            // Restoring only when this flash's copy is still on Ske lets the newest flash handle
            // the restore; an older flash just destroys its own copy.
            Ske.material = originalMat;
            FlashBaseMat = null;
        }
        Destroy(flashMat);
    }

    // 死亡
    public override void Death()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Death, false);
    }

    // 失败
    public override void Fail()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Fail, true);
    }

    // 胜利
    public override void Win()
    {
        Helper.PlayHeroState(SpineHelper.EHeroState.Win, true);
    }

    // 出现状态回调
    private void OnAppearStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "appear_end")
        {
            Standby();
        }
    }

    // 待机状态回调
    private void OnStandbyStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "standby_end")
        {
            // Example: with LeisureRule 9, the ninth standby_end plays idle once; Standby, called
            // at leisure_end, then rolls a new rule.
            LeisureStep++;
            if (LeisureStep == LeisureRule)
            {
                LeisureStep = 0;
                LeisureRule = RandomLeisureRule();
                Leisure();
            }
        }
    }

    // 闲置状态回调
    private void OnLeisureStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "leisure_end")
        {
            Standby();
        }
    }

    // 攻击状态回调
    private void OnAttackStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "attack_start")
        {
        }

        // The attack effect is parented to this hero's AttackPoint and delivers no hit by itself.
        if (e.Data.Name == "attack_effect")
        {
            // 实例化spine effect特效组件
            Helper.CreateEffect("effect.hero", string.Format("Assets/Effect/Hero/Attack/hero_{0}_attack.prefab", SkinConfig.Id), transform.Find("AttackPoint"), null);
        }

        if (e.Data.Name == "attack_end")
        {
            // Raising the flag first does not end AttackRun at once; the coroutine resumes at the
            // next fixed update, after the hit and effect below are issued.
            AttackFinish = true;
            // 根据目标类型取对应组件进行受击
            if (TargetIsBoss)
            {
                Target.GetModel().GetComponent<GameBossBase>().Hit(true, TargetWillDeath);
            }
            else
            {
                Target.GetModel().GetComponent<GameHeroBase>().Hit(true, TargetWillDeath);
            }

            // The hit effect path is built from SkinConfig.Id, e.g. Id 4 gives hero_4_hit.prefab,
            // and the effect is parented to the target's HitPoint.
            Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.hero", string.Format("Assets/Effect/Hero/Hit/hero_{0}_hit.prefab", SkinConfig.Id), Target.GetModel().transform.Find("HitPoint"), null);
        }
    }

    // 被击状态回调
    private void OnHitStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "hit_start")
        {
            // Each hit_start starts a new flash without stopping an earlier one; FlashBaseMat
            // keeps overlapping flashes copying the same original.
            StartCoroutine(FlashRun());
        }

        if (e.Data.Name == "hit_effect")
        {
            if (IsFinal)
            {
                // 最终受击时扣除一次生命值
                Self.PopHP();
            }
        }

        if (e.Data.Name == "hit_end")
        {
            // hit_end returns to standby, which also stops any attack coroutine still running on
            // this hero.
            Standby();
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
            // Killing hits skip the hit animation, so their PopHP call comes from death_effect.
            Self.PopHP();
        }

        if (e.Data.Name == "death_end")
        {
        }
    }
}
