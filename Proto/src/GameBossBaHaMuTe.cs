/*
 * Drives one boss's attack, hit flash and death from the events of a Spine skeleton. SetInfo
 * registers three Spine event handlers through the SpineHelper, and OnDisable removes them. Attack
 * starts a coroutine that plays the attack state and waits until the "attack_end" event sets
 * AttackFinish, then returns the boss to standby. Each "attack_effect" event calls Shoot, which
 * loads a projectile asynchronously, counts AttackStep when it lands and sends an intermediate or
 * final hit to the target. A non-final hit flashes the skeleton's material, while a final hit
 * plays the death state, whose "death_effect" event pops the owner's HP.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Event = Spine.Event;
using Object = UnityEngine.Object;

public class GameBossBaHaMuTe : GameBossBase
{
    /// <summary>
    /// Handle of the running AttackRun coroutine, kept so that a new Attack or Standby can stop it;
    /// it is null when no attack is waiting.
    /// </summary>
    Coroutine AttackLive;
    Coroutine HitLive;
    /// <summary>
    /// Material the skeleton had before any flash began. It is kept across overlapping flashes so
    /// that a second flash copies this material and not the first flash's temporary copy, and it is
    /// cleared once restored.
    /// </summary>
    Material FlashOriginalMat;
    /// <summary>
    /// Set false when an attack starts and true by the "attack_end" Spine event, and AttackRun
    /// polls it. It starts true so that nothing waits before the first attack.
    /// </summary>
    bool AttackFinish = true;

    /// <summary>
    /// Removes the same three handlers that SetInfo adds, so events from the helper stop reaching a
    /// disabled boss.
    /// </summary>
    void OnDisable()
    {
        Helper.RemoveEventTrigger(OnStandbyStateCallback);
        Helper.RemoveEventTrigger(OnAttackStateCallback);
        Helper.RemoveEventTrigger(OnDeathStateCallback);
    }

    /// <summary>
    /// 设置基础信息
    /// </summary>
    /// <param name="config"></param>
    public override void SetInfo(Proto.HeroSkinConfig config, bool isRight)
    {
        // The base call stores the config and Helper and plays Standby, and the handlers below are
        // attached through that Helper.
        base.SetInfo(config, isRight);

        Helper.AddEventTrigger(OnStandbyStateCallback);
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    /// <summary>
    /// 待机
    /// </summary>
    public override void Standby()
    {
        // Cancels any attack still waiting for its end event, so that attack cannot force standby
        // again later.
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

        Helper.PlayBossState(SpineHelper.EBossState.Standby);
    }

    /// <summary>
    /// 攻击
    /// </summary>
    public override void Attack(GameHeroItem targetItem, bool isBoss, bool willKill)
    {
        // A new attack replaces one in progress, and the old coroutine stops waiting. A projectile
        // already loading from the old attack still runs its callback.
        if (AttackLive != null)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
        }

        // These are stored on the instance because Shoot reads them later from an animation event,
        // not from parameters.
        Target = targetItem;
        TargetIsBoss = isBoss;
        TargetWillDeath = willKill;
        AttackLive = StartCoroutine(AttackRun());
    }

    /// <summary>
    /// 攻击主流程函数
    /// </summary>
    /// <returns></returns>
    IEnumerator AttackRun()
    {
        var next = new WaitForFixedUpdate();
        AttackFinish = false;
        // The hit count for this attack restarts at zero, and each projectile that lands adds one.
        AttackStep = 0;
        Helper.PlayBossState(SpineHelper.EBossState.Attack, false);
        // Polls each fixed step until "attack_end" arrives. If that event never fires, this loop
        // runs until another Attack or Standby stops it.
        while (!AttackFinish)
        {
            yield return next;
        }

        Standby();
        AttackLive = null;
    }

    /// <summary>
    /// 发射
    /// </summary>
    void Shoot()
    {
        // The target transform is taken now, but the hit callback reads the Target field again
        // when it runs.
        var origin = transform.Find("AttackPoint");
        var target = Target.GetModel().transform.Find("HitPoint");
        // The prefab path is built from Config.Id. If the asset is missing, the result is null and
        // nothing is fired, so AttackStep does not advance for this shot.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.boss", $"Assets/Effect/Boss/Attack/boss_{Config.Id}_shoot.prefab", o =>
        {
            if (o != null)
            {
                var go = Object.Instantiate(o, origin);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.eulerAngles = Vector3.zero;
                go.GetComponent<ShootEffectHelper>().SetShoot(origin, target, null, null, (helper) =>
                {
                    AttackStep += 1;
                    //播放受击特效
                    Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.boss", $"Assets/Effect/Boss/Hit/boss_{Config.Id}_hit.prefab", Target.GetModel().transform);
                    // Example: with Config.AttackStep = 3, the landings that bring AttackStep to 1
                    // and 2 send non-final hits that only flash. The third landing (3 is not < 3)
                    // sends the final hit with TargetWillDeath.
                    if (AttackStep < Config.AttackStep)
                    {
                        // The target can be a boss or a hero, and TargetIsBoss chooses which
                        // component receives the hit.
                        if (TargetIsBoss)
                        {
                            Target.GetModel().GetComponent<GameBossBase>().Hit(false, true);
                        }
                        else
                        {
                            Target.GetModel().GetComponent<GameHeroBase>().Hit(false, true);
                        }
                    }
                    else
                    {
                        if (TargetIsBoss)
                        {
                            Target.GetModel().GetComponent<GameBossBase>().Hit(true, TargetWillDeath);
                        }
                        else
                        {
                            Target.GetModel().GetComponent<GameHeroBase>().Hit(true, TargetWillDeath);
                        }
                    }

                    Destroy(helper.gameObject);
                });
            }
        });
    }

    /// <summary>
    /// 受击
    /// </summary>
    public override void Hit(bool isFinal, bool willDeath)
    {
        // Stored in the base fields so that other code can read how this hit ended.
        IsFinal = isFinal;
        IsDeath = willDeath;
        // A non-final hit only flashes. A final hit goes straight to Death, whatever willDeath
        // says.
        if (!IsFinal)
        {
            // Each non-final hit starts its own FlashRun, and overlapping runs share
            // FlashOriginalMat.
            StartCoroutine(FlashRun());
            return;
        }

        Death();
    }

    private IEnumerator FlashRun()
    {
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }

        // 获取图形组件并备份原始材质
        Graphic graphic = Ske;
        // While another flash is running, graphic.material is that flash's copy, so the stored
        // pre-flash material is reused instead.
        Material originalMat = FlashOriginalMat != null ? FlashOriginalMat : graphic.material;
        FlashOriginalMat = originalMat;

        // 创建闪烁材质实例（避免修改共享材质）
        Material flashMat = new Material(originalMat);
        graphic.material = flashMat;

        // 配置参数
        float totalDuration = 0.1f; // 总持续时间
        float elapsedTime = 0f;

        Color currentColor = Color.white;
        flashMat.SetColor("_AddColor", currentColor);

        // 使用固定时间步长的等待
        var waitForFixedUpdate = new WaitForFixedUpdate();

        // 核心时间循环
        while (elapsedTime < totalDuration)
        {
            // 计算标准化进度 [0,1]
            float progress = elapsedTime / totalDuration;

            // 简化颜色插值计算
            currentColor = Color.Lerp(Color.white, new Color(0, 0, 0, 1), progress);

            // 每帧应用变化
            flashMat.SetColor("_AddColor", currentColor);

            // 时间累积（使用固定时间步长）
            elapsedTime += Time.fixedDeltaTime;

            yield return waitForFixedUpdate;
        }

        // 确保最终颜色正确应用
        flashMat.SetColor("_AddColor", new Color(0, 0, 0, 1));

        // 恢复原始材质
        if (graphic.material == flashMat)
        {
            graphic.material = originalMat;
            FlashOriginalMat = null;
        }

        // 销毁临时材质
        Destroy(flashMat);
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public override void Death()
    {
        // The death animation plays once, and the HP pop waits for its "death_effect" event.
        Helper.PlayBossState(SpineHelper.EBossState.Death, false);
    }

    #region Callback

    /// <summary>
    /// Each callback receives every Spine event of its state and filters by event name. The empty
    /// branches take no action.
    /// </summary>
    void OnStandbyStateCallback(TrackEntry trackEntry, Event e)
    {
        if (e.Data.Name == "standby_end")
        {
        }
    }

    void OnAttackStateCallback(TrackEntry trackEntry, Event e)
    {
        if (e.Data.Name == "attack_start")
        {
        }

        if (e.Data.Name == "attack_effect")
        {
            // One projectile is fired per "attack_effect" event, so an animation carrying several
            // of these events fires several projectiles.
            Shoot();
        }

        if (e.Data.Name == "attack_end")
        {
            // Releases the polling loop in AttackRun.
            AttackFinish = true;
        }
    }

    void OnDeathStateCallback(TrackEntry trackEntry, Event e)
    {
        if (e.Data.Name == "death_start")
        {
        }

        if (e.Data.Name == "death_effect")
        {
            // Self is the GameHeroItem found above this object in Awake.
            Self.PopHP();
        }

        if (e.Data.Name == "death_end")
        {
        }
    }

    #endregion
}
