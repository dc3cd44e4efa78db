using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 粒子特效生命周期管理助手类
/// 功能：管理粒子特效的启动、帧内更新、结束回调，支持自动销毁、循环播放、子对象粒子播放
/// 依赖：UnityEngine.ParticleSystem、Unity协程(IEnumerator)
/// </summary>
public class ParticleHelper : MonoBehaviour
{
    /// <summary> 缓存当前粒子系统引用，减少重复GetComponent性能损耗 </summary>
    private ParticleSystem Particle;

    /// <summary> 粒子【启动回调】：在Start生命周期执行自定义外部逻辑 </summary>
    public Action<ParticleSystem> StartAct;

    /// <summary> 粒子【帧内更新回调】：每帧Update执行，实时处理外部业务逻辑 </summary>
    public Action<ParticleSystem> UpdateAct;

    /// <summary> 粒子【结束回调】：销毁前触发，执行收尾、解绑、属性重置工作 </summary>
    public Action<ParticleSystem> EndAct;

    #region Unity生命周期
    /// <summary>
    /// 初始化组件 - 缓存粒子系统实例
    /// 生命周期：对象加载时最先执行
    /// </summary>
    void Awake()
    {
        Particle = GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// 粒子启动逻辑：
    /// 1. 非循环粒子：启动协程，播放完毕后自动销毁
    /// 2. 执行 StartAct 外部回调
    /// 生命周期：Awake执行后，第一帧开始前执行
    /// </summary>
    void Start()
    {
        // A looping system never removes itself, so its owner has to destroy it.
        if (!Particle.main.loop)
        {
            StartCoroutine(ParticleRun());
        }

        // StartAct is only seen if it is assigned before the first frame after instantiation.
        StartAct?.Invoke(Particle);
    }

    /// <summary>
    /// 非循环粒子协程：等待粒子本身Duration时长 → 销毁游戏物体
    /// 原理：读取Unity内置ParticleSystem.main.duration，等待后自动删除
    /// </summary>
    IEnumerator ParticleRun()
    {
        // WaitForSeconds uses scaled time and waits only main.duration, so particles still alive
        // at that moment disappear with the object.
        yield return new WaitForSeconds(Particle.main.duration);
        Destroy(gameObject);
    }

    /// <summary>
    /// 每帧更新：触发外部自定义Update逻辑
    /// </summary>
    void Update()
    {
        UpdateAct?.Invoke(Particle);
    }

    /// <summary>
    /// 组件销毁前的收尾生命周期
    /// 作用：销毁前触发结束回调，执行外部清理、取消订阅、重置数据
    /// </summary>
    void OnDestroy()
    {
        // EndAct also runs when the object is destroyed by anything else, such as a scene unload.
        EndAct?.Invoke(Particle);
    }
    #endregion

    #region 播放 & 停止粒子业务方法
    /// <summary>
    /// 播放当前粒子特效
    /// </summary>
    /// <param name="withChildren">是否同时控制所有子对象粒子：true-全部播放 false-仅当前节点</param>
    public void Play(bool withChildren = true)
    {
        Particle.Play(withChildren);
    }

    /// <summary>
    /// 停止当前粒子特效
    /// </summary>
    /// <param name="withChildren">是否同时停止所有子对象粒子：true-全部停止 false-仅当前节点</param>
    public void Stop(bool withChildren = true)
    {
        Particle.Stop(withChildren);
    }
    #endregion
}
