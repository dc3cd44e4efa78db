/*
 * Runs one monster in battle through Spine animation states and their named events. SetInfo
 * registers attack, hit and death handlers, and OnDisable removes them. Attack starts a coroutine
 * that waits for attack_end while each attack_effect spawns a numbered cast effect, plays a sound
 * and launches a projectile whose landing advances AttackStep and calls Hit on the target monster.
 * Hit parses the target's new score to decide between the hit and death animations, and the hit
 * and death events flash the skeleton, push the score to Self and, at death_end, call
 * Self.SetDeath.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class GameMonsterASiMoDe : GameMonsterBase
{
    private bool AttackFinish = true; //攻击回合是否停止
    /// <summary>
    /// Index of the next attack_effect within one attack, starting at 1; it picks the numbered
    /// attack, shoot and hit effect prefabs.
    /// </summary>
    private int Step = 0;
    /// <summary>
    /// Running AttackRun coroutine, or null; stopped by a new Attack or by Standby.
    /// </summary>
    private Coroutine AttackLive;
    private Coroutine HitLive;
    /// <summary>
    /// Material shown before the current flash, so an overlapping flash copies and restores the
    /// real original.
    /// </summary>
    private Material FlashOriginalMat;

    /// <summary>
    /// Removes the three handlers SetInfo registered.
    /// </summary>
    private void OnDisable()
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

    public override void Standby()
    {
        // Stops a pending attack so its coroutine cannot call Standby again after attack_end.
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
        // Unlike the heroes, this Standby only loops the standby state and keeps no idle counter.
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Standby, true);
    }

    #region 攻击逻辑
    public override void Attack(GameMonsterItem targetItem, Proto.MonsterInfo targetInfo)
    {
        // A new attack cancels one that has not yet reached attack_end.
        if (AttackLive != null)
        {
            StopCoroutine(AttackLive);
            AttackLive = null;
        }

        Target = targetItem;
        TargetInfo = targetInfo;
        AttackLive = StartCoroutine(AttackRun());
    }

    private IEnumerator AttackRun()
    {
        WaitForFixedUpdate next = new WaitForFixedUpdate();
        // Resets the effect index and landing count, then waits each fixed update until attack_end
        // sets AttackFinish.
        Step = 1;
        AttackFinish = false;
        AttackStep = 0;
        Helper.PlayMonsterState(SpineHelper.EMonsterState.Attack);
        while (!AttackFinish)
        {
            yield return next;
        }
        Standby();
        AttackLive = null;
    }

    private void Shoot()
    {
        Transform origin = transform.Find("AttackPoint");
        Transform target = Target.GetModel().transform.Find("HitPoint");
        // Copies Step before the asynchronous load, because the attack_effect handler increments
        // Step right after calling Shoot; the callbacks then use the index of the shot that was
        // fired.
        int tempStep = Step;
        // The index is written after a literal 0, so Step 1 gives shoot_01 and Step 10 would give
        // shoot_010.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.monster", $"Assets/Effect/Monster/Attack/mo_{Config.ResId}_shoot_0{tempStep}.prefab", o =>
        {
            if (o != null)
            {
                GameObject effect = GameObject.Instantiate(o, origin);
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localScale = Vector3.one;

                effect.GetComponent<ShootEffectHelper>().SetShoot(origin, target, null, null, helper =>
                {
                    AttackStep++;
                    //播放敌人Hit特效
                    Target.GetModel().GetComponent<SpineHelper>().CreateEffect("effect.monster", $"Assets/Effect/Monster/Hit/mo_{Config.ResId}_hit_0{tempStep}.prefab", Target.GetModel().transform.Find("HitPoint"), null);
                    // The landing that reaches Config.AttackStep is final; with Config.AttackStep
                    // 3, landings 1 and 2 send Hit(false, TargetInfo) and landing 3 sends
                    // Hit(true, TargetInfo).
                    if (AttackStep < Config.AttackStep)
                    {
                        Target.GetModel().GetComponent<GameMonsterBase>().Hit(false, TargetInfo);
                    }
                    else
                    {
                        Target.GetModel().GetComponent<GameMonsterBase>().Hit(true, TargetInfo);
                    }
                    // Plays the same hit sound for every landing, then removes the projectile.
                    MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_901_Hit);
                    GameObject.Destroy(helper.gameObject);
                });
            }
        });
    }
    #endregion

    #region 受击逻辑
    public override void Hit(bool isFinal, Proto.MonsterInfo info)
    {
        IsFinal = isFinal;
        Info = info;
        // Score is a decimal string parsed as BigInteger; "120" leaves the monster alive while "0"
        // or "-5" marks it dead.
        if (System.Numerics.BigInteger.Parse(Info.Score) > 0)
        {
            IsDeath = false;
        }
        else
        {
            IsDeath = true;
        }

        // Non-final landings always play the hit animation; only the final one may switch to
        // Death.
        if (!isFinal)
        {
            Helper.PlayMonsterState(SpineHelper.EMonsterState.Hit);
            return;
        }
        if (IsDeath)
        {
            // Plays the death state directly; its events set the score to zero and finally call
            // SetDeath.
            Helper.PlayMonsterState(SpineHelper.EMonsterState.Death);
        }
        else
        {
            Helper.PlayMonsterState(SpineHelper.EMonsterState.Hit);
        }
    }

    /// <summary>
    /// 受击的炫光
    /// </summary>
    /// <returns></returns>
    private IEnumerator FlashRun()
    {
        if (Ske == null)
        {
            Debug.LogWarning("SkeletonGraphic组件不存在！");
            yield break;
        }

        // Reuses the stored original if a flash is already running, else takes the current
        // material.
        Material originalMat = FlashOriginalMat != null ? FlashOriginalMat : Ske.material;
        FlashOriginalMat = originalMat;
        Material flashMat = new Material(originalMat);
        Ske.material = flashMat;

        float totalDuration = 0.1f;
        float elapsedTime = 0f;
        Color endColor = Color.white;
        flashMat.SetColor("_AddColor", endColor);

        WaitForFixedUpdate next = new WaitForFixedUpdate();
        // Fades _AddColor from white to opaque black over 0.1 s; at a 0.02 s fixed step t runs 0,
        // 0.2, 0.4, 0.6, 0.8, then black is set.
        while (elapsedTime < totalDuration)
        {
            float t = elapsedTime / totalDuration;
            endColor = Color.Lerp(Color.white, new Color(0f, 0f, 0f, 1f), t);
            flashMat.SetColor("_AddColor", endColor);
            elapsedTime += Time.fixedDeltaTime;
            yield return next;
        }
        flashMat.SetColor("_AddColor", new Color(0f, 0f, 0f, 1f));
        // Restores the original unconditionally, clears it and destroys this flash's copy.
        Ske.material = originalMat;
        FlashOriginalMat = null;
        Destroy(flashMat);
    }
    #endregion

    #region Spine监听回调
    private void OnAttackStateCallback(Spine.TrackEntry entry, Spine.Event e)
    {
        if (e.Data.Name == "attack_effect")
        {
            // Uses the current Step for the cast effect and for Shoot, then advances it, so the
            // first attack_effect uses _01 effects and the second _02.
            int tempStep = Step;
            Helper.CreateEffect("effect.monster", $"Assets/Effect/Monster/Attack/mo_{Config.ResId}_attack_0{tempStep}.prefab", transform.Find("AttackPoint"), null);
            MgrSingleton<SoundMgr>.Instance.PlayMonsterSound(ESound.Mo_901_Attack);
            Shoot();
            Step++;
        }
        if (e.Data.Name == "attack_end")
        {
            AttackFinish = true;
        }
    }
    private void OnHitStateCallback(Spine.TrackEntry entry, Spine.Event e)
    {
        if (e.Data.Name == "hit_start")
        {
            StartCoroutine(FlashRun());
        }
        // On the final hit the score parsed in Hit is pushed to Self; earlier hits leave the score
        // unchanged.
        if (e.Data.Name == "hit_effect")
        {
            if (IsFinal)
            {
                Self.SetScore(System.Numerics.BigInteger.Parse(Info.Score));
            }
        }
        if (e.Data.Name == "hit_end")
        {
            Standby();
        }
    }
    private void OnDeathStateCallback(Spine.TrackEntry entry, Spine.Event e)
    {
        // death_start reuses the hit flash.
        if (e.Data.Name == "death_start")
        {
            StartCoroutine(FlashRun());
        }
        if (e.Data.Name == "death_effect")
        {
            if (IsFinal)
            {
                // A final fatal hit pushes a score of zero instead of the parsed value.
                Self.SetScore((System.Numerics.BigInteger)0);
            }
        }
        if (e.Data.Name == "death_end")
        {
            // death_end is the last event handled; nothing returns a dead monster to Standby.
            Self.SetDeath();
        }
    }
    #endregion
}
