/*
 * Drives a ranged monster from its Spine animation events. AttackRun plays the attack once and
 * waits until "attack_end" sets AttackFinish; the "attack_effect" event spawns the attack effect
 * at this model's AttackPoint and fires a projectile whose arrival calls Hit on the target. Hit
 * picks the hit or death animation from the parsed score, and the hit and death handlers flash the
 * skeleton, write the score and end in Standby or SetDeath. SetInfo registers the three handlers
 * that OnDisable removes.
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

public class GameMonsterRenXing : GameMonsterBase
{
    private Coroutine AttackLive;
    private Coroutine HitLive;
    /// <summary>
    /// True except while AttackRun waits; only the "attack_end" event sets it back.
    /// </summary>
    private bool AttackFinish = true;
    private Material FlashOriginalMat;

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
        // Base setup runs first; the handlers are added on every call and removed only in
        // OnDisable.
        base.SetInfo(info, isRight);

         /*--------------------------注册--------------------------*/
        Helper.AddEventTrigger(OnAttackStateCallback);
        Helper.AddEventTrigger(OnHitStateCallback);
        Helper.AddEventTrigger(OnDeathStateCallback);
    }

    public override void Standby()
    {
        // A "hit_end" that arrives during an attack stops it here before the standby loop plays.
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
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Standby, true);
    }

    /// <summary>
    /// A new attack replaces one in progress. A projectile already in flight keeps the Target and
    /// TargetInfo it was fired with.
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
    /// If Standby runs before "attack_end", this coroutine is stopped at its wait and never reaches
    /// the end.
    /// </summary>
    IEnumerator AttackRun()
    {
        WaitForFixedUpdate wffu = new WaitForFixedUpdate();
        /*--------------------------攻击--------------------------*/
        AttackFinish = false;
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Attack, false);
        while (!AttackFinish)
        {
            yield return wffu;
        }

        /*--------------------------安静--------------------------*/
        Standby();

        // Standby already set this to null, since the field still held this coroutine when it was
        // called.
        AttackLive = null;
    }

    /// <summary>
    /// The lambdas capture the local copies of Target and TargetInfo rather than the fields, so
    /// later changes to the fields do not redirect this shot.
    /// </summary>
    void Shoot()
    {
        Transform origin = transform.Find("AttackPoint");
        Transform target = Target.GetModel().transform.Find("HitPoint");
        var shotTarget = Target;
        var shotTargetInfo = TargetInfo;

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.monster", $"Assets/Effect/Monster/Attack/mo_{Config.ResId}_shoot.prefab", go =>
        {
            // If the prefab does not load, no projectile exists and this shot never calls Hit.
            if (go != null)
            {
                GameObject bullGo = UnityEngine.Object.Instantiate(go, origin);
                bullGo.transform.localPosition = Vector3.zero;
                bullGo.transform.localScale = Vector3.one;

                Vector2 targetDirection = target.position - origin.position;
                // The rotation is the signed angle from the left-pointing axis to the target, with
                // no change for side. Example: a target straight above, direction (0, 1), gives
                // -90, because a clockwise turn takes the left axis to up.
                bullGo.transform.eulerAngles = new Vector3(0, 0, Vector2.SignedAngle(Vector2.left, targetDirection));

                bullGo.GetComponent<ShootEffectHelper>().SetShoot(origin, target, null, null, helper =>
                {
                    shotTarget.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.monster", $"Assets/Effect/Monster/Hit/mo_{Config.ResId}_hit.prefab", target);
                    shotTarget.GetModel().GetComponent<GameMonsterBase>().Hit(true, shotTargetInfo);
                    MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_201_Hit);
                    UnityEngine.Object.Destroy(helper.gameObject);
                });
            }
        });
    }

    /// <summary>
    /// IsFinal and Info are kept for the later hit and death events. Example: Score "0" with
    /// isFinal true plays Death; Score "5" plays Hit; any non-final hit plays Hit. A score that is
    /// not an integer makes BigInteger.Parse throw.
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
        // Without a skeleton only the warning is logged and no material changes.
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }
        
        // 创建材质实列
        if (FlashOriginalMat == null) FlashOriginalMat = Ske.material;
        // The original is captured only if no flash holds it, so an overlapping flash copies the
        // real material, not another flash's white copy.
        Material originalMat = FlashOriginalMat;
        Material flashMat = new Material(originalMat);
        Ske.material = flashMat;
        // 设置参数
        float totalDuration = 0.1f;
        float elapsedTime = 0f;
        Color currentColor = Color.white;
        flashMat.SetColor("_AddColor", currentColor);
        WaitForFixedUpdate wffu = new WaitForFixedUpdate();
        // The added colour fades from white to black over 0.1 seconds. Example: with a fixed step
        // of 0.02, five steps run at t = 0, 0.2, 0.4, 0.6 and 0.8.
        while (elapsedTime < totalDuration)
        {
            float t = elapsedTime / totalDuration;
            currentColor = Color.Lerp(Color.white, new Color(0, 0, 0, 1), t);
            flashMat.SetColor("_AddColor", currentColor);

            elapsedTime += Time.fixedDeltaTime;
            yield return wffu;
        }
        
        flashMat.SetColor("_AddColor", new Color(0, 0, 0, 1));

        // Putting back the saved material and clearing the field lets the next flash capture
        // again; the copy is then destroyed.
        Ske.material = originalMat;
        FlashOriginalMat = null;
        UnityEngine.Object.Destroy(flashMat);
    }
    #endregion
    #region 动画回调
    /// <summary>
    /// The handlers share one event stream and filter by name; the attack effect and a shot come on
    /// each "attack_effect" in the animation.
    /// </summary>
    private void OnAttackStateCallback(TrackEntry entry, Event e)
    {
        if (e.Data.Name.Equals("attack_effect"))
        {
            MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_201_Attack);
            GetComponent<SpineHelper>().CreateEffect("effect.monster", $"Assets/Effect/Monster/Attack/mo_{Config.ResId}_attack.prefab", Self.GetModel().transform.Find("AttackPoint"));
            Shoot();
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
            // Flash coroutines are not tracked, so hits close together each start their own.
            StartCoroutine(FlashRun());
        }
            
        if (e.Data.Name.Equals("hit_effect"))
        {
            // Only a final hit writes the score taken from the info stored by Hit.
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
            StartCoroutine(FlashRun());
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
