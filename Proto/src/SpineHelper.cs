/*
 * Drives a Spine SkeletonGraphic in the UI. Awake caches its animation state and skeleton, and the
 * Play methods turn monster, hero and boss state enums into animation names by their enum text,
 * playing them on track 0. It can also make the graphic clickable, forward skeleton events, spawn
 * particle effects under a given parent, and hide the graphic by alpha. Awake must have run before
 * most members, since they use the cached references.
 */
using System;
using Spine;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Spine.Unity.SkeletonGraphic))]
public class SpineHelper : MonoBehaviour
{
    private Spine.Unity.SkeletonGraphic Graphic;
    private Spine.AnimationState State;
    private Skeleton Skel;

    private Button Btn;
    private Action<object[]> OnClickAction;
    private object[] OnClickArgs;

    public enum EMonsterState
    {
        Standby,    //待机
        Move,       //移动
        Attack,     //攻击
        Hit,        //击打
        Death,      //死亡
    }
    
    public enum EHeroState
    {
        Appear,     //出现
        Standby,    //待机
        Leisure,    //休闲
        Attack,     //攻击
        Move,       //移动
        Hit,        //击打
        Death,      //死亡
        Win,        //胜利
        Fail,       //失败
    }
    
    public enum EBossState
    {
        Standby,    //待机
        Attack,     //攻击
        Death,      //死亡
    }

    private void Awake()
    {
        Graphic = GetComponent<Spine.Unity.SkeletonGraphic>();
        State = Graphic.AnimationState;
        Skel = Graphic.Skeleton;
    }

    private void OnDestroy()
    {
        if (Btn != null)
        {
            Btn.onClick.RemoveAllListeners();
        }
        OnClickAction = null;
        OnClickArgs = null;
        Btn = null;

        Graphic = null;
        State = null;
        Skel = null;
    }
    
    /// <summary>
    /// 设置刷新频率
    /// </summary>
    public void SetTimeScaler(float timeScale)
    {
        // Scales the playback speed of every track on this skeleton, e.g. 2 plays twice as fast
        // and 0 freezes the animation.
        State.TimeScale = timeScale;
    }

    /// <summary>
    /// 播放怪物状态
    /// <param name="state">持续性状态</param>
    /// </summary>
    public void PlayMonsterState(EMonsterState state) { PlayMonsterState(state, state == EMonsterState.Standby || state == EMonsterState.Move); }
    /// <summary>
    /// Plays the animation named exactly like the enum member, e.g. EMonsterState.Attack plays
    /// "Attack". The one-argument overload above loops only Standby and Move.
    /// </summary>
    public void PlayMonsterState(EMonsterState state, bool loop)
    {
        Play(state.ToString(), loop);
    }
    
    /// <summary>
    /// 播放英雄状态
    /// <param name="state">持续性状态</param>
    /// </summary>
    public void PlayHeroState(EHeroState state) { PlayHeroState(state, state == EHeroState.Standby || state == EHeroState.Move); }
    /// <summary>
    /// Without an explicit flag only Standby and Move loop, so Appear, Win, Fail and the rest play
    /// once.
    /// </summary>
    public void PlayHeroState(EHeroState state, bool loop)
    {
        Play(state.ToString(), loop);
    }
    
    /// <summary>
    /// 播放BOSS状态
    /// <param name="state">持续性状态</param>
    /// </summary>
    public void PlayBossState(EBossState state) { PlayBossState(state, state == EBossState.Standby); }
    /// <summary>
    /// Without an explicit flag only Standby loops.
    /// </summary>
    public void PlayBossState(EBossState state, bool loop)
    {
        Play(state.ToString(), loop);
    }

    private void Play(string name, bool loop)
    {
        // Resets the skeleton to its setup pose and empties every track first, so no pose or
        // queued animation from the previous state carries into the new one.
        Skel.SetToSetupPose();
        State.ClearTracks();
        State.SetAnimation(0, name, loop);
    }
    
    public void SetClickAction(Action<object[]> onClick, params object[] args) 
    {
        // Reuses an existing Button or adds one. A newly added Button needs the graphic to be a
        // raycast target, or clicks never reach it.
        Btn = GetComponent<Button>();
        if (Btn == null)
        {
            Btn = gameObject.AddComponent<Button>();
            Graphic.raycastTarget = true;
        }

        OnClickAction = onClick;
        OnClickArgs = args;
        // Old listeners are removed, so calling again replaces the previous action and arguments
        // rather than stacking them.
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            // The fields are read at click time, and the arguments bound here are passed unchanged
            // to every click.
            OnClickAction?.Invoke(OnClickArgs);
        });
    }
    
    /// <summary>
    /// 监听骨骼事件触发
    /// <param name="action">监听事件</param>
    /// </summary>
    public void AddEventTrigger(Spine.AnimationState.TrackEntryEventDelegate action)
    {
        // The handler stays attached until RemoveEventTrigger is given the same delegate.
        State.Event += action;
    }

    /// <summary>
    /// 移除骨骼事件触发
    /// <param name="action">事件回调</param>
    /// </summary>
    public void RemoveEventTrigger(Spine.AnimationState.TrackEntryEventDelegate action)
    {
        State.Event -= action;
    }

    public void CreateEffect(string bundleName, string effectName, Transform root, Action<GameObject> callback = null)
    {
        // The asset loads asynchronously. The callback receives null if the load yields nothing;
        // otherwise it receives the spawned instance after it is placed and started.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>(bundleName, effectName, (o =>
        {
            if (o == null)
            {
                callback?.Invoke(null);
                return;
            }
            
            GameObject effect = GameObject.Instantiate(o, root);
            // Resets the clone to the parent's origin with unit scale and no rotation. The prefab
            // must have a RectTransform, and either a ParticleHelper or a ParticleSystem.
            effect.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.identity;
            effect.transform.localEulerAngles = Vector3.zero;
            if (effect.GetComponent<ParticleHelper>() != null)
            {
                effect.GetComponent<ParticleHelper>().Play();
            }
            else
            {
                effect.GetComponent<ParticleSystem>().Play();
            }
            callback?.Invoke(effect);
        }));
    }

    public void SetHideState(bool isHide)
    {
        // Hiding makes the skeleton fully transparent and click-through while the object stays
        // active. Showing resets the tint to opaque white.
        Graphic.raycastTarget = !isHide;
        Graphic.color = isHide ? new Color(1, 1, 1, 0) : new Color(1, 1, 1, 1);
    }
}
