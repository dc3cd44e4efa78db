/*
 * Drives a hero model that attacks with projectiles through appear, standby, idle, attack, hit,
 * death, fail and win animations, reacting to named Spine events through six callbacks that
 * SetInfo registers and OnDisable removes. Appear and idle animations hand back to standby, and a
 * count of finished standby loops plays one idle animation after a random 7 to 9 loops. During an
 * attack, each attack_effect event fires a projectile loaded asynchronously. Its arrival spawns a
 * hit effect and hits the target, and the hit that brings AttackStep up to SkinConfig.AttackStep
 * is marked final. Incoming hits play the hit animation, whose events start a material flash, call
 * PopHP on a final hit and return to standby.
 */
using System.Collections;
using Proto;
using UnityEngine;
using UnityEngine.UI;

public class GameHeroAXiuLuo : GameHeroBase
{
    /// <summary>
    /// Raised by attack_end; AttackRun polls it every fixed update and then returns to standby.
    /// </summary>
    private bool AttackFinish = true;

    private Coroutine AttackLive;

    private Coroutine HitLive;

    /// <summary>
    /// Base material shared by overlapping flashes; the first flash sets it and whichever flash
    /// restores it clears it.
    /// </summary>
    private Material FlashOriginalMat;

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

        // Each return to standby restarts the idle countdown with a new random target of 7 to 9
        // loops.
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
        if (null != AttackLive)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
        }

        Target = targetItem;
        TargetIsBoss = isBoss;
        TargetWillDeath = willKill;

        // AttackStep is reset inside AttackRun, so projectiles are counted from zero for every
        // attack.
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
        // Projectile hits do not wait on this loop; they arrive through Shoot's callbacks even
        // after attack_end has ended it.
        while (!AttackFinish)
        {
            yield return next;
        }

        Standby();
        AttackLive = null;
    }

    // 射击
    private void Shoot()
    {
        // 射击起点
        Transform origin = transform.Find("AttackPoint");
        // 目标的受击点
        Transform target = Target.GetModel().transform.Find("HitPoint");

        // 加载射击特效
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.hero", string.Format("Assets/Effect/Hero/Attack/hero_{0}_shoot.prefab", SkinConfig.Id), (o) =>
        {
            // origin and target were looked up before the asynchronous load, so the callback uses
            // those transforms; a null asset spawns no projectile, and that shot delivers no hit.
            if (null != o)
            {
                // 生成
                GameObject go = Instantiate<GameObject>(o, origin);
                // Parenting under AttackPoint and zeroing the local position starts the projectile
                // at the attack point; eulerAngles is world rotation, so it is zeroed regardless
                // of AttackPoint's rotation.
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.eulerAngles = Vector3.zero;

                // 设置射击起点与目标
                go.GetComponent<ShootEffectHelper>().SetShoot(origin, target, null, null, (helper) =>
                {
                    // 命中后在目标受击点创建hit特效
                    AttackStep++;
                    // AttackStep counts landed projectiles: with SkinConfig.AttackStep 3, the
                    // first two land as non-final hits and the third as the final one, and any
                    // later landing is also final.
                    Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.hero", string.Format("Assets/Effect/Hero/Hit/hero_{0}_hit.prefab", SkinConfig.Id), Target.GetModel().transform.Find("HitPoint"), null);

                    // 判定是否达到技能攻击次数
                    if (AttackStep < SkinConfig.AttackStep)
                    {
                        // 未达到次数，非最终受击
                        if (TargetIsBoss)
                        {
                            Target.GetModel().GetComponent<GameBossBase>().Hit(false, TargetWillDeath);
                        }
                        else
                        {
                            Target.GetModel().GetComponent<GameHeroBase>().Hit(false, TargetWillDeath);
                        }
                    }
                    else
                    {
                        // 达到次数，最终受击
                        if (TargetIsBoss)
                        {
                            Target.GetModel().GetComponent<GameBossBase>().Hit(true, TargetWillDeath);
                        }
                        else
                        {
                            Target.GetModel().GetComponent<GameHeroBase>().Hit(true, TargetWillDeath);
                        }
                    }

                    // 销毁射击特效
                    GameObject.Destroy(helper.gameObject);
                });
            }
        });
    }

    // 被击
    public override void Hit(bool isFinal, bool willDeath)
    {
        IsFinal = isFinal;
        IsDeath = willDeath;

        // Non-final hits, and final hits that do not kill, play the hit animation; only a final
        // killing hit plays death.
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
        if (null == FlashOriginalMat)
        {
            // While an earlier flash is running, Ske.material is that flash's copy, so the first
            // flash's original is kept and reused as the source.
            FlashOriginalMat = Ske.material;
        }
        Material originalMat = FlashOriginalMat;

        // 创建材质副本
        Material flashMat = new Material(originalMat);
        // The new copy replaces any earlier copy on Ske; the earlier flash will then find
        // Ske.material changed and leave the restore to this one.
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
            // With a 0.02 s fixed step, t runs 0, 0.2, 0.4, 0.6, 0.8, fading AddColor from white
            // through 0.8 to 0.2 grey.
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
            // Only the flash whose copy is still shown restores the original and clears
            // FlashOriginalMat; an overtaken flash just destroys its own copy below.
            Ske.material = originalMat;
            FlashOriginalMat = null;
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
        // appear_end hands over to standby, which also starts the idle countdown.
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
            // Example: with LeisureRule 8, the eighth standby_end plays the idle animation once;
            // leisure_end then calls Standby, which rolls a new rule.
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

        if (e.Data.Name == "attack_effect")
        {
            // 射击由此开始
            Shoot();
        }

        if (e.Data.Name == "attack_end")
        {
            AttackFinish = true;
        }
    }

    // 被击状态回调
    private void OnHitStateCallback(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "hit_start")
        {
            // The flash is started by the hit animation's own hit_start event, not by Hit.
            StartCoroutine(FlashRun());
        }

        if (e.Data.Name == "hit_effect")
        {
            // Only a final hit calls Self.PopHP here; non-final hits from a multi-projectile
            // attack only animate.
            if (IsFinal)
            {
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
            // A killing hit goes to Death instead of the hit animation, so its PopHP call comes
            // from death_effect.
            Self.PopHP();
        }

        if (e.Data.Name == "death_end")
        {
        }
    }
}
